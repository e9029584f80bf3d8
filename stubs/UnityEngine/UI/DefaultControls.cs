// Stand-in for UnityEngine.UI (Unity UI): DefaultControls, the standard control trees built from code.
namespace UnityEngine.UI
{
    public static class DefaultControls
    {
        /// <summary>
        /// This struct has only two sprite fields, while Unity's struct also has knob, checkmark,
        /// dropdown, inputField and mask sprites.
        /// </summary>
        public struct Resources
        {
            public Sprite standard;
            public Sprite background;
        }

        static readonly Color s_TextColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);

        static GameObject Element(string name, Vector2 size)
        {
            var go = new GameObject(name, typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = size;
            return go;
        }

        static void Stretch(RectTransform rt)
        {
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.sizeDelta = Vector2.zero;
        }

        public static GameObject CreatePanel(Resources resources)
        {
            GameObject go = Element("Panel", Vector2.zero);
            Stretch((RectTransform)go.transform);
            Image image = go.AddComponent<Image>();
            image.sprite = resources.background;
            image.color = new Color(1f, 1f, 1f, 0.392f);
            return go;
        }

        public static GameObject CreateText(Resources resources)
        {
            GameObject go = Element("Text", new Vector2(160f, 30f));
            Text text = go.AddComponent<Text>();
            text.text = "New Text";
            text.color = s_TextColor;
            return go;
        }

        public static GameObject CreateButton(Resources resources)
        {
            GameObject go = Element("Button", new Vector2(160f, 30f));
            // The Image keeps its default type here, while Unity's default button sets it to
            // Sliced.
            go.AddComponent<Image>().sprite = resources.standard;
            go.AddComponent<Button>();
            GameObject label = CreateText(resources);
            label.transform.SetParent(go.transform, false);
            Stretch((RectTransform)label.transform);
            Text text = label.GetComponent<Text>();
            text.text = "Button";
            text.alignment = TextAnchor.MiddleCenter;
            return go;
        }
    }
}
