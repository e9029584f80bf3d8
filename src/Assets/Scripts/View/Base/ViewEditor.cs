/*
 * Declares an empty component, one per GameObject, that also runs in edit mode.
 */
using UnityEngine;

namespace DORLABEX.View
{
    [DisallowMultipleComponent]
    [ExecuteAlways]
    public class ViewEditor : MonoBehaviour
    {
    }
}
