// Stand-in for UnityEngine (Unity engine): enums the scripts name (key codes as Unity numbers them).
namespace UnityEngine
{
    public enum KeyCode
    {
        Keypad0 = 256,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadPeriod = 266,
        KeypadPlus = 270,
        KeypadEnter = 271,
    }

    public enum TextAnchor
    {
        MiddleLeft = 3,
        MiddleCenter = 4,
    }

    public enum FontStyle
    {
        Bold = 1,
    }

    public enum HorizontalWrapMode
    {
        Overflow = 1,
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
    }
}
