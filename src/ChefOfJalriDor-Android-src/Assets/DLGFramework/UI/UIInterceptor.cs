/*
 * Declares an empty UIInterceptor class with no fields or behaviour.
 */
using UnityEngine;

namespace DORLABEX.UI
{
    public class UIInterceptor
    {

    }
}
