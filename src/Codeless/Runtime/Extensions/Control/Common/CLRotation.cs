/*
 * Defines a CLControl subclass with one member, an isRelative inspector flag.
 */
using UnityEngine;

namespace DORLABEX.Codeless.Control
{
    [CLDoc("基础控制/Transform/全局旋转")]
    public class CLRotation : CLControl
    {
        [Header("相对模式")]
        public bool isRelative = false;
    }
}
