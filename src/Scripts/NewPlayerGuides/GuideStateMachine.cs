/*
 * A state machine over GuideStateId states, bound to the given GuideDirector on construction.
 */
namespace JalriDor.NewPlayerGuides
{
    using JalriDor.Games;
    using JalriDor.Utils.FSM;

    public class GuideStateMachine : StateMachine<GuideStateId, GuideDirector>
    {
        public GuideStateMachine(GuideDirector director)
        {
            Initialize(director);
        }
    }
}
