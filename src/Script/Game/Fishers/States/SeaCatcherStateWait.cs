/*
 * Idle state of a sea catcher. It stands, shows m_zzzFX and hides the tips bar, and undoes both on
 * exit. Each frame it polls TryGetOrder and switches to Moving as soon as an order is available.
 */
using JalriDor.DataTemplates;
using JalriDor.ScriptTables;
using JalriDor.Utils.FSM;

namespace JalriDor.Games
{
    public class SeaCatcherStateWait : IState<SeaCatcherStateId, SeaCatcher>
    {
        RestaurantOrder order;
        MenuInfo conf;
        public void Enter(SeaCatcher usedObject)
        {
            usedObject.SetStand();
            usedObject.m_zzzFX.SetActive(true);
            usedObject.HideTipsBar();
        }

        public void Exit(SeaCatcher usedObject)
        {
            usedObject.m_zzzFX.SetActive(false);
            usedObject.ShowTipsBar();
        }

        public SeaCatcherStateId GetStateId()
        {
            return SeaCatcherStateId.Wait;
        }

        public void Update(SeaCatcher usedObject)
        {
            // order and conf are filled only as out arguments; Fishing fetches the order again.
            if (usedObject.TryGetOrder(out order, out conf))
            {
                usedObject.stateMachine.ChangeState(SeaCatcherStateId.Moving);
            }
        }
    }
}
