/*
 * Result panel for a failed recipe study. It shows the recipe's icon, name, price, experience
 * progress and star level, and offers a button back to the restaurant. ViewDidLoad caches the
 * panel config and hooks the button click and GameController's scene-load event.
 * LoadCurrentFoodInfo must be called after that, because the stars read the cached config. The
 * same removal method serves both closing the view and any scene load, and BackToRestaurant closes
 * the panel before moving to the restaurant.
 */
using DORLABEX.Util;
using UnityEngine;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Games;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using DORLABEX.View;
using DORLABEX.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ChefOfJalriDor.UI
{
    [DisallowMultipleComponent]
    public class UIStudyCookBookLosePanel : ViewScriptBase
    {
        private const string TAG = nameof(UIStudyCookBookLosePanel);

        [SerializeField] protected UIButtonProxy _refBtn_ReturnRestaurant;
        [SerializeField] protected RectTransform _refCurrentStarLevel;
        [SerializeField] protected RectTransform _refFoodRoot;
        [SerializeField] protected RectTransform _refImg_ExpProgress;
        [SerializeField] protected Image _refImg_FoodIcon;
        [SerializeField] protected TextMeshProUGUI _refTp_ExpProgress;
        [SerializeField] protected TextMeshProUGUI _refTp_FoodName;
        [SerializeField] protected TextMeshProUGUI _refTp_PriceNum;

        public UIButtonProxy refBtn_ReturnRestaurant
        {
            get { return _refBtn_ReturnRestaurant; }
        }

        public RectTransform refCurrentStarLevel
        {
            get { return _refCurrentStarLevel; }
        }

        public RectTransform refFoodRoot
        {
            get { return _refFoodRoot; }
        }

        public RectTransform refImg_ExpProgress
        {
            get { return _refImg_ExpProgress; }
        }

        public Image refImg_FoodIcon
        {
            get { return _refImg_FoodIcon; }
        }

        public TextMeshProUGUI refTp_ExpProgress
        {
            get { return _refTp_ExpProgress; }
        }

        public TextMeshProUGUI refTp_FoodName
        {
            get { return _refTp_FoodName; }
        }

        public TextMeshProUGUI refTp_PriceNum
        {
            get { return _refTp_PriceNum; }
        }

        private MenuInfo _currentMenuInfo;
        /// <summary>
        /// Holds Icon_Star. It is null until ViewDidLoad runs, so LoadCurrentFoodInfo before load
        /// fails in SetStarLevel.
        /// </summary>
        private PanelConfig _config;
        public bool isWin = false;

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            _config = DataManager.Instance.m_PanelConfig;

            AddEvent();
        }

        public override void ViewWillClose()
        {
            RemoveStudyLoseEvent();
        }

        private void AddEvent()
        {
            refBtn_ReturnRestaurant.button.onClick.AddListener(BackToRestaurant);
            // Hooked so that a scene change detaches the listeners even when the view is not
            // closed first.
            GameController.Instance.OnSceneLoad.Add(RemoveStudyLoseEvent);
        }

        /// <summary>
        /// The optional string matches the OnSceneLoad signature. The scene name is ignored, and
        /// the same method serves ViewWillClose.
        /// </summary>
        private void RemoveStudyLoseEvent(string sceneName = null)
        {
            refBtn_ReturnRestaurant.button.onClick.RemoveListener(BackToRestaurant);
            // Removes itself from OnSceneLoad, so a later close calls Remove on a handler that is
            // already gone.
            GameController.Instance.OnSceneLoad.Remove(RemoveStudyLoseEvent);
        }

        public void LoadCurrentFoodInfo(GameSettlInfo settleInfo)
        {
            // Every displayed value is taken from the settlement's MenuInfo, not from any outcome
            // flag.
            _currentMenuInfo = settleInfo.conf;
            refImg_FoodIcon.sprite = _currentMenuInfo.recipeIconSprite;
            refTp_FoodName.text = _currentMenuInfo.recipeName;
            refTp_PriceNum.text = _currentMenuInfo.qualityPrice.ToString();
            refTp_ExpProgress.text = _currentMenuInfo.exp + "/" + _currentMenuInfo.NextStarLevelExpNeed;

            // Dividing 1f by the requirement forces float math. For example, exp 30 and
            // NextStarLevelExpNeed 120 give 0.25. A requirement of zero yields an infinite or NaN
            // fill.
            refImg_ExpProgress.GetComponent<SlicedFilledImage>().fillAmount = 1f /
                _currentMenuInfo.NextStarLevelExpNeed * _currentMenuInfo.exp;

            SetStarLevel(refCurrentStarLevel, _currentMenuInfo.lv);
        }

        /// <summary>
        /// Child i shows Icon_Star[1] when i &lt; level, otherwise Icon_Star[0]. Level 2 with five
        /// children lights the first two. Each child needs an Image, and Icon_Star needs two
        /// entries.
        /// </summary>
        private void SetStarLevel(Transform starRoot, int level)
        {
            for (int i = 0; i < starRoot.childCount; i++)
            {
                starRoot.GetChild(i).GetComponent<Image>().sprite = _config.Icon_Star[i < level ? 1 : 0];
            }
        }

        private void BackToRestaurant()
        {
            // The panel is closed before the restaurant transition is started.
            Close(null, true);
            GameDirector.Instance.ToRestaurant();
        }
    }
}
