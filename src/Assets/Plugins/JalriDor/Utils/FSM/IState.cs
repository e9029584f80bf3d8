/*
 * State contract for the machine: enter, exit and update hooks that receive the driven object,
 * plus the state's id.
 */
namespace JalriDor.Utils.FSM
{
    //状态接口
    public interface IState<TStateId, TUsedObject>
    {
        void Enter(TUsedObject usedObject);

        void Exit(TUsedObject usedObject);

        void Update(TUsedObject usedObject);

        TStateId GetStateId();
    }
}
