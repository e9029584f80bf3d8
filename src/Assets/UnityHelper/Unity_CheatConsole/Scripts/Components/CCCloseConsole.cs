/*
 * Wraps the static CheatConsole.CloseConsole in an instance method that UI events can target.
 */
using UnityEngine;

namespace DORLABEX.Cheating
{
    public class CCCloseConsole : MonoBehaviour
    {
        public void CloseConsole()
        {
            CheatConsole.CloseConsole();
        }
    }
}
