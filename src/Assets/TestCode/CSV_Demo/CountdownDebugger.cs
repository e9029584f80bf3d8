/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace DORLABEX.Util
{
    public class CountdownDebugger : MonoBehaviour
    {
    }
}
