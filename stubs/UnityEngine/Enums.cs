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
}
