/*
 * Builds the main scene from code when this component wakes: a main camera with CameraAdapter, a
 * separate UI camera that drives a screen-space canvas hosting UIDirector, input and helper
 * objects, the guide and game directors, and finally the ad controller. Init runs from Awake, and
 * Start does nothing.
 */
using Cinemachine;
using DORLABEX.Advertisement;
using DORLABEX.UI;
using JalriDor.Games;
using JalriDor.NewPlayerGuides;
using JalriDor.UIs;
using OmniSARTechnologies.LiteFPSCounter;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JalriDor
{
    public class AppEntry: MonoBehaviour
    {
        void Awake() {
            Init();
        }


        void Start() {
        }

        /// <summary>
        /// 创建主场景中的对象：相机、界面、引导、游戏导演及全局组件
        /// </summary>
        private void Init()
        {
            // The MainCamera tag is what Camera.main looks up; from (0, 20, -20), a 45° downward
            // pitch points the view straight at the world origin.
            var cameraMain = new GameObject("Main Camera", typeof(Camera), typeof(CameraAdapter)) { tag = "MainCamera" };
            cameraMain.transform.position = new Vector3(0, 20, -20);
            cameraMain.transform.rotation = Quaternion.Euler(45, 0, 0);
            var adapter = cameraMain.GetComponent<CameraAdapter>();
            adapter.adapteWidth = Screen.width;
            adapter.adapteHeight = Screen.height;

            var cameraUI = new GameObject("UICamera", typeof(Camera)) { tag = "UICamera" };
            // The canvas renders through UICamera in ScreenSpaceCamera mode, and UIDirector uses
            // that one canvas for both views and popups.
            var ui = new GameObject("UIDirector", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster), typeof(UIDirector));
            var canvas = ui.GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = cameraUI.GetComponent<Camera>();
            var uiDirector = ui.GetComponent<UIDirector>();
            uiDirector.viewMasterCanvas = canvas;
            uiDirector.popupMasterCanvas = canvas;
            new GameObject("EventSystem", typeof(EventSystem));
            // The floating-tips prefab is loaded from Resources and parented under the UI canvas.
            Instantiate(Resources.Load<FloatingTipsSchedule>("Prefabs/UI/FloatingTipsSchedule"), ui.transform).name = "FloatingTipsSchedule";
            new GameObject("TouchRaycast", typeof(TouchRaycast));
            // The FPS counter is created but switched off.
            new GameObject("LiteFPSCounter", typeof(LiteFPSCounter)).SetActive(false);

            new GameObject("GuideDirector", typeof(GuideDirector));
            // GameDirector starts in GameStateId.Launcher and receives two new virtual cameras and
            // empty root transforms for Restaurant and CatchSea.
            var gameDirector = new GameObject("GameDirector").AddComponent<GameDirector>();
            gameDirector.initialStateId = GameStateId.Launcher;
            gameDirector.vCamRestaurant = new GameObject("vCamRestaurant", typeof(CinemachineVirtualCamera)).GetComponent<CinemachineVirtualCamera>();
            gameDirector.vCamCatchSea = new GameObject("vCamCatchSea", typeof(CinemachineVirtualCamera)).GetComponent<CinemachineVirtualCamera>();
            gameDirector.restaurantRoot = new GameObject("Restaurant").transform;
            gameDirector.catchSeaRoot = new GameObject("CatchSea").transform;

            AdController.Startup();
        }
    }
}
