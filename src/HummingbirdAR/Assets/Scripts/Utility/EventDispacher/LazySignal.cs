/*
 * Wraps a Signal of matching arity in a struct whose backing instance is created only by the first
 * Add. Until then, Remove, RemoveAll and Emit do nothing and allocate nothing. Every variant
 * forwards to its Signal with a null context and never sets interruptable or safeMode on the
 * Signal it creates. Being a struct, a copy taken before the first Add gets its own Signal, while
 * copies taken afterwards share one. Add must therefore be called on a local or a mutable field:
 * called through a property or a readonly field, it sets _signal on a temporary copy that is then
 * lost.
 */
namespace DORLABEX.EventDispacher
{

    /// <summary>
    /// 一种轻量惰性信号, 只有使用的时候创建底层实现. 所有成员都是public的.
    /// </summary>
    public struct LazySignal
    {
        /// <summary>
        /// Null until the first Add; every other member checks it and returns without effect while
        /// it is null.
        /// </summary>
        private Signal _signal;

        /// <summary>
        /// Creating the Signal here rather than in a constructor lets a default LazySignal be used
        /// with no setup; priority and oneshot pass through unchanged.
        /// </summary>
        public void Add(SignalHandler handler, int priority = SignalSetting.DEFAULT_PRIORITY, bool oneshot = false)
        {
            if (_signal == null)
            {
                _signal = new Signal();
            }
            // With a null context the backend matches an existing receiver that is not flagged
            // purged by handler alone. Adding the same handler twice therefore keeps the first
            // registration and its priority.
            _signal.Add(handler, null, priority, oneshot);
        }

        /// <summary>
        /// Once created, the Signal is kept even after its last handler is removed, so later Adds
        /// reuse it.
        /// </summary>
        public void Remove(SignalHandler handler)
        {
            if (_signal != null)
            {
                _signal.Remove(handler);
            }
        }

        public void RemoveAll()
        {
            if (_signal != null)
            {
                _signal.RemoveAll();
            }
        }

        /// <summary>
        /// Before the first Add there is nothing to call, so emitting is a no-op rather than an
        /// error.
        /// </summary>
        public void Emit()
        {
            if (_signal != null)
            {
                _signal.Emit();
            }
        }
    }

    /// <summary>
    /// 一种轻量惰性信号, 只有使用的时候创建底层实现. 所有成员都是public的.
    /// </summary>
    public struct LazySignal<T1>
    {
        /// <summary>
        /// Same lazy pattern as the parameterless form, with arg1 handed through unchanged on Emit.
        /// </summary>
        private Signal<T1> _signal;

        public void Add(SignalHandler<T1> handler, int priority = SignalSetting.DEFAULT_PRIORITY, bool oneshot = false)
        {
            if (_signal == null)
            {
                _signal = new Signal<T1>();
            }
            _signal.Add(handler, null, priority, oneshot);
        }

        public void Remove(SignalHandler<T1> handler)
        {
            if (_signal != null)
            {
                _signal.Remove(handler);
            }
        }

        public void RemoveAll()
        {
            if (_signal != null)
            {
                _signal.RemoveAll();
            }
        }

        public void Emit(T1 arg1)
        {
            if (_signal != null)
            {
                _signal.Emit(arg1);
            }
        }
    }

    /// <summary>
    /// 一种轻量惰性信号, 只有使用的时候创建底层实现. 所有成员都是public的.
    /// </summary>
    public struct LazySignal<T1, T2>
    {
        /// <summary>
        /// Same lazy pattern as the parameterless form, for two arguments.
        /// </summary>
        private Signal<T1, T2> _signal;

        public void Add(SignalHandler<T1, T2> handler, int priority = SignalSetting.DEFAULT_PRIORITY, bool oneshot = false)
        {
            if (_signal == null)
            {
                _signal = new Signal<T1, T2>();
            }
            _signal.Add(handler, null, priority, oneshot);
        }

        public void Remove(SignalHandler<T1, T2> handler)
        {
            if (_signal != null)
            {
                _signal.Remove(handler);
            }
        }

        public void RemoveAll()
        {
            if (_signal != null)
            {
                _signal.RemoveAll();
            }
        }

        public void Emit(T1 arg1, T2 arg2)
        {
            if (_signal != null)
            {
                _signal.Emit(arg1, arg2);
            }
        }
    }

    /// <summary>
    /// 一种轻量惰性信号, 只有使用的时候创建底层实现. 所有成员都是public的.
    /// </summary>
    public struct LazySignal<T1, T2, T3>
    {
        /// <summary>
        /// Same lazy pattern as the parameterless form, for three arguments.
        /// </summary>
        private Signal<T1, T2, T3> _signal;

        public void Add(SignalHandler<T1, T2, T3> handler, int priority = SignalSetting.DEFAULT_PRIORITY, bool oneshot = false)
        {
            if (_signal == null)
            {
                _signal = new Signal<T1, T2, T3>();
            }
            _signal.Add(handler, null, priority, oneshot);
        }

        public void Remove(SignalHandler<T1, T2, T3> handler)
        {
            if (_signal != null)
            {
                _signal.Remove(handler);
            }
        }

        public void RemoveAll()
        {
            if (_signal != null)
            {
                _signal.RemoveAll();
            }
        }

        public void Emit(T1 arg1, T2 arg2, T3 arg3)
        {
            if (_signal != null)
            {
                _signal.Emit(arg1, arg2, arg3);
            }
        }
    }

    /// <summary>
    /// 一种轻量惰性信号, 只有使用的时候创建底层实现. 所有成员都是public的.
    /// </summary>
    public struct LazySignal<T1, T2, T3, T4>
    {
        /// <summary>
        /// Same lazy pattern as the parameterless form, for four arguments.
        /// </summary>
        private Signal<T1, T2, T3, T4> _signal;

        public void Add(SignalHandler<T1, T2, T3, T4> handler, int priority = SignalSetting.DEFAULT_PRIORITY, bool oneshot = false)
        {
            if (_signal == null)
            {
                _signal = new Signal<T1, T2, T3, T4>();
            }
            _signal.Add(handler, null, priority, oneshot);
        }

        public void Remove(SignalHandler<T1, T2, T3, T4> handler)
        {
            if (_signal != null)
            {
                _signal.Remove(handler);
            }
        }

        public void RemoveAll()
        {
            if (_signal != null)
            {
                _signal.RemoveAll();
            }
        }

        public void Emit(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            if (_signal != null)
            {
                _signal.Emit(arg1, arg2, arg3, arg4);
            }
        }
    }
}
