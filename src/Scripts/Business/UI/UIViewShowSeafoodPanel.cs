/*
 * Shows a seafood's name as a popup that ignores clicks for inDuration and then closes on click.
 * Otherwise it closes by itself after m_AutoCloseTime more, or at once for the preview index -1.
 * On close it hands onClose the matching LackFoodSetter's complete icon transform, or null for the
 * preview.
 */
using System.Collections;
using System.Collections.Generic;
using DORLABEX.EventDispacher;
using DORLABEX.UI;
using DORLABEX.View;
using JalriDor;
using JalriDor.Controllers;
using JalriDor.Games;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace ChefOfJalriDor.UI {
	[DisallowMultipleComponent]
	public class UIViewShowSeafoodPanel : ViewScriptBase {
		private const string TAG = "UIViewShowSeafoodPanel";
		int seafoodIndex;
		Seafood seafood;
		System.Action<Transform> onClose;
		List<LackFoodSetter> lackFoodSetters;
		//暂时设置时间
		private float m_CanClickTime = 1.0f;
		private float m_AutoCloseTime = 1.0f;
		private bool _canClick;
		private Coroutine coroutine;

		#region 自动绑定
		[SerializeField] protected UIButtonProxy _refBtn_bg;
		[SerializeField] protected TextMeshProUGUI _refSeafoodName;
		public UIButtonProxy refBtn_bg => _refBtn_bg;
		public TextMeshProUGUI refSeafoodName => _refSeafoodName;
		#endregion

		/// <summary>
		/// Can be called again on the same panel; any running timer is stopped before a new one
		/// starts.
		/// </summary>
		public void Initialize(int seafoodIndex, Seafood seafood, List<LackFoodSetter> lackFoodSetters, System.Action<Transform> onClose = null, float inDuration = 0.5f) {
			//设置海鲜图片和重置计时器等等。
			this.seafoodIndex = seafoodIndex;
			this.seafood = seafood;
			this.lackFoodSetters = lackFoodSetters;
			this.onClose = onClose;
			m_CanClickTime = inDuration;
			if (seafood != null) {
				refSeafoodName.text = seafood.conf.nickname;
			}
			//防止重构的时候堆积协程
			if (coroutine != null) {
				StopCoroutine(coroutine);
				coroutine = null;
			}
			// Index -1 marks the initial preview, which closes as soon as the click delay elapses.
			if (seafoodIndex == -1) {
				//初始化的预览图 
				coroutine = StartCoroutine(CloseImmediatly());
			} else {
				coroutine = StartCoroutine(AutoClose());
			}

			// Added on every Initialize and removed only inside a successful exit.
			this.refBtn_bg.button.onClick.AddListener(OnButton_Exit);
		}

		IEnumerator CloseImmediatly() {
			this._canClick = false;
			yield return new WaitForSeconds(m_CanClickTime);
			this._canClick = true;
			OnButton_Exit();
		}
		IEnumerator AutoClose() {
			this._canClick = false;
			yield return new WaitForSeconds(m_CanClickTime);
			this._canClick = true;
			yield return new WaitForSeconds(m_AutoCloseTime);
			OnButton_Exit();
		}

		private void OnButton_Exit() {
			"我被点击了！".CLog();
			// Clicks before the delay elapses are ignored.
			if (!this._canClick) return;
			if (coroutine != null) {
				StopCoroutine(coroutine);
				coroutine = null;
			}
			this.Close();

			if (seafoodIndex == -1) {
				onClose?.Invoke(null);
			} else {
				// seafoodIndex must be a valid index into lackFoodSetters here.
				onClose?.Invoke(lackFoodSetters[seafoodIndex].m_completeIcon.transform);
			}
			// Clearing onClose and _canClick keeps a later click from invoking the callback twice.
			onClose = null;
			_canClick = false;
			this.refBtn_bg.button.onClick.RemoveListener(OnButton_Exit);
		}
	}
}
