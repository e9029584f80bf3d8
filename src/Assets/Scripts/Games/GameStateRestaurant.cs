/*
 * Restaurant game state. Entering sets an orthographic camera and the restaurant virtual camera,
 * creates the restaurant if none exists, opens the main menu and broadcasts the mode change. Exit
 * only closes the menu and keeps the restaurant, so the next entry reuses it.
 */
using ChefOfJalriDor.UI;
using JalriDor.Controllers;
using JalriDor.Managers;
using JalriDor.Utils.FSM;
using UnityEngine;
namespace JalriDor.Games
{
    /// <summary>
    /// 海鲜馆游戏状态
    /// </summary>
    public class GameStateRestaurant:IState<GameStateId,GameDirector>
    {
        public void Enter(GameDirector usedObject)
        {
            usedObject.cameraMain.orthographic = true;
            usedObject.vCamCatchSea.gameObject.SetActive(false);
            usedObject.vCamRestaurant.gameObject.SetActive(true);
            usedObject.CreateRestaurant();
            usedObject.OpenPanel<UIMainMenuPanel>(null, false, UILevelSettle.UILevel.Common);
            GlobalEvent.ChangeGameMode.Emit(GameStateId.Restaurant);
        }

        public void Exit(GameDirector usedObject)
        {

            usedObject.ClosePanel<UIMainMenuPanel>();
        }

        public GameStateId GetStateId()
        {
            return GameStateId.Restaurant;
        }

        public void Update(GameDirector usedObject)
        {
           
        }
    }
}
