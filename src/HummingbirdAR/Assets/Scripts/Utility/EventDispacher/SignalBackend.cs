/*
 * Keeps the receiver list behind a signal; each SignalReceiver holds a handler, its context,
 * priority and oneshot flag, plus a purged flag. While emitting is above 0 the list is never
 * restructured: Insert diverts to a separate pendings list and removals only set purged. The
 * owning signal calls ProcessPendings and then Purge once emitting returns to 0, which merges
 * queued receivers through Insert and deletes flagged ones. Lists come from ListPool and are
 * handed back to it once they become empty.
 */
using DORLABEX.Cache;
using System;
using System.Collections.Generic;

namespace DORLABEX.EventDispacher
{

    /// <summary>
    /// 信号接收者
    /// </summary>
    internal class SignalReceiver<T> where T : Delegate
    {
        public T handler;
        /// <summary>
        /// Used only to pick the insertion position; changing it afterwards does not reorder the
        /// list.
        /// </summary>
        public int priority;
        /// <summary>
        /// Receivers stored with a null context can never be removed by RemoveByContext, which
        /// returns early for null.
        /// </summary>
        public object context;
        /// <summary>
        /// Emit flags the receiver purged after its first call when this is set.
        /// </summary>
        public bool oneshot;
        public bool purged; // 待清理标志位
    }

    /// <summary>
    /// 信号接收者管理.
    /// 对于接收者，使用delegate.Target比较是失败的，必须使用delegate
    /// </summary>
    internal class SignalBackend<T> where T : Delegate
    {
        public List<SignalReceiver<T>> receiviers; // 也即接收者管理列表
        public int emitting; // 正在派发事件的数量，如果有任何时候大于0，则表示不能修改全局表
        /// <summary>
        /// Filled only while emitting is above 0; its entries are never flagged, so Locate needs no
        /// purged check on them.
        /// </summary>
        private List<SignalReceiver<T>> pendings; // 待加入列表

        /// <summary>
        /// 定位匹配的信号接收者
        /// handler相等 并且 context相同 或者 handler相等 并且 context为null
        /// context为null则表示不考虑context
        /// </summary>
        private static int Locate(List<SignalReceiver<T>> container, T handler, object context)
        {
            if (container != null)
            {
                var noContext = context == null;
                for (var i = container.Count - 1; i >= 0; i--)
                {
                    var value = container[i];
                    if (value.handler == handler)
                    {
                        if (noContext || value.context == context)
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        private static SignalReceiver<T> Make(T handler, object context, int priority, bool oneshot)
        {
            return new SignalReceiver<T>
            {
                handler  = handler,
                context  = context,
                priority = priority,
                oneshot  = oneshot
            };
        }

        /// <summary>
        /// 插入接收者，如果重复插入，返回false，否则返回true
        /// </summary>
        public Boolean Insert(T handler, object context, int priority, Boolean oneshot)
        {
            // While emitting, true only means the entry was queued. A duplicate of a live receiver
            // is caught later, when ProcessPendings re-inserts it.
            if (emitting > 0)
            {
                return AddPending(handler, context, priority, oneshot);
            }

            var noContext = context == null;

            // index ends as the number of entries, flagged ones included, whose priority is
            // strictly lower than the new one, so the list stays in ascending priority and Emit,
            // walking from index 0, calls lower priorities first. Example: priorities [5, 10, 10]
            // and a new 10 give index 1 and [5, 10new, 10, 10]; among equal priorities the newest
            // comes first.
            var index       = 0;
            var foundIndex = -1;
            if (receiviers == null)
            {
                receiviers = ListPool<SignalReceiver<T>>.Create();
            }
            else
            {
                for (int i = 0, count = receiviers.Count; i < count; i++)
                {
                    var item = receiviers[i];
                    if (priority > item.priority)
                        index++;

                    // Flagged entries are skipped, so a handler removed during an Emit can be
                    // re-added before Purge deletes its old entry. A null context matches any
                    // context; a non-null one matches only itself, so one handler may be
                    // registered once per distinct context.
                    if (handler == item.handler && !item.purged)
                    {
                        if (noContext || context == item.context)
                        {
                            foundIndex = i;
                            break;
                        }
                    }
                }

                // The early break leaves index short, which does not matter because nothing is
                // inserted.
                if (foundIndex >= 0)
                    return false;
            }
            
            receiviers.Insert(index, Make(handler, context, priority, oneshot));
            return true;
        }

        /// <summary>
        /// 移除信号接收者
        /// </summary>
        public void Remove(T handler)
        {
            // Queued copies are dropped first, so a handler added and then removed within one Emit
            // never joins the list.
            RemovePending(handler);
            if (receiviers != null)
            {
                // Flagging instead of removing keeps indices stable for the running Emit loop;
                // Purge deletes these entries later.
                if (emitting > 0)
                {
                    // 派发导致的内容改变，应该只有添加
                    receiviers.ForEach(item =>
                    {
                        if (!item.purged && item.handler == handler)
                            item.purged = true;
                    });
                }
                else
                {
                    // Matches on handler only, so the handler's entries for every context go
                    // together.
                    if (receiviers.RemoveAll(item => !item.purged && item.handler == handler) > 0)
                    {
                        if (receiviers.Count == 0)
                        {
                            ListPool<SignalReceiver<T>>.Release(ref receiviers);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 清理与context有关的信号接收者
        /// </summary>
        public void RemoveByContext(object context)
        {
            // Without this guard, the comparisons below would match every receiver stored with a
            // null context.
            if (context == null) return;
            if (pendings != null)
            {
                if (pendings.RemoveAll(item => item.context == context) > 0)
                {
                    if (pendings.Count == 0)
                    {
                        ListPool<SignalReceiver<T>>.Release(ref pendings);
                    }
                }
            }
            if (receiviers != null)
            {
                if (emitting > 0)
                {
                    // 派发导致的内容改变，应该只有添加
                    receiviers.ForEach(item =>
                    {
                        if (item.context == context && !item.purged)
                            item.purged = true;
                    });
                }
                else
                {
                    if (receiviers.RemoveAll(item => item.context == context) > 0)
                    {
                        if (receiviers.Count == 0)
                        {
                            ListPool<SignalReceiver<T>>.Release(ref receiviers);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 全部清除
        /// </summary>
        public void Clear()
        {
            if (pendings != null)
            {
                // Queued additions can be released at once even mid-Emit, because the Emit loop
                // never reads them.
                ListPool<SignalReceiver<T>>.Release(ref pendings);
            }
            if (receiviers != null)
            {
                if (emitting > 0)
                {
                    receiviers.ForEach(item =>
                    {
                        if (!item.purged)
                            item.purged = true;
                    });
                }
                else
                {
                    ListPool<SignalReceiver<T>>.Release(ref receiviers);
                }
            }
        }

        /// <summary>
        /// 添加一个待加入的接收者
        /// </summary>
        public Boolean AddPending(T handler, object context, int priority, Boolean oneshot)
        {
            if (pendings == null)
            {
                pendings = ListPool<SignalReceiver<T>>.Create();
                pendings.Add(Make(handler, context, priority, oneshot));
                return true;
            }

            // This duplicate check covers only other queued entries; with a null context, any
            // queued entry for the handler counts as a duplicate.
            if (Locate(pendings, handler, context) >= 0)
                return false;

            pendings.Add(Make(handler, context, priority, oneshot));
            return true;
        }

        /// <summary>
        /// 移除一个待加入的接收者
        /// </summary>
        public Boolean RemovePending(T handler)
        {
            if (pendings != null)
            {
                // Locate with a null context only tests whether any queued entry has this handler;
                // the RemoveAll below then drops all of them, whatever their context.
                var index = Locate(pendings, handler, null);
                if (index >= 0)
                {
                    pendings.RemoveAll(item => item.handler == handler);

                    if (pendings.Count == 0)
                    {
                        ListPool<SignalReceiver<T>>.Release(ref pendings);
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 将待加入者全部添加到正式的信号接收中，在结束发送行为时真正调用
        /// </summary>
        public void ProcessPendings()
        {
            if (pendings == null)
                return;

            // Walking backwards keeps equal-priority entries in their Add order. Example: pendings
            // [A, B] at priority 5 and a live [X] at 5 give B first ([B, X]), then A ([A, B, X]).
            for (var i = pendings.Count - 1; i >= 0; i--)
            {
                var receiver = pendings[i];
                // Called only once emitting is back at 0, so Insert adds directly instead of
                // queueing again, and it rejects entries that duplicate a live receiver.
                Insert(receiver.handler, receiver.context, receiver.priority, receiver.oneshot);
            }
            ListPool<SignalReceiver<T>>.Release(ref pendings);
        }

        /// <summary>
        /// 清除待去除者
        /// </summary>
        public void Purge()
        {
            if (receiviers == null)
                return;

            // Iterating from the end keeps the indices not yet visited valid while RemoveAt shifts
            // later items.
            var count = receiviers.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                if (receiviers[i].purged)
                {
                    receiviers.RemoveAt(i);
                }
            }
            // The list goes back to ListPool only if this call removed something and left it
            // empty.
            if (count != receiviers.Count)
            {
                if (receiviers.Count == 0)
                {
                    ListPool<SignalReceiver<T>>.Release(ref receiviers);
                }
            }
        }
    }
}
