// Stand-in for DOTween (DG.Tweening): DOTween Pro's TextMesh Pro shortcut DOText (the end text typed in over time).
using System;
using System.Text;
using TMPro;

namespace DG.Tweening
{
    /// <summary>
    /// Unlike DOTween Pro, richTextEnabled and scrambleMode have no defaults here, there is no
    /// scrambleChars argument, and scrambleMode is ignored.
    /// </summary>
    public static class ShortcutExtensionsTMPText
    {
        // 按速度时 duration 为每秒显示的字符数；富文本标签整段输出，不计入字符数
        public static Tweener DOText(this TMP_Text target, string endValue, float duration, bool richTextEnabled, ScrambleMode scrambleMode) =>
            new Tweener<string>(target, () => target.text, s => target.text = s, endValue, duration,
                (s, e, t) => t >= 1f ? e : Prefix(e, (int)Math.Round(Math.Max(t, 0f) * Visible(e, richTextEnabled)), richTextEnabled, out _))
            {
                distance = (s, e) => Visible(e, richTextEnabled),
            };

        static int Visible(string text, bool richText)
        {
            Prefix(text, 0, richText, out int visible);
            return visible;
        }

        static string Prefix(string text, int count, bool richText, out int visible)
        {
            var sb = new StringBuilder();
            visible = 0;
            for (int i = 0; i < text.Length; i++)
            {
                int close = richText && text[i] == '<' ? text.IndexOf('>', i) : -1;
                if (visible < count)
                    sb.Append(text, i, close >= 0 ? close - i + 1 : 1);
                if (close >= 0)
                    i = close;
                else
                    visible++;
            }
            return sb.ToString();
        }
    }
}
