/*
 * Stores arguments for views in stacks keyed by view name, with a separate set of stacks for each
 * argument type T. Each ArgStack<T> is a lazily created per-type singleton that registers itself
 * in a shared list. That list lets Clear and Reset reach every type created so far without knowing
 * T.
 */
using System.Collections.Generic;

// ReSharper disable StaticMemberInGenericType

namespace DORLABEX.View
{
    public static class ViewArgStack
    {
        /// <summary>
        /// The same view name under different types uses independent stacks, so
        /// Push&lt;int&gt;("A", 1) is not seen by Pop&lt;string&gt;("A", ...).
        /// </summary>
        public static void Push<T>(string viewName, T newArg)
        {
            if (ArgStack<T>.Instance.StackMap.TryGetValue(viewName, out var stack))
            {
                stack.Push(newArg);
            }
            else
            {
                stack = new Stack<T>();
                stack.Push(newArg);
                ArgStack<T>.Instance.StackMap[viewName] = stack;
            }
        }

        /// <summary>
        /// Leaves the stack unchanged; when no stack exists or it is empty, returns false and hands
        /// back fallback.
        /// </summary>
        public static bool Peek<T>(string viewName, T fallback, out T result)
        {
            if (ArgStack<T>.Instance.StackMap.TryGetValue(viewName, out var stack) && stack.Count > 0)
            {
                result = stack.Peek();
                return true;
            }
            result = fallback;
            return false;
        }

        public static bool Pop<T>(string viewName, out T result)
        {
            if (ArgStack<T>.Instance.StackMap.TryGetValue(viewName, out var stack) && stack.Count > 0)
            {
                result = stack.Pop();
                return true;
            }
            result = default;
            return false;
        }

        /// <summary>
        /// Pops in last-in-first-out order and appends to result: after Push("A", 1) and Push("A",
        /// 2), PopAll returns [2, 1]. The emptied stack stays in the map, and a caller-supplied
        /// list is appended to, not cleared.
        /// </summary>
        public static List<T> PopAll<T>(string viewName, List<T> result = null)
        {
            if (null == result)
            {
                result = new List<T>();
            }

            if (ArgStack<T>.Instance.StackMap.TryGetValue(viewName, out var stack))
            {
                while (stack.Count > 0)
                {
                    result.Add(stack.Pop());
                }
            }

            return result;
        }

        /// <summary>
        /// Only reaches argument types whose ArgStack already exists, and removes the whole entry
        /// for that name from each of them.
        /// </summary>
        public static void Clear(string viewName)
        {
            var stacks = StackApi.instances;
            for (var i = stacks.Count - 1; i >= 0; --i)
            {
                stacks[i].Remove(viewName);
            }
        }

        public static void Reset()
        {
            var stacks = StackApi.instances;
            for (var i = stacks.Count - 1; i >= 0; --i)
            {
                stacks[i].Clear();
            }
        }

        public static void Dump()
        {
        }

        private class StackApi
        {
            public static readonly List<StackApi> instances;

            static StackApi()
            {
                instances = new List<StackApi>();
            }

            public virtual void Remove(string name)
            {
            }

            public virtual void Clear()
            {
            }
        }

        private class ArgStack<T> : StackApi
        {
            private class Builder
            {
                // ReSharper disable once InconsistentNaming
                internal static readonly ArgStack<T> _instance;

                /// <summary>
                /// Runs on first access to _instance, so an ArgStack&lt;T&gt; exists, and is
                /// registered for Clear and Reset, only once Instance has been read for that T.
                /// </summary>
                static Builder()
                {
                    _instance = new ArgStack<T>();
                }
            }

            public static ArgStack<T> Instance => Builder._instance;
            public readonly Dictionary<string, Stack<T>> StackMap;

            private ArgStack()
            {
                StackMap = new Dictionary<string, Stack<T>>();
                instances.Add(this);
            }

            public override void Remove(string name)
            {
                StackMap.Remove(name);
            }

            public override void Clear()
            {
                StackMap.Clear();
            }
        }
    }
}
