/*
 * State machine for a sea catcher, bound to it through Initialize at construction.
 */
using JalriDor.Utils.FSM;

namespace JalriDor.Games
{
    public class SeaCatcherStateMachine : StateMachine<SeaCatcherStateId, SeaCatcher>
    {
        public SeaCatcherStateMachine(SeaCatcher seaCatcher)
        {
            Initialize(seaCatcher);
        }
    }
}
