/*
 * List subclass with a Pop that removes and returns the last element.
 */
using System.Collections.Generic;

namespace DORLABEX.Collections
{
    /// <summary>
    /// 可增长的数组
    /// </summary>
    public class FastArray<T> : List<T>
    {
        public FastArray()
        {
        }

        public FastArray(int capacity) : base(capacity)
        {
        }

        public T Pop()
        {
            // On an empty list, last is -1 and the indexer throws ArgumentOutOfRangeException.
            int last = Count - 1;
            T item = this[last];
            RemoveAt(last);
            return item;
        }
    }
}
