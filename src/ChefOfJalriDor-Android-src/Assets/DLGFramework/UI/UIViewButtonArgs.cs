/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;

namespace DORLABEX.UI
{
    public class UIViewButtonArgs : MonoBehaviour
    {

    }
}
