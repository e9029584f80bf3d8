/*
 * Declares a view type with no behavior beyond CCUIViewBase.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.Cheating.UI
{
    public class CCDropdownViewController : CCUIViewBase
    {
    }
}
