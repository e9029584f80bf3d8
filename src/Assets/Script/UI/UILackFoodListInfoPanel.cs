/*
 * Drives the in-game panel that shows the round countdown, the current recipe with a best-score
 * marker, and one slot per missing food. ViewDidLoad collects a LackFoodSetter from each child of
 * the fish-name root and subscribes handlers to GameController events. Those handlers update the
 * countdown bar, refresh a slot by position index, show the recipe and best score, open the win or
 * lose panel on settlement, and open the seafood showcase. Once the countdown reaches 10 or less,
 * an add-time button appears that works with a reward video. All subscriptions are removed when
 * the view closes or a scene loads.
 */
namespace ChefOfJalriDor.UI
{
    using System;
    using System.Collections.Generic;
    using DORLABEX.EventDispacher;
    using DORLABEX.UI;
    using DORLABEX.Util;
    using DORLABEX.View;
    using JalriDor.Controllers;
    using JalriDor.Games;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    using JalriDor.DataTemplates;
    using DORLABEX.Advertisement;
    using JalriDor;

    [DisallowMultipleComponent]
    public class UILackFoodListInfoPanel : ViewScriptBase
    {
        private const string TAG = "UILackFoodListInfoPanel";

        /// <summary>
        /// Set by OnCookbookIconUpdate and read by GetTimeScaleShow for the menu id, so
        /// GetTimeScaleShow must run only after it is assigned.
        /// </summary>
        private JalriDor.ScriptTables.MenuInfo _currentMenu;
        private SlicedFilledImage _Img_CountDown;
        /// <summary>
        /// Latches once the add-time button has been shown, so it is revealed and animated only
        /// once; no shown code resets it.
        /// </summary>
        private bool _rewardTime = false;

        private List<TextMeshProUGUI> seafoodNames = new List<TextMeshProUGUI>();
        /// <summary>
        /// Filled in child order by ViewDidLoad, so a posIndex given to RefreshFoodList maps to the
        /// child at that position; the same list is handed to the showcase panel.
        /// </summary>
        private List<LackFoodSetter> lackFoodSetters = new List<LackFoodSetter>();

        [SerializeField]
        protected TextMeshProUGUI _refBestScore;
        public TextMeshProUGUI refBestScore
        {
            get { return _refBestScore; }
        }
        [SerializeField]
        protected UIButtonProxy _refBtn_AddTime;
        public UIButtonProxy refBtn_AddTime
        {
            get { return _refBtn_AddTime; }
        }
        [SerializeField]
        protected RectTransform _refFishNameRoot;
        public RectTransform refFishNameRoot
        {
            get { return _refFishNameRoot; }
        }
        [SerializeField]
        protected RectTransform _refFoodRoot;
        public RectTransform refFoodRoot
        {
            get { return _refFoodRoot; }
        }
        [SerializeField]
        protected RectTransform _refGuideTipsRoot;
        public RectTransform refGuideTipsRoot
        {
            get { return _refGuideTipsRoot; }
        }
        [SerializeField]
        protected UIButtonProxy _refImg_AlarmClock;
        public UIButtonProxy refImg_AlarmClock
        {
            get { return _refImg_AlarmClock; }
        }
        [SerializeField]
        protected RectTransform _refImg_CountDown;
        public RectTransform refImg_CountDown
        {
            get { return _refImg_CountDown; }
        }
        [SerializeField]
        protected Image _refImg_FoodIcon;
        public Image refImg_FoodIcon
        {
            get { return _refImg_FoodIcon; }
        }
        [SerializeField]
        protected UIButtonProxy _refLose;
        public UIButtonProxy refLose
        {
            get { return _refLose; }
        }
        [SerializeField]
        protected Image _refPanel_HistoryScore;
        public Image refPanel_HistoryScore
        {
            get { return _refPanel_HistoryScore; }
        }
        [SerializeField]
        protected RectTransform _refPanelTitleContainer;
        public RectTransform refPanelTitleContainer
        {
            get { return _refPanelTitleContainer; }
        }
        [SerializeField]
        protected RectTransform _refTimeScale;
        public RectTransform refTimeScale
        {
            get { return _refTimeScale; }
        }
        [SerializeField]
        protected TextMeshProUGUI _refTp_CountDown;
        public TextMeshProUGUI refTp_CountDown
        {
            get { return _refTp_CountDown; }
        }
        [SerializeField]
        protected TextMeshProUGUI _refTxt_FishName;
        public TextMeshProUGUI refTxt_FishName
        {
            get { return _refTxt_FishName; }
        }
        [SerializeField]
        protected TextMeshProUGUI _refTxt_FoodName;
        public TextMeshProUGUI refTxt_FoodName
        {
            get { return _refTxt_FoodName; }
        }
        [SerializeField]
        protected UIButtonProxy _refWin;
        public UIButtonProxy refWin
        {
            get { return _refWin; }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // A child without a LackFoodSetter adds a null entry, which keeps indexes aligned with
            // child positions.
            for (int i = 0; i < refFishNameRoot.childCount; i++)
            {
                lackFoodSetters.Add(refFishNameRoot.GetChild(i).GetComponent<LackFoodSetter>());
            }

            // Kept hidden until OnCDUpdate first sees 10 or fewer seconds left.
            refBtn_AddTime.gameObject.SetActive(false);
            _Img_CountDown = refImg_CountDown.GetComponent<SlicedFilledImage>();
            AddEvent();
        }

        public override void ViewWillClose()
        {
            RemoveLackFoodPanelEvent();
        }

        private void AddEvent()
        {
            GameController.Instance.onGameCD.Add(OnCDUpdate, 1000, false);
            GameController.Instance.onGameTargets.Add(RefreshFoodList, 1000, false);
            GameController.Instance.onGameCookbookIcon.Add(OnCookbookIconUpdate, 1000, false);
            GameController.Instance.onGameSettle.Add(OnSettle, 1000, false);
            // The handler for this event receives a scene name, which is why
            // RemoveLackFoodPanelEvent takes an optional string parameter; ViewWillClose calls the
            // same method with no argument.
            GameController.Instance.OnSceneLoad.Add(RemoveLackFoodPanelEvent, 1000, false);
            GameController.Instance.onGameShowCaseMask.Add(OnShowCaseMask, 1000, false);
            refBtn_AddTime.button.onClick.AddListener(OnAddTimeBtnClick);
            refBtn_AddTime.GetComponent<SimpleRewardVideoButton>().onRewardVideoClosed.Add(OnAddTimeReward, 1000, false);
        }

        /// <summary>
        /// Undoes every subscription made in AddEvent, including its own OnSceneLoad handler and
        /// the button and reward-video listeners.
        /// </summary>
        private void RemoveLackFoodPanelEvent(string sceneName = null)
        {
            GameController.Instance.onGameCD.Remove(OnCDUpdate);
            GameController.Instance.onGameTargets.Remove(RefreshFoodList);
            GameController.Instance.onGameCookbookIcon.Remove(OnCookbookIconUpdate);
            GameController.Instance.onGameSettle.Remove(OnSettle);
            GameController.Instance.OnSceneLoad.Remove(RemoveLackFoodPanelEvent);
            GameController.Instance.onGameShowCaseMask.Remove(OnShowCaseMask);
            refBtn_AddTime.button.onClick.RemoveListener(OnAddTimeBtnClick);
            refBtn_AddTime.GetComponent<SimpleRewardVideoButton>().onRewardVideoClosed.Remove(OnAddTimeReward);
        }

        void OnCDUpdate(float current, float max)
        {
            // Example: with current 10.4 and max 60, the button pops in, the text shows 10 and the
            // fill is 10.4/60, about 0.17.
            if (current <= 10 && !_rewardTime)
            {
                refBtn_AddTime.gameObject.SetActive(true);
                refBtn_AddTime.transform.DOScale(1, 0.3f).From(0).SetEase(Ease.OutBack);
                _rewardTime = true;
            }
            
            refTp_CountDown.text = Mathf.FloorToInt(current).ToString();
            // Fill is the fraction of time left, from 1 at the start down to 0 at the end.
            _Img_CountDown.fillAmount = (1 / max) * current;
        }

        void OnSettle(GameSettlInfo settlInfo) {
            if (settlInfo.result) {
                // A winning result opens the win panel, otherwise the lose panel; both get the
                // same settle info.
                GameController.Instance.OpenPanel<UIStudyCookBookWinPanel>(level: UILevelSettle.UILevel.Common).LoadCurrentFoodInfo(settlInfo);
            }
            else {
                GameController.Instance.OpenPanel<UIStudyCookBookLosePanel>(level: UILevelSettle.UILevel.Common).LoadCurrentFoodInfo(settlInfo);
            }
        }

        void OnShowCaseMask(int seafoodIndex, Seafood seafood, Action<Transform> onClose, float inDuration)
        {
            // Opens at Toast level and passes the shared setter list and the caller's onClose
            // callback on to the showcase panel.
            MBSingleton<GameDirector>.Instance.OpenPanel<UIViewShowSeafoodPanel>(level: UILevelSettle.UILevel.Toast).Initialize(seafoodIndex, seafood, lackFoodSetters, onClose, inDuration);
        }

        void RefreshFoodList(int posIndex, SeafoodInfo nextTarget, System.Action onFinish)
        {
            // No bounds check here; a posIndex outside the list throws ArgumentOutOfRangeException
            // from the List indexer.
            lackFoodSetters[posIndex].Refresh(nextTarget, onFinish);
        }

        void OnCookbookIconUpdate(SeaPit pit)
        {
            _currentMenu = pit.conf;
            refImg_FoodIcon.sprite = pit.conf.recipeIconSprite;
            refTxt_FoodName.text = pit.conf.recipeName;
            GetTimeScaleShow();
        }

        void GetTimeScaleShow()
        {
            float highScore = UserController.Instance.GetTargetMenuHighScore(_currentMenu.id);
            // A score of 60 spans the full bar. For example, a high score of 45 gives 0.75, and on
            // a 400-wide bar the marker sits at x = 300. The marker is hidden when the high score
            // is 0 or less.
            float proportion = 1f / 60f * highScore;
            float length = proportion * refImg_CountDown.rect.width;
            refTimeScale.gameObject.SetActive(highScore > 0);
            refTimeScale.anchoredPosition = new Vector2(length, 0);
            // The "0" format rounds the score to a whole number.
            refBestScore.text = "最佳:" + highScore.ToString("0");

            // 调整历史高分UI
            if (proportion >= 0.95f)
            {
                refPanel_HistoryScore.transform.localPosition += new Vector3(-30, 0);
            }else if (proportion <= 0.05f)
            {
                refPanel_HistoryScore.transform.localPosition += new Vector3(30, 0);
            }
        }

        void OnWinBtnClick()
        {
            // Emits an immediate win settlement; OnLoseBtnClick emits false for a loss.
            GameController.Instance.QuickSettle.Emit(true);
        }

        void OnLoseBtnClick()
        {
            GameController.Instance.QuickSettle.Emit(false);
        }

        /// <summary>
        /// Starts false, so the first toggle broadcasts a paused timer and the next one broadcasts
        /// a resumed timer.
        /// </summary>
        bool pauseState;
        void OnClockBtnClick()
        {
            pauseState = !pauseState;
            GlobalEvent.SetCDTimerState.Emit(pauseState);
        }

        void OnAddTimeBtnClick()
        {
            // The first click pauses the timer; OnAddTimeReward toggles it again when the video
            // closes.
            OnClockBtnClick();
        }

        private void OnAddTimeReward(bool isComplete, ArgShowAd showAd, ArgLoadAd loadAd)
        {
            if (isComplete)
            {
                // Only a completed video adds 30 to the timer and hides the button; _rewardTime
                // stays true, so the button does not come back.
                GlobalEvent.SetCDTimerCurrentTime.Emit(refBtn_AddTime.transform, 30);
                refBtn_AddTime.gameObject.SetActive(false);
            }
            // Runs whether or not the video completed, flipping back the pause made by the click.
            OnClockBtnClick();
        }

    }
}
