/*
 * Event signals carrying two to five arguments. Each Signal creates a SignalBackend on the first
 * Add and delegates registration and removal to it. Emit walks the backend's receivers, skipping
 * purged ones, and applies two flags: interruptable lets a handler stop the walk by throwing
 * SignalInterruptor, and safeMode keeps other handler exceptions from escaping. An emitting
 * counter on the backend defers ProcessPendings and Purge until the outermost Emit has finished,
 * including Emits raised from handlers. The four classes differ only in arity.
 */
using DORLABEX.Logging;
using System;
using System.Collections.Generic;

namespace DORLABEX.EventDispacher
{
    public class Signal<T1, T2> {
        /// <summary>
        /// Defaults to false; a SignalInterruptor is then caught and the remaining handlers still
        /// run.
        /// </summary>
        protected bool _interruptable;

        /// <summary>
        /// Defaults to false; a handler's exception is then logged and rethrown out of Emit.
        /// </summary>
        protected bool _safeMode;

        /// <summary>
        /// Null until the first Add; every other member treats null as having no handlers.
        /// </summary>
        internal SignalBackend<SignalHandler<T1, T2>> _backend;

        public virtual bool interruptable
        {
            get { return _interruptable; }
            set { _interruptable = value; }
        }

        public virtual bool safeMode
        {
            get { return _safeMode; }
            set { _safeMode = value; }
        }

        /// <summary>
        /// context is passed to the backend for RemoveByContext. priority defaults to
        /// SignalSetting.DEFAULT_PRIORITY (1000). A oneshot handler is flagged purged after its
        /// first call.
        /// </summary>
        public void Add(SignalHandler<T1, T2> handler, object context = null, int priority = SignalSetting.DEFAULT_PRIORITY, bool oneshot = false)
        {
            if (_backend == null) {
                _backend = new SignalBackend<SignalHandler<T1, T2>>();
            }

            this._backend.Insert(handler, context, priority, oneshot);
        }


        /// <summary>
        /// Does nothing if no handler was ever added.
        /// </summary>
        public void Remove(SignalHandler<T1, T2> handler)
        {
            if (this._backend != null) {
                this._backend.Remove(handler);
            }
        }

        [Obsolete("context参数即将废弃")]
        public void RemoveByContext(System.Object context)
        {
            if (this._backend != null) {
                this._backend.RemoveByContext(context);
            }
        }

        /// <summary>
        /// Clears the backend but keeps the object, so a later Add reuses it.
        /// </summary>
        public void RemoveAll()
        {
            if (this._backend != null) {
                this._backend.Clear();
            }
        }

        public void Emit(T1 arg1, T2 arg2)
        {
            if (this._backend == null) {
                return;
            }

            // Counts nested Emits, since a handler may emit this same signal again. Only the call
            // that brings the count back to zero runs the deferred work in finally.
            this._backend.emitting++;
            try {
                // The bound is read once before the loop, not re-read on each pass.
                int numReceivers = this._backend.receiviers != null ? this._backend.receiviers.Count : 0;
                for (int i = 0; i < numReceivers; ++i) {
                    SignalReceiver<SignalHandler<T1, T2>> r = this._backend.receiviers[i];
                    // Receivers already purged, such as oneshots fired by an enclosing Emit, are
                    // skipped.
                    if (!r.purged) {
                        try {
                            r.handler.Invoke(arg1, arg2);
                        } catch (SignalInterruptor) {
                            // When not interruptable, the interruptor is swallowed and the loop
                            // moves on to the next handler.
                            if (this._interruptable) {
                                break;
                            }
                        } catch (Exception e) {
                            TLog.Error("SignalException", e.Message + "\n" + e.StackTrace);
                            // In safe mode the error is only logged and the next handler still
                            // runs. Otherwise it leaves Emit after finally has run.
                            if (!this._safeMode) {
                                throw e;
                            }
                        }

                        // Flagged here so that later passes, including nested ones, skip this
                        // receiver.
                        if (r.oneshot) {
                            r.purged = true;
                        }
                    }
                }
            } finally {
                // Runs even when a handler's exception propagates, so the counter cannot stay
                // raised and block later pending processing.
                this._backend.emitting--;
                if (this._backend.emitting == 0) {
                    // Pending work is processed before purging, and both run only once no Emit
                    // loop over receiviers is active.
                    this._backend.ProcessPendings();
                    this._backend.Purge();
                }
            }
        }
    }

    /// <summary>
    /// A three-argument signal with the same fields, defaults and Emit rules as the two-argument
    /// one.
    /// </summary>
    public class Signal<T1, T2, T3>
    {
        protected bool _interruptable;

        protected bool _safeMode;

        internal SignalBackend<SignalHandler<T1, T2, T3>> _backend;

        public virtual bool interruptable
        {
            get { return _interruptable; }
            set { _interruptable = value; }
        }

        public virtual bool safeMode
        {
            get { return _safeMode; }
            set { _safeMode = value; }
        }

        /// <summary>
        /// The backend is created here on first use, which is why Remove, RemoveAll and Emit check
        /// for null.
        /// </summary>
        public void Add(SignalHandler<T1, T2, T3> handler, object context = null, int priority = SignalSetting.DEFAULT_PRIORITY, bool oneshot = false)
        {
            if (_backend == null) {
                _backend = new SignalBackend<SignalHandler<T1, T2, T3>>();
            }

            this._backend.Insert(handler, context, priority, oneshot);
        }


        public void Remove(SignalHandler<T1, T2, T3> handler)
        {
            if (this._backend != null) {
                this._backend.Remove(handler);
            }
        }

        [Obsolete("context参数即将废弃")]
        public void RemoveByContext(System.Object context)
        {
            if (this._backend != null) {
                this._backend.RemoveByContext(context);
            }
        }

        public void RemoveAll()
        {
            if (this._backend != null) {
                this._backend.Clear();
            }
        }

        public void Emit(T1 arg1, T2 arg2, T3 arg3)
        {
            if (this._backend == null) {
                return;
            }

            this._backend.emitting++;
            try {
                // A null receiver list is read as zero handlers.
                int numReceivers = this._backend.receiviers != null ? this._backend.receiviers.Count : 0;
                for (int i = 0; i < numReceivers; ++i) {
                    SignalReceiver<SignalHandler<T1, T2, T3>> r = this._backend.receiviers[i];
                    if (!r.purged) {
                        try {
                            r.handler.Invoke(arg1, arg2, arg3);
                        } catch (SignalInterruptor) {
                            if (this._interruptable) {
                                break;
                            }
                        } catch (Exception e) {
                            TLog.Error("SignalException", e.Message + "\n" + e.StackTrace);
                            if (!this._safeMode) {
                                // Rethrown only outside safe mode; the finally block below still
                                // restores the emitting count.
                                throw e;
                            }
                        }

                        if (r.oneshot) {
                            r.purged = true;
                        }
                    }
                }
            } finally {
                // This decrement mirrors the increment above; nested Emits leave the deferred work
                // to their caller.
                this._backend.emitting--;
                if (this._backend.emitting == 0) {
                    this._backend.ProcessPendings();
                    this._backend.Purge();
                }
            }
        }
    }
    /// <summary>
    /// A four-argument signal; its behaviour matches the classes above.
    /// </summary>
    public class Signal<T1, T2, T3, T4>
    {
        protected bool _interruptable;

        protected bool _safeMode;

        internal SignalBackend<SignalHandler<T1, T2, T3, T4>> _backend;

        public virtual bool interruptable
        {
            get { return _interruptable; }
            set { _interruptable = value; }
        }

        public virtual bool safeMode
        {
            get { return _safeMode; }
            set { _safeMode = value; }
        }

        /// <summary>
        /// Several Adds of the same handler each reach Insert; how duplicates are handled is up to
        /// SignalBackend.
        /// </summary>
        public void Add(SignalHandler<T1, T2, T3, T4> handler, object context = null, int priority = SignalSetting.DEFAULT_PRIORITY, bool oneshot = false)
        {
            if (_backend == null) {
                _backend = new SignalBackend<SignalHandler<T1, T2, T3, T4>>();
            }

            this._backend.Insert(handler, context, priority, oneshot);
        }


        public void Remove(SignalHandler<T1, T2, T3, T4> handler)
        {
            if (this._backend != null) {
                this._backend.Remove(handler);
            }
        }

        [Obsolete("context参数即将废弃")]
        public void RemoveByContext(System.Object context)
        {
            if (this._backend != null) {
                this._backend.RemoveByContext(context);
            }
        }

        public void RemoveAll()
        {
            if (this._backend != null) {
                this._backend.Clear();
            }
        }

        public void Emit(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            if (this._backend == null) {
                return;
            }

            this._backend.emitting++;
            try {
                int numReceivers = this._backend.receiviers != null ? this._backend.receiviers.Count : 0;
                for (int i = 0; i < numReceivers; ++i) {
                    SignalReceiver<SignalHandler<T1, T2, T3, T4>> r = this._backend.receiviers[i];
                    if (!r.purged) {
                        try {
                            r.handler.Invoke(arg1, arg2, arg3, arg4);
                        } catch (SignalInterruptor) {
                            // A handler stops the rest of this Emit by throwing SignalInterruptor,
                            // but only when interruptable is set.
                            if (this._interruptable) {
                                break;
                            }
                        } catch (Exception e) {
                            TLog.Error("SignalException", e.Message + "\n" + e.StackTrace);
                            if (!this._safeMode) {
                                throw e;
                            }
                        }

                        // Example: a oneshot handler runs on the first Emit, is flagged here, and
                        // is skipped on every later Emit.
                        if (r.oneshot) {
                            r.purged = true;
                        }
                    }
                }
            } finally {
                this._backend.emitting--;
                // Zero means this is the outermost Emit.
                if (this._backend.emitting == 0) {
                    this._backend.ProcessPendings();
                    this._backend.Purge();
                }
            }
        }
    }
    /// <summary>
    /// A five-argument signal with the same rules as the others.
    /// </summary>
    public class Signal<T1, T2, T3, T4, T5>
    {
        protected bool _interruptable;

        protected bool _safeMode;

        internal SignalBackend<SignalHandler<T1, T2, T3, T4, T5>> _backend;

        public virtual bool interruptable
        {
            get { return _interruptable; }
            set { _interruptable = value; }
        }

        public virtual bool safeMode
        {
            get { return _safeMode; }
            set { _safeMode = value; }
        }

        /// <summary>
        /// The default priority is 1000 from SignalSetting; passing a context ties the handler to
        /// RemoveByContext.
        /// </summary>
        public void Add(SignalHandler<T1, T2, T3, T4, T5> handler,
                                   object context = null, int priority = SignalSetting.DEFAULT_PRIORITY,
                                   bool oneshot = false)
        {
            if (_backend == null) {
                _backend = new SignalBackend<SignalHandler<T1, T2, T3, T4, T5>>();
            }
            this._backend.Insert(handler, context, priority, oneshot);
        }

        public void Remove(SignalHandler<T1, T2, T3, T4, T5> handler)
        {
            if (this._backend != null) {
                this._backend.Remove(handler);
            }
        }

        /// <summary>
        /// Marked Obsolete, so each call is flagged at build time; it still forwards to the
        /// backend.
        /// </summary>
        [Obsolete("context参数即将废弃")]
        public void RemoveByContext(System.Object context)
        {
            if (this._backend != null) {
                this._backend.RemoveByContext(context);
            }
        }

        public void RemoveAll()
        {
            if (this._backend != null) {
                this._backend.Clear();
            }
        }

        public void Emit(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5)
        {
            if (this._backend == null) {
                return;
            }
            this._backend.emitting++;
            try {
                int numReceivers = this._backend.receiviers != null ? this._backend.receiviers.Count : 0;
                for (int i = 0; i < numReceivers; ++i) {
                    SignalReceiver<SignalHandler<T1, T2, T3, T4, T5>> r = this._backend.receiviers[i];
                    if (!r.purged) {
                        try {
                            // All five arguments go unchanged to every unpurged handler, in
                            // receiver-list order.
                            r.handler.Invoke(arg1, arg2, arg3, arg4, arg5);
                        } catch (SignalInterruptor) {
                            if (this._interruptable) {
                                break;
                            }
                        } catch (Exception e) {
                            // Logs the message and stack trace under the SignalException tag
                            // before deciding whether to rethrow.
                            TLog.Error("SignalException", e.Message + "\n" + e.StackTrace);
                            if (!this._safeMode) {
                                throw e;
                            }
                        }

                        if (r.oneshot) {
                            r.purged = true;
                        }
                    }
                }
            } finally {
                this._backend.emitting--;
                if (this._backend.emitting == 0) {
                    this._backend.ProcessPendings();
                    this._backend.Purge();
                }
            }
        }
    }
}
