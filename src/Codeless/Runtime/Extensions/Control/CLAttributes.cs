/*
 * Two class-level metadata attributes for codeless control actions: one holds the menu path the
 * action appears under, the other a free-text remark. Neither sets AllowMultiple, so each can
 * appear once per class.
 */
using System;

namespace DORLABEX.Codeless.Control
{
    /// <summary>
    /// 控制动作在菜单中的路径
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CLDocAttribute : Attribute
    {
        public string menuPath;

        public CLDocAttribute(string menuPath)
        {
            this.menuPath = menuPath;
        }
    }

    /// <summary>
    /// 控制动作的说明
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CLRemarkAttribute : Attribute
    {
        public string remark;

        public CLRemarkAttribute(string remark)
        {
            this.remark = remark;
        }
    }
}
