/*
 * Binds the generic state machine to a GameDirector when it is constructed.
 */
using DORLABEX.Util;
using JalriDor.Utils.FSM;
namespace JalriDor.Games
{
    public class GameStateMachine:StateMachine<GameStateId,GameDirector>
    {
        public GameStateMachine(GameDirector director)
        {
            Initialize(director);
        }
    }
}
