/*
 * Game state for the catch-sea scene. Entering switches to a perspective camera and the catch-sea
 * virtual camera, builds the sea pit, opens the lacking-food panel and broadcasts the mode change.
 * Exiting clears the shared object pool, destroys the pit and closes that panel.
 */
using ChefOfJalriDor.UI;
using JalriDor.Utils.FSM;
namespace JalriDor.Games
{
    /// <summary>
    /// 赶海游戏状态
    /// </summary>
    public class GameStateCatchSea:IState<GameStateId,GameDirector>
    {
        public void Enter(GameDirector usedObject)
        {
            usedObject.cameraMain.orthographic = false;
            usedObject.vCamRestaurant.gameObject.SetActive(false);
            usedObject.vCamCatchSea.gameObject.SetActive(true);
            usedObject.CreateSeaPit();
            usedObject.OpenPanel<UILackFoodListInfoPanel>();
            GlobalEvent.ChangeGameMode.Emit(GameStateId.CatchSea);
        }

        public void Exit(GameDirector usedObject)
        {          
            MonoPool.Clear();
            usedObject.DestroySeaPit();
            usedObject.ClosePanel<UILackFoodListInfoPanel>();
        }

        public GameStateId GetStateId()
        {
            return GameStateId.CatchSea;
        }

        public void Update(GameDirector usedObject)
        {

        }
    }
}
