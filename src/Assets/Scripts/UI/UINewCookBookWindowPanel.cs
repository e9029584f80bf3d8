/*
 * Shows one recipe's details in a window and starts the next game step for that recipe.
 * LoadFoodInfo stores the given MenuInfo and fills the icon, name, experience progress, difficulty
 * and price widgets from it. A click on the study button closes the window and passes that same
 * stored MenuInfo to the GameDirector's ToCatchSea. The click listener and a scene-load callback
 * are registered in ViewDidLoad and removed either when the view is about to close or when a scene
 * loads.
 */
using DORLABEX.EventDispacher;
using DORLABEX.UI;
using DORLABEX.Util;
using DORLABEX.View;
using JalriDor.Controllers;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ChefOfJalriDor.UI
{
    [DisallowMultipleComponent]
    public class UINewCookBookWindowPanel : ViewScriptBase
    {
        #region Module private fields
        private const string TAG = nameof(UINewCookBookWindowPanel);

        #endregion Module private fields
        /// <summary>
        /// Set only by LoadFoodInfo and read by OnStudyBtnClick. If the study button is clicked
        /// before any LoadFoodInfo call, null is what reaches ToCatchSea.
        /// </summary>
        private MenuInfo _currentMenuInfo;

        #region Reference Members

        ///<summary>
        /// Auto Bind Component: [UnityEngine.RectTransform] name:"Close"
        ///</summary>
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_Close;

        ///<summary>
        /// Auto Bind Component: [UnityEngine.RectTransform] name:"StudyCookBook"
        ///</summary>
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_StudyCookBook;

        ///<summary>
        /// Auto Bind Component: [UnityEngine.UI.Image] name:"FoodIcon"
        ///</summary>
        [SerializeField] protected UnityEngine.UI.Image _refImg_FoodIcon;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"FoodExpProgress"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_FoodExpProgress;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"FoodName"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_FoodName;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"Hard"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_Hard;

        ///<summary>
        /// Auto Bind Component: [TMPro.TextMeshProUGUI] name:"Price"
        ///</summary>
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_Price;

        #endregion Reference Members

        #region ViewController Lifecycle

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Every listener added here is undone in RemoveNewFoodPanelEvent, so a handler added
            // to one method must also be added to the other.
            AddEvent();
        }


        public override void ViewWillClose()
        {
            RemoveNewFoodPanelEvent();
        }

        #endregion ViewController Lifecycle

        #region Properties
        #region UI Control Selectors

        public DORLABEX.UI.UIButtonProxy refBtn_Close
        {
            get { return _refBtn_Close; }
        }

        public DORLABEX.UI.UIButtonProxy refBtn_StudyCookBook
        {
            get { return _refBtn_StudyCookBook; }
        }

        public UnityEngine.UI.Image refImg_FoodIcon
        {
            get { return _refImg_FoodIcon; }
        }

        public TMPro.TextMeshProUGUI refTp_FoodExpProgress
        {
            get { return _refTp_FoodExpProgress; }
        }

        public TMPro.TextMeshProUGUI refTp_FoodName
        {
            get { return _refTp_FoodName; }
        }

        public TMPro.TextMeshProUGUI refTp_Hard
        {
            get { return _refTp_Hard; }
        }

        public TMPro.TextMeshProUGUI refTp_Price
        {
            get { return _refTp_Price; }
        }

        #endregion UI Control Selectors
        #endregion Properties

        #region Methods

        private void AddEvent()
        {
            refBtn_StudyCookBook.button.onClick.AddListener(OnStudyBtnClick);
            // With this registration the handlers are dropped on a scene change as well as when
            // the view closes.
            GameController.Instance.OnSceneLoad.Add(RemoveNewFoodPanelEvent);
        }

        /// <summary>
        /// The optional string parameter fits the callback OnSceneLoad passes a scene name into,
        /// while ViewWillClose calls it with no argument. The name itself is ignored. The method
        /// also removes its own OnSceneLoad registration, so whichever path runs first clears both
        /// registrations.
        /// </summary>
        private void RemoveNewFoodPanelEvent(string sceneName = null)
        {
            refBtn_StudyCookBook.button.onClick.RemoveListener(OnStudyBtnClick);
            GameController.Instance.OnSceneLoad.Remove(RemoveNewFoodPanelEvent);
        }

        public void LoadFoodInfo(MenuInfo menuInfo)
        {
            _currentMenuInfo = menuInfo;
            this.refImg_FoodIcon.sprite = menuInfo.recipeIconSprite;
            this.refTp_FoodName.text = menuInfo.recipeName;
            // Shows current experience against needed experience, separated by a slash. For
            // example, exp 30 and NextStarLevelExpNeed 100 give "30/100".
            this.refTp_FoodExpProgress.text = menuInfo.exp+"/"+menuInfo.NextStarLevelExpNeed;
            this.refTp_Hard.text = "难度："+menuInfo.difficultyShow;
            this.refTp_Price.text = menuInfo.qualityPrice.ToString();
        }

        private void OnStudyBtnClick()
        {
            // The window is closed first, so it is already closing when ToCatchSea runs with the
            // stored recipe.
            Close(null, true);
            MBSingleton<JalriDor.Games.GameDirector>.Instance.ToCatchSea(_currentMenuInfo);
        }
        #endregion Methods
    }
}
