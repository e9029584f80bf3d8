/*
 * Attaches a display alias, and optionally a color string, to a field such as an enum value;
 * either value stays null when the constructor used omits it.
 */
using System;

namespace DORLABEX.Util
{
    /// <summary>
    /// 字段/枚举值的显示别名(和颜色)
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AkaAttribute : Attribute
    {
        public string name;
        public string color;

        public AkaAttribute()
        {
        }

        public AkaAttribute(string name)
        {
            this.name = name;
        }

        public AkaAttribute(string name, string color)
        {
            this.name = name;
            this.color = color;
        }
    }
}
