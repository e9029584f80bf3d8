// Stand-in for UnityEngine (Unity engine): immediate-mode GUI and Gizmos; nothing is drawn (OnGUI / OnDrawGizmos are never called).
namespace UnityEngine
{
    public static partial class GUI
    {
        public delegate void WindowFunction(int id);

        /// <summary>
        /// Returns clientRect and never calls func, so nothing inside the window runs; Unity calls
        /// the window function to draw the window's contents.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => clientRect;

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }

    public static partial class GUILayout
    {
        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;

        public static void EndScrollView()
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        /// <summary>
        /// Always false, so button branches never run here; Unity returns true on the frame the
        /// button is clicked.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) => false;

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;

        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();

        public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();
    }

    public sealed class GUILayoutOption
    {
    }

    public partial class GUIStyle
    {
        public bool wordWrap { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public partial class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public static partial class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
