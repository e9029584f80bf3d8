/*
 * Defines a CLControl subclass whose only member is an isRelative inspector flag.
 */
using UnityEngine;

namespace DORLABEX.Codeless.Control
{
    [CLDoc("基础控制/Transform/局部旋转")]
    public class CLLocalRotation : CLControl
    {
        [Header("相对模式")]
        public bool isRelative = false;
    }
}
