/*
 * Exception a handler throws to end an interruptable Signal's Emit early.
 */
using System;

namespace DORLABEX.EventDispacher
{
    public class SignalInterruptor : Exception
    {
    
    }
}
