/*
 * Puts content in front of the existing text of the control target, which may carry a legacy UI
 * Text, a TextMeshProUGUI or a 3D TextMeshPro. PreExecute finds and caches that component; Execute
 * edits it, and does nothing when none was found.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.Codeless.Control
{


    [CLDoc("基础控制/Text/开头插入文本")]
    [CLRemark("开头插入文本")]
    public class CLPrependText : CLControl
    {
        [Header("文本内容")]
        public string content;
        Text text;
        TextMeshProUGUI tmpText;
        TextMeshPro tmpText3d;

        protected override void PreExecute()
        {
            base.PreExecute();
            // Breaks at the first hit, so a target with several kinds uses the same priority that
            // Execute checks.
            do
            {
                if (controlTarget.TryGetComponent(out text)) break;
                if (controlTarget.TryGetComponent(out tmpText)) break;
                if (controlTarget.TryGetComponent(out tmpText3d)) break;
            } while (false);
        }

        public override void Execute()
        {
            if (null != text)
            {
                text.text = content + text.text;
            }
            else if (null != tmpText)
            {
                tmpText.text = content + tmpText.text;
            }
            else if (null != tmpText3d)
            {
                tmpText3d.text = content + tmpText3d.text;
            }
        }
    }
}
