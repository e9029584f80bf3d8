/*
 * A component with an empty Awake and no other members.
 */
using UnityEngine;

namespace DORLABEX.EventDispacher
{
    public class SignalMonitor : MonoBehaviour
    {
        void Awake ()
        {
        }
    }
}
