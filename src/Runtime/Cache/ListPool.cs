/*
 * Recycles List<T> instances through one static queue per element type T. Create dequeues a pooled
 * list when any is queued and otherwise allocates; Release clears the list, queues it and nulls
 * the caller's variable. ClearPool empties the queue, while ResetPool discards it and the next
 * Release creates a fresh one.
 */
using System.Collections.Generic;

namespace DORLABEX.Cache
{
    /// <summary>
    /// 链表缓存池
    /// </summary>
    public static class ListPool<T>
    {
        static Queue<List<T>> _pool;

        /// <summary>
        /// 创建一个可用链表；可能是调用后分配或创建，也可能是从缓存中直接获取
        /// </summary>
        /// <returns></returns>
        public static List<T> Create()
        {
            List<T> res = null;
            if (null != _pool && _pool.Count > 0)
            {
                res = _pool.Dequeue();
            }

            if (null == res)
            {
                res = new List<T>();
            }

            return res;
        }

        /// <summary>
        /// 将可用的链表回收，下次可以Create
        /// </summary>
        /// <param name="target"></param>
        public static void Release(ref List<T> target)
        {
            var list = target;
            // Nulling the caller's reference keeps it from touching a list that Create may hand to
            // someone else.
            target = null;
            if (null != list)
            {
                list.Clear();
                if (null == _pool)
                {
                    _pool = new Queue<List<T>>();
                }
                _pool.Enqueue(list);
            }
        }

        public static void ClearPool()
        {
            if (null != _pool)
            {
                _pool.Clear();
            }
        }

        public static void ResetPool()
        {
            _pool = null;
        }
    }
}
