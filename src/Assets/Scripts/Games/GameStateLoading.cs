/*
 * Transition state. It opens the cut-scene panel at toast level and hands it LoadingPrefab, which
 * loads the target's prefab and then switches state. Exit closes the panel.
 */
using ChefOfJalriDor.UI;
using JalriDor.Utils.FSM;
namespace JalriDor.Games
{
    public class GameStateLoading:IState<GameStateId,GameDirector>
    {
        public void Enter(GameDirector usedObject)
        {
            usedObject.OpenPanel<UICutScenePopPanel>(null, false, UILevelSettle.UILevel.Toast).Initialize(usedObject.LoadingPrefab);
        }

        public void Exit(GameDirector usedObject)
        {
            usedObject.ClosePanel<UICutScenePopPanel>();
        }

        public GameStateId GetStateId()
        {
            return GameStateId.Loading;
        }

        public void Update(GameDirector usedObject)
        {

        }
    }
}
