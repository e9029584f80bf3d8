/*
 * Defines a CLControl subclass holding just an isRelative inspector flag.
 */
using UnityEngine;

namespace DORLABEX.Codeless.Control
{
    [CLDoc("基础控制/Transform/全局坐标")]
    public class CLPosition : CLControl
    {
        [Header("相对模式")]
        public bool isRelative = false;
    }
}
