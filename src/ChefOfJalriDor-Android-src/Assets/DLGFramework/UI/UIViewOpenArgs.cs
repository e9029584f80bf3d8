/*
 * Empty MonoBehaviour whose only role is to implement IViewOpenArgs.
 */
using UnityEngine;

namespace DORLABEX.UI
{
    public class UIViewOpenArgs : MonoBehaviour, IViewOpenArgs
    {
        
    }
}
