/*
 * Shows one menu's icon, name and price, and on confirm animates the item card flying to a target
 * point before the panel closes. Init fills the labels, and the confirm button is hooked in
 * ViewDidLoad and unhooked in ViewWillClose. When the animation finishes, the panel emits the main
 * menu's new-tips event and then closes.
 */
using DG.Tweening;
using DORLABEX.UI;
using JalriDor.ScriptTables;
using UnityEngine;
using UnityEngine.UI;

namespace ChefOfJalriDor.UI
{
    [DisallowMultipleComponent]
    public class UIRestaurantLevelUpPanel : DORLABEX.View.ViewScriptBase
    {
        private const string TAG = "UIRestaurantLevelUpPanel";

        #region 引用并缓存下面的组件

        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_Confirm;
        public DORLABEX.UI.UIButtonProxy refBtn_Confirm { get { return _refBtn_Confirm; } }

        [SerializeField] protected RectTransform _refContainer;
        public RectTransform refContainer { get { return _refContainer; } }

        [SerializeField] protected RectTransform _refFX_Light;
        public RectTransform refFX_Light { get { return _refFX_Light; } }

        [SerializeField] protected RectTransform _refHandBookItem;
        public RectTransform refHandBookItem { get { return _refHandBookItem; } }

        [SerializeField] protected Image _refImg_FoodIcon;
        public Image refImg_FoodIcon { get { return _refImg_FoodIcon; } }

        [SerializeField] protected Image _refOverlay;
        public Image refOverlay { get { return _refOverlay; } }

        [SerializeField] protected RectTransform _refRoot_FlyToPoint;
        public RectTransform refRoot_FlyToPoint { get { return _refRoot_FlyToPoint; } }

        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_FoodName;
        public TMPro.TextMeshProUGUI refTp_FoodName { get { return _refTp_FoodName; } }

        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_FoodPrice;
        public TMPro.TextMeshProUGUI refTp_FoodPrice { get { return _refTp_FoodPrice; } }
        #endregion


        public override void ViewDidLoad()
        {
            AddEvent();
        }

        public override void ViewWillClose()
        {
            RemoveEvent();
        }

        #region add/remove Event


        private void AddEvent()
        {
            refBtn_Confirm.button.onClick.AddListener(OnConfirmBtnClick);
        }

        private void RemoveEvent()
        {
            refBtn_Confirm.button.onClick.RemoveListener(OnConfirmBtnClick);
        }
        #endregion


        public void Init(MenuInfo info)
        {
            refImg_FoodIcon.sprite = info.recipeIconSprite;
            refTp_FoodName.text = info.recipeName;
            // The price is appended after the {0} placeholder rather than substituted into it, and
            // IconFormat receives the gold icon index along with that string.
            refTp_FoodPrice.text = ExtentionFun.IconFormat("售价:{0}" + info.qualityPrice.ToString(), IconIndex.金币);
        }



        private void OnConfirmBtnClick()
        {
            // Moving the card out of the container keeps the container's CanvasGroup fade from
            // affecting it. Making it the last sibling draws it above the other children of that
            // parent.
            refHandBookItem.SetParent(refContainer.parent);
            refHandBookItem.SetAsLastSibling();
            refFX_Light.gameObject.SetActive(false);
            var _seq = DOTween.Sequence();


            // The first 0.8 s scale the card to 1.2 while the container and overlay fade over 0.7
            // s. The next 1 s move it to the fly-to point while it shrinks to 0, so the callback
            // fires about 1.8 s after the click. refContainer needs a CanvasGroup for the fade.
            _seq.Append(refHandBookItem.DOScale(1.2f, 0.8f).SetEase(Ease.OutExpo))
            .Join(refContainer.GetComponent<CanvasGroup>().DOFade(0, 0.7f))
            .Join(refOverlay.DOFade(0, 0.7f))
            .Append(refHandBookItem.DOMove(refRoot_FlyToPoint.position, 1).SetEase(Ease.InCubic))
            .Join(refHandBookItem.DOScale(0, 1).SetEase(Ease.InCubic))
            .AppendCallback(() =>
            {
                // Emitted before Close, after the card has reached its target.
                UIMainMenuPanel.OnActiveNewTips.Emit();
                Close();
            });
        }
    }
}
