/*
 * Replaces every occurrence of oldValue with newValue in the text of the control target's legacy
 * Text, TextMeshProUGUI or 3D TextMeshPro, whichever PreExecute finds first and caches.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.Codeless.Control
{
    [CLDoc("基础控制/Text/文本替换")]
    public class CLReplaceText : CLControl
    {
        [Header("需要被替换的文本内容")]
        public string oldValue;
        [Header("替换后的文本内容")]
        public string newValue;
        Text text;
        TextMeshProUGUI tmpText;
        TextMeshPro tmpText3d;

        protected override void PreExecute()
        {
            base.PreExecute();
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
                // string.Replace throws for a null or empty oldValue, and a null newValue deletes
                // the matches; e.g. "a-a" with "a" replaced by "b" gives "b-b".
                text.text = text.text.Replace(oldValue, newValue);
            }
            else if (null != tmpText)
            {
                tmpText.text = tmpText.text.Replace(oldValue, newValue);
            }
            else if (null != tmpText3d)
            {
                tmpText3d.text = tmpText3d.text.Replace(oldValue, newValue);
            }
        }
    }
}
