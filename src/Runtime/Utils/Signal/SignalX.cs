/*
 * Static event registries keyed by an event value. Each SignalX closed over a set of type
 * arguments keeps its own dictionary from event value to a Signal of matching arity, created on
 * the first Add for that key. Remove, RemoveAll and Emit look up the key and do nothing when it
 * was never added, so emitting an unknown event is silent. Signals created here get a null context
 * and are never given interruptable or safeMode.
 */
using System.Collections.Generic;

namespace DORLABEX.EventDispacher
{
    public static class SignalX<TEvt>
    {
        /// <summary>
        /// There is one dictionary per TEvt, because C# keeps separate statics for each closed
        /// generic type. It stays null until the first Add.
        /// </summary>
        static Dictionary<TEvt, Signal> implicitSignals;

        public static void Add(TEvt eventType, SignalHandler handler, int priority=SignalSetting.DEFAULT_PRIORITY, bool oneshot=false)
        {
            Signal signal = null;
            // Short-circuits: with no dictionary yet, TryGetValue is not called, and both the map
            // and a new Signal are created.
            if (implicitSignals == null || !implicitSignals.TryGetValue(eventType, out signal)) {
                if (implicitSignals == null) {
                    implicitSignals = new Dictionary<TEvt, Signal> ();
                }
                signal = new Signal ();
                // Stored before the handler is added, so the key persists even after Remove or
                // RemoveAll empty it.
                implicitSignals[eventType] = signal;
            }
            // context is always null here; removal goes through Remove with the same delegate.
            signal.Add(handler, null, priority, oneshot);
        }

        public static void Remove(TEvt eventType, SignalHandler handler)
        {
            Signal signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                signal.Remove(handler);
            }
        }

        public static void RemoveAll(TEvt eventType)
        {
            Signal signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                // Empties the event's Signal but keeps its dictionary entry, so a later Add reuses
                // it.
                signal.RemoveAll();
            }
        }

        public static void Emit(TEvt eventType)
        {
            Signal signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                // Nothing happens for an event type that has had no Add so far.
                signal.Emit();
            }
        }
    }

    public static class SignalX<TEvt, T>
    {
        /// <summary>
        /// SignalX&lt;E, int&gt; and SignalX&lt;E, string&gt; hold different dictionaries, so Add
        /// and Emit must use the same type arguments to reach each other.
        /// </summary>
        static Dictionary<TEvt, Signal<T>> implicitSignals;

        public static void Add(TEvt eventType, SignalHandler<T> handler, int priority = SignalSetting.DEFAULT_PRIORITY, bool oneshot = false)
        {
            Signal<T> signal = null;
            if (implicitSignals == null || !implicitSignals.TryGetValue(eventType, out signal)) {
                if (implicitSignals == null) {
                    implicitSignals = new Dictionary<TEvt, Signal<T>>();
                }
                // Each new event key gets its own Signal<T>; handlers for different keys never
                // share one.
                signal = new Signal<T>();
                implicitSignals[eventType] = signal;
            }
            signal.Add(handler, null, priority, oneshot);
        }

        public static void Remove(TEvt eventType, SignalHandler<T> handler)
        {
            Signal<T> signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                signal.Remove(handler);
            }
        }

        public static void RemoveAll(TEvt eventType)
        {
            Signal<T> signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                signal.RemoveAll();
            }
        }

        public static void Emit(TEvt eventType, T arg)
        {
            Signal<T> signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                // arg is forwarded unchanged to the event's Signal<T>.
                signal.Emit(arg);
            }
        }
    }

    public static class SignalX<TEvt, T1, T2>
    {
        /// <summary>
        /// Maps each event value to a two-argument Signal whose interruptable and safeMode stay
        /// false, so an interruptor is swallowed and other handler exceptions propagate out of
        /// Emit.
        /// </summary>
        static Dictionary<TEvt, Signal<T1, T2>> implicitSignals;

        public static void Add(TEvt eventType, SignalHandler<T1, T2> handler, int priority = SignalSetting.DEFAULT_PRIORITY, bool oneshot = false)
        {
            Signal<T1, T2> signal = null;
            if (implicitSignals == null || !implicitSignals.TryGetValue(eventType, out signal)) {
                if (implicitSignals == null) {
                    implicitSignals = new Dictionary<TEvt, Signal<T1, T2>>();
                }
                signal = new Signal<T1, T2>();
                implicitSignals[eventType] = signal;
            }
            signal.Add(handler, null, priority, oneshot);
        }

        public static void Remove(TEvt eventType, SignalHandler<T1, T2> handler)
        {
            // With an unknown key or no dictionary, removal is skipped without error.
            Signal<T1, T2> signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                signal.Remove(handler);
            }
        }

        public static void RemoveAll(TEvt eventType)
        {
            Signal<T1, T2> signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                signal.RemoveAll();
            }
        }

        public static void Emit(TEvt eventType, T1 arg1, T2 arg2)
        {
            Signal<T1, T2> signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                // A handler exception that the signal does not catch propagates through this call
                // to the emitter.
                signal.Emit(arg1, arg2);
            }
        }
    }

    public static class SignalX<TEvt, T1, T2, T3>
    {
        static Dictionary<TEvt, Signal<T1, T2, T3>> implicitSignals;

        public static void Add(TEvt eventType, SignalHandler<T1, T2, T3> handler, int priority = SignalSetting.DEFAULT_PRIORITY, bool oneshot = false)
        {
            Signal<T1, T2, T3> signal = null;
            // Example: the first Add for key K creates the map and its Signal; a second Add for K
            // finds that Signal and just adds its handler.
            if (implicitSignals == null || !implicitSignals.TryGetValue(eventType, out signal)) {
                if (implicitSignals == null) {
                    implicitSignals = new Dictionary<TEvt, Signal<T1, T2, T3>>();
                }
                signal = new Signal<T1, T2, T3>();
                implicitSignals[eventType] = signal;
            }
            signal.Add(handler, null, priority, oneshot);
        }

        public static void Remove(TEvt eventType, SignalHandler<T1, T2, T3> handler)
        {
            Signal<T1, T2, T3> signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                signal.Remove(handler);
            }
        }

        public static void RemoveAll(TEvt eventType)
        {
            Signal<T1, T2, T3> signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                signal.RemoveAll();
            }
        }

        public static void Emit(TEvt eventType, T1 arg1, T2 arg2, T3 arg3)
        {
            Signal<T1, T2, T3> signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                // Runs each handler of this key's Signal in the order its backend holds them.
                signal.Emit(arg1, arg2, arg3);
            }
        }
    }

    public static class SignalX<TEvt, T1, T2, T3, T4>
    {
        static Dictionary<TEvt, Signal<T1, T2, T3, T4>> implicitSignals;

        public static void Add(TEvt eventType, SignalHandler<T1, T2, T3, T4> handler, int priority = SignalSetting.DEFAULT_PRIORITY, bool oneshot = false)
        {
            Signal<T1, T2, T3, T4> signal = null;
            if (implicitSignals == null || !implicitSignals.TryGetValue(eventType, out signal)) {
                if (implicitSignals == null) {
                    implicitSignals = new Dictionary<TEvt, Signal<T1, T2, T3, T4>>();
                }
                // Creates a new Signal per key; the priority and oneshot given to Add pass
                // straight through to it.
                signal = new Signal<T1, T2, T3, T4>();
                implicitSignals[eventType] = signal;
            }
            signal.Add(handler, null, priority, oneshot);
        }

        public static void Remove(TEvt eventType, SignalHandler<T1, T2, T3, T4> handler)
        {
            Signal<T1, T2, T3, T4> signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                // Passes the same delegate on; an unmatched handler is left to Signal.Remove.
                signal.Remove(handler);
            }
        }

        public static void RemoveAll(TEvt eventType)
        {
            Signal<T1, T2, T3, T4> signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                signal.RemoveAll();
            }
        }

        public static void Emit(TEvt eventType, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            Signal<T1, T2, T3, T4> signal = null;
            if (implicitSignals != null && implicitSignals.TryGetValue(eventType, out signal)) {
                // The four arguments pass through to Signal.Emit, which handles nesting and
                // oneshot purging.
                signal.Emit(arg1, arg2, arg3, arg4);
            }
        }
    }
}
