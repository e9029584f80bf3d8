// Stand-in for TextMesh Pro (TMPro): text components holding their text and style; <link> tags of the text parsed into textInfo.linkInfo.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        public float fontSize = 36f;
        public bool enableAutoSizing;
        [NonSerialized] TMP_TextInfo m_TextInfo;

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }

        public float alpha
        {
            get => color.a;
            set => color.a = value;
        }

        /// <summary>
        /// TextMesh Pro fills textInfo only when it generates the text mesh. Here it is parsed from
        /// the text on first read, and parsed again on the next read after the text changes.
        /// </summary>
        public TMP_TextInfo textInfo => m_TextInfo != null && m_TextInfo.source == m_text ? m_TextInfo : m_TextInfo = new TMP_TextInfo(m_text);
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    // 富文本解析：标签不占字符（<sprite> 占一个），<link="id">…</link> 记下链接文字及其可见字符区间
    public class TMP_TextInfo
    {
        static readonly Regex s_Token = new Regex("<[^<>]*>|[^<]+|<");
        static readonly Regex s_LinkOpen = new Regex("^<link=\"?([^\">]*)\"?>$");

        internal readonly string source;
        internal readonly int characterCount;
        public TMP_LinkInfo[] linkInfo;

        internal TMP_TextInfo(string text)
        {
            source = text;
            var links = new List<TMP_LinkInfo>();
            var linkText = new StringBuilder();
            string id = null;
            int start = 0;
            foreach (Match m in s_Token.Matches(text ?? ""))
            {
                string token = m.Value;
                Match open = s_LinkOpen.Match(token);
                if (open.Success)
                {
                    (id, start) = (open.Groups[1].Value, characterCount);
                    linkText.Clear();
                }
                else if (token == "</link>" && id != null)
                {
                    links.Add(new TMP_LinkInfo(id, linkText.ToString(), start, characterCount - start));
                    id = null;
                }
                else if (token.StartsWith("<sprite"))
                    characterCount++;
                else if (token.Length == 1 || token[0] != '<' || token[token.Length - 1] != '>')
                {
                    // By this point every <…> token has been skipped, so an unrecognised tag such
                    // as <foo> counts as no characters, whereas TextMesh Pro shows tags it doesn't
                    // recognise as visible text.
                    characterCount += token.Length;
                    if (id != null)
                        linkText.Append(token);
                }
            }
            linkInfo = links.ToArray();
        }
    }

    public struct TMP_LinkInfo
    {
        readonly string m_Id, m_Text;
        internal readonly int first, length;

        internal TMP_LinkInfo(string id, string text, int first, int length)
        {
            (m_Id, m_Text, this.first, this.length) = (id, text, first, length);
        }

        public string GetLinkID() => m_Id;
        public string GetLinkText() => m_Text;
    }

    public static class TMP_TextUtilities
    {
        // 无排版：可见字符在文字矩形内排成一行、等宽铺满；返回该点横向所落字符所属的链接
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            RectTransform rt = text.rectTransform;
            if (rt == null || !RectTransformUtility.RectangleContainsScreenPoint(rt, position, camera))
                return -1;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, position, camera, out Vector2 p);
            Rect r = rt.rect;
            TMP_TextInfo info = text.textInfo;
            int index = Math.Min((int)((p.x - r.x) / r.width * info.characterCount), info.characterCount - 1);
            return Array.FindIndex(info.linkInfo, l => index >= l.first && index < l.first + l.length);
        }
    }
}
