/*
 * Declares a one-argument value-change callback and the value kinds, from strings to raw objects,
 * that a listener can report.
 */
namespace DORLABEX.Cheating
{
    public delegate void OnValueChange<T>(T value);

    /// <summary>
    /// ValueListener 当前回调的值类型
    /// </summary>
    public enum CCValueType
    {
        vtStr,
        vtInt32,
        vtInt64,
        vtUint64,
        vtFloat,
        vtBoolean,
        vtVec3,
        vtColor,
        vtDateTime,
        vtRawObject,
    }
}
