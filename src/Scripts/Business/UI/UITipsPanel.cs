/*
 * Shows a short tip by writing text into a bound label and replaying the Animation found in
 * ViewDidLoad.
 */
using DORLABEX.View;
using TMPro;
using UnityEngine;

namespace ChefOfJalriDor.UI {

	[DisallowMultipleComponent]
	public class UITipsPanel : ViewScriptBase {
		private const string TAG = "UITipsPanel";
		private Animation anime;
		#region 自动绑定
		[SerializeField] protected TextMeshProUGUI _refTp_TipsTxt;
		public TextMeshProUGUI refTp_TipsTxt => _refTp_TipsTxt;
		#endregion

		public override void ViewDidLoad() {
			anime = GetComponent<Animation>();
		}
		/// <summary>
		/// 弹出标签
		/// </summary>
		/// <param name="tipsContent"> 标签内容 </param>
		public void Init(string tipsContent = "替换成功") {
			refTp_TipsTxt.text = tipsContent;
			// Rewinding first restarts the animation even if it is still playing.
			anime.Rewind();
			anime.Play();
		}

	}
}
