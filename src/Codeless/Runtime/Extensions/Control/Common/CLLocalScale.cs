/*
 * Defines an empty CLControl subclass, tagged with a CLDoc attribute.
 */
using UnityEngine;

namespace DORLABEX.Codeless.Control
{
    [CLDoc("基础控制/Transform/局部缩放")]
    public class CLLocalScale : CLControl
    {
    }
}
