/*
 * Void callback delegate types for signals, one per arity from zero to five arguments, each
 * generic over its argument types.
 */
namespace DORLABEX.EventDispacher
{
    public delegate void SignalHandler();
    public delegate void SignalHandler<T1>(T1 arg1);
    public delegate void SignalHandler<T1, T2>(T1 arg1, T2 arg2);
    public delegate void SignalHandler<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
    public delegate void SignalHandler<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
    public delegate void SignalHandler<T1, T2, T3, T4, T5>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);
}
