/*
 * Declares two method attributes, one carrying a button path and one a toggle path. Each value is
 * set by the constructor and is readable, but not settable, from outside.
 */
using System;

namespace DORLABEX.View.Attributes
{
    /// <summary>
    /// 监听按钮点击事件
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class OnClickButtonAttribute : Attribute
    {
        /// <summary>
        /// Kept exactly as passed; the attribute itself does no lookup or checking of the path.
        /// </summary>
        public string buttonPath { get; private set; }

        public OnClickButtonAttribute(string buttonPath)
        {
            this.buttonPath = buttonPath;
        }
    }

    /// <summary>
    /// 监听Toggle值变化事件
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class OnValueChangeAttribute : Attribute
    {
        public string togglePath { get; private set; }

        public OnValueChangeAttribute(string togglePath)
        {
            this.togglePath = togglePath;
        }
    }
}
