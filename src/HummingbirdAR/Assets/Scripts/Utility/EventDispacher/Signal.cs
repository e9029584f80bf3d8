/*
 * Dispatches a parameterless or one-argument notification to receivers kept in a SignalBackend.
 * The backend is created on the first Add and does the insertion, de-duplication and removal. Emit
 * walks the backend's receiver list in index order while the backend's emitting counter is raised;
 * during that time additions are queued as pendings and removals only flag receivers, so the list
 * cannot shift under the loop. When the outermost Emit ends, pendings are merged first and flagged
 * receivers dropped second. Handler exceptions are logged through TLog and rethrown unless
 * safeMode is set; a SignalInterruptor ends the pass only when interruptable is set.
 */
using DORLABEX.Logging;
using System;

namespace DORLABEX.EventDispacher
{
    /// <summary>
    /// 信号
    /// </summary>
    public class Signal
    {
        /// <summary>
        /// When true, a SignalInterruptor thrown by a handler ends the current Emit; when false, it
        /// is caught and the loop goes on. Defaults to false.
        /// </summary>
        protected Boolean _interruptable;
        /// <summary>
        /// When true, handler exceptions other than SignalInterruptor are logged and swallowed, so
        /// later handlers still run. When false, the first one is logged and rethrown and the
        /// remaining handlers are skipped.
        /// </summary>
        protected Boolean _safeMode;
        /// <summary>
        /// Null until the first Add, so a Signal that never gets a handler holds no receiver list.
        /// </summary>
        internal SignalBackend<SignalHandler> _backend;

        /// <summary>
        /// 能否被中断
        /// </summary>
        public virtual Boolean interruptable { get { return _interruptable; } set { _interruptable = value; } }

        /// <summary>
        /// 能否安全模式
        /// </summary>
        public virtual Boolean safeMode { get { return _safeMode; } set { _safeMode = value; } }

        /// <summary>
        /// 添加一个监听器，此函数可以重复调用，相同的handler和context会忽略
        /// priority是优先级，越高越先执行，如果没有优先级特别的需求，可以不填写此值
        /// 使用oneshot可以让监听器只执行一次
        /// <default = null>
        /// <default = 1000>
        /// <default = false>
        /// </summary>
        public void Add(SignalHandler handler, object context = null, int priority = SignalSetting.DEFAULT_PRIORITY, Boolean oneshot = false)
        {
            if (_backend == null)
            {
                _backend = new SignalBackend<SignalHandler>();
            }
            // A duplicate is ignored, not replaced: the earlier entry keeps its priority, context
            // and oneshot flag. Added during Emit, the entry is queued and joins the list only
            // after the outermost Emit finishes, so the current dispatch does not call it.
            _backend.Insert(handler, context, priority, oneshot);
        }

        /// <summary>
        /// 去除一个监听器，此函数可以重复调用
        /// </summary>
        public void Remove(SignalHandler handler)
        {
            if (_backend != null)
            {
                // Removes every entry for this handler whatever its context, queued ones included.
                // During Emit the entries are only flagged, and a flagged handler that has not run
                // yet is skipped by the ongoing loop.
                _backend.Remove(handler);
            }
        }

        /// <summary>
        /// OBSOLETE
        /// </summary>
        [Obsolete("context参数即将废弃")]
        public void RemoveByContext(object context)
        {
            if (_backend != null)
            {
                // A null context removes nothing.
                _backend.RemoveByContext(context);
            }
        }

        /// <summary>
        /// 去除所有监听器
        /// </summary>
        public void RemoveAll()
        {
            if (_backend != null)
            {
                // Also drops queued additions. During Emit every receiver is flagged, so the rest
                // of the current pass calls nothing.
                _backend.Clear();
            }
        }

        /// <summary>
        /// 派发此信号
        /// </summary>
        public void Emit()
        {
            if (_backend == null)
                return;
            // A counter rather than a flag supports nested Emit from inside a handler: each level
            // raises it, and only the level that brings it back to 0 reconciles the list.
            _backend.emitting++;
            try
            {
                // The count is read once. Additions are queued while emitting is above 0, so the
                // list length and indices stay fixed until the loop ends.
                var  count = _backend.receiviers != null ? _backend.receiviers.Count : 0;
                for (var i = 0; i < count; i++)
                {
                    SignalReceiver<SignalHandler> receiver = _backend.receiviers[i];
                    // Flagged receivers were removed, cleared or already fired as oneshot earlier
                    // in this or an outer pass, and are skipped.
                    if (!receiver.purged)
                    {
                        try
                        {
                            receiver.handler();
                        }
                        catch (SignalInterruptor)
                        {
                            // With interruptable false, the interruptor is swallowed and the next
                            // receiver runs.
                            if (_interruptable)
                                break;
                        }
                        catch (Exception ex)
                        {
                            // Example: a handler throwing with message "bad" logs
                            // "[ERROR]#SignalException# bad" followed by the stack trace.
                            TLog.Error("SignalException", ex.Message + "\n" + ex.StackTrace);
                            // Rethrowing leaves the loop, but the finally block still lowers the
                            // counter and reconciles the list.
                            if (!_safeMode)
                                throw ex;
                        }
                        // Reached after a normal return and after a swallowed exception, so a
                        // oneshot receiver is retired even if it threw in safe mode; it stays in
                        // the list until Purge runs.
                        if (receiver.oneshot)
                        {
                            receiver.purged = true;
                        }
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including a rethrown handler exception, so emitting
                // cannot stay raised and keep diverting every later Add into pendings.
                _backend.emitting--;
                if (_backend.emitting == 0)
                {
                    // Pendings are merged first. Insert's duplicate check skips flagged entries,
                    // so a handler removed and re-added within one Emit is inserted anew, and
                    // Purge then drops only the old flagged entry.
                    _backend.ProcessPendings();
                    _backend.Purge();
                }
            }
        }
    }

    /// <summary>
    /// 信号(一个参数)
    /// </summary>
    public class Signal<T1>
    {
        /// <summary>
        /// Same meaning as the interruptable field of the parameterless Signal.
        /// </summary>
        protected Boolean _interruptable;
        protected Boolean _safeMode;
        /// <summary>
        /// Null until the first Add, as in the parameterless Signal.
        /// </summary>
        internal SignalBackend<SignalHandler<T1>> _backend;

        /// <summary>
        /// 能否被中断
        /// </summary>
        public virtual Boolean interruptable { get { return _interruptable; } set { _interruptable = value; } }

        /// <summary>
        /// 能否安全模式
        /// </summary>
        public virtual Boolean safeMode { get { return _safeMode; } set { _safeMode = value; } }

        /// <summary>
        /// 添加一个监听器，此函数可以重复调用，相同的handler和context会忽略
        /// priority是优先级，越高越先执行，如果没有优先级特别的需求，可以不填写此值
        /// 使用oneshot可以让监听器只执行一次
        /// <default = null>
        /// <default = 1000>
        /// <default = false>
        /// </summary>
        public void Add(SignalHandler<T1> handler, object context = null, int priority = SignalSetting.DEFAULT_PRIORITY, Boolean oneshot = false)
        {
            if (_backend == null)
            {
                _backend = new SignalBackend<SignalHandler<T1>>();
            }
            _backend.Insert(handler, context, priority, oneshot);
        }

        /// <summary>
        /// 去除一个监听器，此函数可以重复调用
        /// </summary>
        public void Remove(SignalHandler<T1> handler)
        {
            if (_backend != null)
            {
                _backend.Remove(handler);
            }
        }
        /// <summary>
        /// OBSOLETE
        /// </summary>
        [Obsolete("context参数即将废弃")]
        public void RemoveByContext(object context)
        {
            if (_backend != null)
            {
                _backend.RemoveByContext(context);
            }
        }

        /// <summary>
        /// 去除所有监听器
        /// </summary>
        public void RemoveAll()
        {
            if (_backend != null)
            {
                _backend.Clear();
            }
        }

        /// <summary>
        /// 派发此信号
        /// </summary>
        public void Emit(T1 arg1)
        {
            if (_backend == null)
                return;
            // Same counter discipline as the parameterless Emit; nested emits reconcile the list
            // only when the outermost one finishes.
            _backend.emitting++;
            try
            {
                var count = _backend.receiviers != null ? _backend.receiviers.Count : 0;
                for (var i = 0; i < count; i++)
                {
                    SignalReceiver<SignalHandler<T1>> receiver = _backend.receiviers[i];
                    if (!receiver.purged)
                    {
                        try
                        {
                            // The same arg1 reaches every receiver in the pass, so a
                            // reference-type argument changed by one handler is seen changed by
                            // the later ones.
                            receiver.handler.Invoke(arg1);
                        }
                        catch (SignalInterruptor)
                        {
                            if (_interruptable)
                                break;
                        }
                        catch (Exception ex)
                        {
                            TLog.Error("SignalException", ex.Message + "\n" + ex.StackTrace);
                            if (!_safeMode)
                                throw ex;
                        }
                        if (receiver.oneshot)
                        {
                            receiver.purged = true;
                        }
                    }
                }
            }
            finally
            {
                _backend.emitting--;
                if (_backend.emitting == 0)
                {
                    // Merge before Purge, for the same reason as in the parameterless Emit.
                    _backend.ProcessPendings();
                    _backend.Purge();
                }
            }
        }
    }
}
