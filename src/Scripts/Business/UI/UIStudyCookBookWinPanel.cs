/*
 * Runs the cookbook win settlement screen. LoadCurrentFoodInfo fills in the icon, name, price,
 * stars and time and records a possible high score. It then builds a DOTween sequence and
 * coroutines that count the time down, fly experience particles into the bar and animate the bar
 * in two phases, first the settlement experience and then the bonus reward experience, both
 * through SetProgressBar. SetProgressBar lights stars as levels pass and increments the shared
 * _currentSettle.currentLevel. Handlers are attached in ViewDidLoad and detached on close or scene
 * load; a completed reward video grants a level's experience and redraws the bar.
 */
using System.Collections;
using DG.Tweening;
using DORLABEX.Advertisement;
using DORLABEX.EventDispacher;
using DORLABEX.UI;
using DORLABEX.Util;
using DORLABEX.View;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Games;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ChefOfJalriDor.UI {

	[DisallowMultipleComponent]
	public class UIStudyCookBookWinPanel : ViewScriptBase {
		private const string TAG = "UIStudyCookBookWinPanel";
		/// <summary>
		/// Settlement record for the current result; SetProgressBar increments its currentLevel as
		/// each star lights.
		/// </summary>
		private GameSettlInfo _currentSettle;
		/// <summary>
		/// Keeps the reference settleInfo.conf had before LoadCurrentFoodInfo replaces it with the
		/// account cookbook.
		/// </summary>
		private MenuInfo _currentMenuInfo;
		private PanelConfig _config;
		private float delayTime;
		private float animeTime;
		/// <summary>
		/// Settlement experience after the gain, capped at the cookbook's qualityExpNeed5.
		/// </summary>
		private int currentMenuExp;
		/// <summary> 胜利动画 </summary>
		private Sequence settleSequence;

		#region 自动绑定
		[SerializeField] protected UIButtonProxy _refBtn_ReturnRestaurant;
		[SerializeField] protected UIButtonProxy _refBtn_RewardStar;
		[SerializeField] protected RectTransform _refContainer;
		[SerializeField] protected RectTransform _refExpEndPoint;
		[SerializeField] protected ParticleSystem _refExpPointFxEnd;
		[SerializeField] protected ParticleSystem _refExpPointFxStart;
		[SerializeField] protected Slider _refExpSlider;
		[SerializeField] protected ParticleSystem _refGlow;
		[SerializeField] protected Image _refImg_Food;
		[SerializeField] protected Image _refImg_Gold;
		[SerializeField] protected Image _refImg_NewScore;
		[SerializeField] protected RectTransform _refNextStarLevel;
		[SerializeField] protected RectTransform _refPanel_Price;
		[SerializeField] protected TextMeshProUGUI _refTp_ExpProgress;
		[SerializeField] protected TextMeshProUGUI _refTp_FoodGetExp;
		[SerializeField] protected TextMeshProUGUI _refTp_FoodName;
		[SerializeField] protected TextMeshProUGUI _refTp_PriceNum;
		[SerializeField] protected TextMeshProUGUI _refTp_Time;
		[SerializeField] protected TextMeshProUGUI _refTp_WinExpAdd;
		[SerializeField] protected TextMeshProUGUI _refTxt_HisScroe;
		[SerializeField] protected TextMeshProUGUI _refTxt_score;
		public UIButtonProxy refBtn_ReturnRestaurant => _refBtn_ReturnRestaurant;
		public UIButtonProxy refBtn_RewardStar => _refBtn_RewardStar;
		public RectTransform refContainer => _refContainer;
		public RectTransform refExpEndPoint => _refExpEndPoint;
		public ParticleSystem refExpPointFxEnd => _refExpPointFxEnd;
		public ParticleSystem refExpPointFxStart => _refExpPointFxStart;
		public Slider refExpSlider => _refExpSlider;
		public ParticleSystem refGlow => _refGlow;
		public Image refImg_Food => _refImg_Food;
		public Image refImg_Gold => _refImg_Gold;
		public Image refImg_NewScore => _refImg_NewScore;
		public RectTransform refNextStarLevel => _refNextStarLevel;
		public RectTransform refPanel_Price => _refPanel_Price;
		public TextMeshProUGUI refTp_ExpProgress => _refTp_ExpProgress;
		public TextMeshProUGUI refTp_FoodGetExp => _refTp_FoodGetExp;
		public TextMeshProUGUI refTp_FoodName => _refTp_FoodName;
		public TextMeshProUGUI refTp_PriceNum => _refTp_PriceNum;
		public TextMeshProUGUI refTp_Time => _refTp_Time;
		public TextMeshProUGUI refTp_WinExpAdd => _refTp_WinExpAdd;
		public TextMeshProUGUI refTxt_HisScroe => _refTxt_HisScroe;
		public TextMeshProUGUI refTxt_score => _refTxt_score;
		#endregion

		#region unity lifecycle
		public override void ViewDidLoad() {
			base.ViewDidLoad();
			// _config must be set here before LoadCurrentFoodInfo reads its timings and star
			// icons.
			_config = MBSingleton<DataManager>.Instance.m_PanelConfig;
			AddEvent();
		}

		public override void ViewWillClose() {
			base.ViewWillClose();
			// Detaching here and on scene load means whichever comes first removes the handlers.
			RemoveStudyWinEvent();
		}
		#endregion

		#region private functions
		void AddEvent() {
			refBtn_ReturnRestaurant.button.onClick.AddListener(BackToRestaurant);
			refBtn_RewardStar.GetComponent<SimpleRewardVideoButton>().onRewardVideoClosed.Add(OnRewardStarBtnClick, 1000);
			GameController.Instance.OnSceneLoad.Add(RemoveStudyWinEvent,1000);
		}

		/// <summary>
		/// sceneName is unused; the parameter lets this method be registered on OnSceneLoad, from
		/// which it also removes itself.
		/// </summary>
		void RemoveStudyWinEvent(string sceneName = null) {
			refBtn_ReturnRestaurant.button.onClick.RemoveListener(BackToRestaurant);
			refBtn_RewardStar.GetComponent<SimpleRewardVideoButton>().onRewardVideoClosed.Remove(OnRewardStarBtnClick);
			GameController.Instance.OnSceneLoad.Remove(RemoveStudyWinEvent);
		}
		#endregion
		/// <summary>
		/// 调整UI布局
		/// </summary>
		public void LoadCurrentFoodInfo(GameSettlInfo settleInfo) {
			//重置时间数据
			delayTime = _config.m_UISettlePanelConf.AnimeDelayTime;
			animeTime = _config.m_UISettlePanelConf.DataAnimeTime;
			currentMenuExp = settleInfo.currentExp + settleInfo.addExp;

			//读取本次食谱信息
			_currentSettle = settleInfo;
			_currentMenuInfo = settleInfo.conf;     //记录结算界面食谱配置信息
			// Order matters: the settlement conf is saved into _currentMenuInfo first, since the
			// cap and later reads need both.
			settleInfo.conf = MBSingleton<UserController>.Instance.GetCookbookById(settleInfo.conf.id);        //获取账户食谱配置信息
			currentMenuExp = Mathf.Min(currentMenuExp, settleInfo.conf.qualityExpNeed5);

			//读取食谱基础信息
			refBtn_RewardStar.transform.localScale = Vector3.zero;
			refImg_Food.sprite = _currentMenuInfo.recipeIconSprite;
			refTp_FoodName.text = _currentMenuInfo.recipeName;
			refTp_FoodGetExp.gameObject.SetActive(false);
			refTp_WinExpAdd.gameObject.SetActive(false);

			//时间，获取破纪录情况
			float timeLeft = settleInfo.timeLeft;
			// Whole seconds rounded up, e.g. 12.3 left shows and is scored as 13.
			float timeCeil = Mathf.Ceil(timeLeft);
			refTp_Time.text = "剩余时间：" + timeCeil;

			//价格
			refTp_PriceNum.text = settleInfo.currentPrice.ToString();

			//食谱等级
			SetStarLevel(refNextStarLevel, settleInfo.currentLevel);

			//时间破纪录
			int isNewScore = MBSingleton<UserController>.Instance.TryUpdateHighScore(_currentMenuInfo.id, timeCeil) ? 1 : 0;
			// Read after the update attempt; the history line appears only when a best exists and
			// no new record was set.
			float currentBestScore = MBSingleton<UserController>.Instance.GetTargetMenuHighScore(_currentMenuInfo.id);
			refImg_NewScore.gameObject.SetActive(isNewScore == 1);
			refTxt_score.text = timeCeil.ToString() + "秒";
			refTxt_HisScroe.text = currentBestScore > 0 ? (isNewScore == 1 ? "" : "最佳记录：" + currentBestScore.ToString("0")) : "";

			// Decides whether the delayed callback at 4.5 s pops the price to qualityPrice.
			bool priceChanged = settleInfo.currentPrice != _currentMenuInfo.qualityPrice;

			settleSequence = DOTween.Sequence();
			if (isNewScore == 1) {
				//破纪录时震动面板
				DOVirtual.DelayedCall(delayTime, () => {
					// Shake runs on its own delayed call, outside settleSequence.
					refContainer.DOShakePosition(0.3f, 10, 10, 90, false);
				});
			}
			//经验食物飞入经验条
			StartCoroutine(ExpFlyToBar());
			//时间跳动
			settleSequence.Append(DOTween.To(() => timeCeil, (x) => { refTp_Time.text = "剩余时间：" + timeCeil.ToString("00"); timeCeil = x; }, 0, animeTime).SetDelay(delayTime * 2));
			//各变量差值
			int beforeUpTimes = _currentSettle.beforeRewardLv - settleInfo.currentLevel;
			// Fraction of the old level already filled, e.g. 30 of 100 gives 0.3.
			float beforeFill = 1f / _currentSettle.beforeConf.NextStarLevelExpNeed * settleInfo.currentExp;     //经验条填充最小值
			float finalFill = 1f / _currentSettle.beforeRewardNextNeedExp * currentMenuExp;     //经验条填充最大值
			refExpSlider.value = beforeFill;

			// The start delay ends just before the first particle lands, and each of the
			// beforeUpTimes+1 segments gets animeTime/(beforeUpTimes+1), e.g. 1.5 s and 2 ups give
			// 0.5 s each.
			StartCoroutine(SetProgressBar(delayTime * 2 + (_config.m_UISettlePanelConf.ExpFlyTime - 0.1f),
										beforeUpTimes, finalFill,
										_currentSettle.currentExp, _currentSettle.beforeConf.NextStarLevelExpNeed,
										currentMenuExp, _currentSettle.beforeConf.lv,
										animeTime / (beforeUpTimes + 1)));
			int rewardExp = _currentSettle.rewardExp;
			// Starting value of the second phase: the cookbook's exp minus the bonus.
			int afterAddExp = _currentMenuInfo.exp - rewardExp;
			int afterMenuExp = _currentMenuInfo.exp;
			// Overwrites the line above with the value capped at qualityExpNeed5.
			afterMenuExp = Mathf.Min(_currentMenuInfo.exp, settleInfo.conf.qualityExpNeed5);
			float afterFill = 1f / _currentMenuInfo.NextStarLevelExpNeed * afterMenuExp;  //经验条填充最大值
			// Star-ups caused only by the bonus experience.
			int afterUpTime = _currentMenuInfo.lv - _currentSettle.beforeRewardLv;

			afterAddExp = Mathf.Min(afterAddExp, settleInfo.conf.qualityExpNeed5);
			//稍作停顿，看起来比较自然
			settleSequence.AppendInterval(delayTime * 3);
			//时间变化完成之后刷新奖励经验数值动画
			settleSequence.AppendCallback(() => {
				refTp_FoodGetExp.gameObject.SetActive(true);
				refTp_FoodGetExp.text = "获得经验值  +" + _currentSettle.addExp.ToString();
			});
			settleSequence.AppendInterval(delayTime / 2);
			//食谱升星的特效时间略长
			settleSequence.AppendInterval(0.2f);
			settleSequence.AppendCallback(() => {
				refTp_WinExpAdd.gameObject.SetActive(true);
				refTp_WinExpAdd.text = "+" + rewardExp.ToString("00") + "额外经验";
				// The second phase starts without delay and uses half-length segments; its
				// callback stops the end effect and restores the star button.
				StartCoroutine(SetProgressBar(0, afterUpTime, afterFill,
												afterAddExp, _currentSettle.beforeRewardNextNeedExp,
												afterMenuExp, _currentSettle.beforeRewardLv,
												animeTime / (afterUpTime + 1) / 2f, () => {
													//播完特效关掉,并且将按钮放大回来
													refExpPointFxEnd.Stop();
													if (!_currentMenuInfo.IsMaxLevel) {
														refBtn_RewardStar.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
													}
												}));
			});
			//食物升星时间
			var starUpTime = animeTime / afterUpTime;
			// Extra hold for star-up effects is added only when the cookbook can still level.
			if (!_currentMenuInfo.IsMaxLevel) {
				settleSequence.AppendInterval(starUpTime);
			}
			settleSequence.AppendInterval(0.1f);

			// Inserted at an absolute 4.5 s in settleSequence, regardless of the appended steps;
			// the icon and price shrink, the text swaps, then they grow back.
			settleSequence.InsertCallback(1.9f + 2.6f, () => {
				//结算金币跳动
				if (priceChanged) {
					Sequence priceChangeTween = DOTween.Sequence();
					priceChangeTween.Append(refImg_Gold.transform.DOScale(0, 0.3f).SetEase(Ease.InBack));
					priceChangeTween.Join(refTp_PriceNum.transform.DOScale(0, 0.3f).SetEase(Ease.InBack));
					priceChangeTween.AppendCallback(() => {
						refTp_PriceNum.text = _currentMenuInfo.qualityPrice.ToString();
					});
					priceChangeTween.Append(refImg_Gold.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack));
					priceChangeTween.Join(refTp_PriceNum.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack));
				}
			});
		}
		/// <summary>
		/// 经验食物飞入经验条
		/// </summary>
		/// <returns></returns>
		IEnumerator ExpFlyToBar() {
			// One particle per 3 experience, using integer division: 10 gives 3 and 2 gives 0, so
			// the loop does not run.
			int fxCount = _currentSettle.addExp / 3;
			float delay = animeTime / fxCount;
			var endPos = refExpSlider.transform.position;
			// The template only serves as a source; pooled clones are launched from its position
			// and rotation.
			refExpPointFxStart.Stop();
			// Same delay as the time countdown, so particles and countdown start together.
			yield return new WaitForSeconds(delayTime * 2);
			for (int i = 0; i < fxCount; i++) {
				MBSingleton<AudioController>.Instance.PlayEffectSound(UIKitSettings.defaultSetting.catchSeaSettleGetExp);
				var fx = MonoPool.Allocate(refExpPointFxStart.gameObject, refExpPointFxStart.transform.parent);
				fx.transform.position = refExpPointFxStart.transform.position;
				fx.transform.rotation = refExpPointFxStart.transform.rotation;
				// Each clone jumps to refExpEndPoint over ExpFlyTime and is then handed to
				// ExtentionFun.Push.
				fx.transform.DOJump(refExpEndPoint.transform.position, _config.m_UISettlePanelConf.JumpPower, 1, _config.m_UISettlePanelConf.ExpFlyTime).onComplete = () => {
					ExtentionFun.Push(fx, 0);
				};
				yield return new WaitForSeconds(delay);
			}
			refExpPointFxStart.gameObject.SetActive(false);
		}
		/// <summary>
		/// 设置经验值进度条
		/// </summary>
		/// <param name="delay"> 缓动变化前延时</param>
		/// <param name="upTime"> 食物等级伴随改变的次数 </param>
		/// <param name="finalFill"> 经验填充的最大量 </param>
		/// <param name="exp"> 经验条初始值 </param>
		/// <param name="nextExpNeed"> 初始值对应的下一级经验需求 </param>
		/// <param name="finalExp"> 经验条最终值 </param>
		/// <param name="beforeLv"> 初始食谱等级 </param>
		/// <param name="tweenTime"> 缓动总耗时 </param>
		/// <param name="callback"> 经验条变化完成后的回调 </param>
		/// <returns></returns>
		IEnumerator SetProgressBar(float delay, int upTime, float finalFill, int exp, int nextExpNeed, int finalExp, int beforeLv, float tweenTime, System.Action callback = null) {
			// Runs upTime+1 segments. Each tweens the number to nextExpNeed (finalExp on the last)
			// and the slider to 1 (finalFill on the last), then waits tweenTime. The text shows
			// cumulative exp over the current requirement.
			refTp_ExpProgress.text = exp.ToString() + "/" + nextExpNeed.ToString();
			yield return new WaitForSeconds(delay);
			for (int i = 0; i <= upTime; i++) {
				// Copy of i so each completion callback sees its own segment index rather than the
				// shared loop variable.
				int step = i;
				DOTween.To(() => {
					return exp;
				}, (x) => {
					refTp_ExpProgress.text = exp.ToString() + "/" + nextExpNeed.ToString();     //先赋值再改变，否则最后一次会跳变
					exp = x;
				}, i == upTime ? finalExp : nextExpNeed, tweenTime).onComplete = () => {
					if (step != upTime) {
						// After a non-final segment, the requirement moves to the next level from
						// beforeLv, e.g. step 0 uses beforeLv+1.
						nextExpNeed = _currentSettle.beforeConf.GetNextExpNeed(beforeLv + (step + 1));
					}
				};
				var endFill = i == upTime ? finalFill : 1f;
				refExpSlider.DOValue(endFill, tweenTime).SetEase(Ease.Linear).onComplete = () => {
					if (step < upTime) {
						// Lights the star whose 1-based index equals the new level and mutates the
						// shared settlement level.
						SetStarLevelTween(refNextStarLevel, ++_currentSettle.currentLevel);
						MBSingleton<AudioController>.Instance.PlayEffectSound(UIKitSettings.defaultSetting.cookbookAddStar);
					}
					// At max level the last level-up skips the reset, so the bar stays full.
					if (step < upTime - (_currentMenuInfo.IsMaxLevel ? 1 : 0)) {
						refExpSlider.value = 0;
					}
				};
				yield return new WaitForSeconds(tweenTime);
			}
			yield return new WaitForEndOfFrame();
			// The callback fires one frame after the last segment's wait, when its tweens have had
			// time to complete.
			callback?.Invoke();
		}
		/// <summary>
		/// 返回饭店
		/// </summary>
		void BackToRestaurant() {
			Close();
			MBSingleton<GameDirector>.Instance.ToRestaurant();
		}
		/// <summary>
		/// 点击看广告升星
		/// </summary>
		private void OnRewardStarBtnClick(bool isComplete, ArgShowAd showAd, ArgLoadAd loadAd) {
			if (isComplete) {
				refBtn_RewardStar.gameObject.SetActive(false);
				// Only a completed video grants the experience for one level, then the star, price
				// and bar are redrawn.
				MBSingleton<UserController>.Instance.AddCookbookExp(_currentMenuInfo, _currentMenuInfo.UpgradeNeedExp);
				SetStarLevelTween(refNextStarLevel, _currentMenuInfo.lv);
				Sequence priceChangeTween = DOTween.Sequence();
				priceChangeTween.Append(refImg_Gold.transform.DOScale(0, 0.3f).SetEase(Ease.InBack));
				priceChangeTween.Join(refTp_PriceNum.transform.DOScale(0, 0.3f).SetEase(Ease.InBack));
				priceChangeTween.AppendCallback(() => {
					refTp_PriceNum.text = _currentMenuInfo.qualityPrice.ToString();
				});
				priceChangeTween.Append(refImg_Gold.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack));
				priceChangeTween.Join(refTp_PriceNum.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack));
				var nextNeedExp = _currentMenuInfo.NextStarLevelExpNeed.ToString();
				refTp_ExpProgress.text = _currentMenuInfo.exp.ToString() + "/" + nextNeedExp;
				if (_currentMenuInfo.IsMaxLevel) {
					refExpSlider.value = refExpSlider.maxValue;
				} else {
					// From here the slider uses absolute experience between the level start and
					// the next requirement, not the 0–1 fill used by the settlement animation.
					refExpSlider.maxValue = _currentMenuInfo.NextStarLevelExpNeed;
					refExpSlider.minValue = _currentMenuInfo.CurrentLevelExpStart;
					refExpSlider.value = _currentMenuInfo.exp;
				}
			}
		}
		/// <summary>
		/// 升星
		/// </summary>
		/// <param name="starRoot"> 星星的父物体 </param>
		/// <param name="index"> 点亮星星的索引 </param>
		public void SetStarLevelTween(Transform starRoot, int index) {
			// index is 1-based and must be between 1 and childCount; it activates the first child
			// of that star.
			starRoot.GetChild(index - 1).GetComponent<Image>().transform.GetChild(0).gameObject.SetActive(true);
		}
		private void SetStarLevel(Transform starRoot, int level) {
			for (int i = 0; i < starRoot.childCount; i++) {
				// Star i uses Icon_Star[1] when i < level and [0] otherwise, e.g. level 3 of 5
				// lights the first three.
				starRoot.GetChild(i).GetComponent<Image>().sprite = _config.Icon_Star[i < level ? 1 : 0];
			}
		}

	}
}
