/*
 * Keeps assets loaded through Resources.Load in one static dictionary per asset type T, keyed by
 * path: Load returns the cached asset or loads and caches it, while Find only looks up. Because
 * each T has its own nested class and dictionary, an asset must be found and unloaded with the
 * type it was loaded as. Unload, UnloadByPath and UnloadAll drop entries and call
 * Resources.UnloadAsset on everything except GameObjects and Components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORLABEX.Cache
{
    public class CachedResources
    {
        private class InternalCache<T> where T : UnityEngine.Object
        {
            /// <summary>
            /// Created lazily by the first Load for this T; Find and the unload calls do nothing
            /// while it is null.
            /// </summary>
            static Dictionary<string, T> _cache = null;

            public static T Get(string path)
            {
                if (null != _cache)
                {
                    if (_cache.TryGetValue(path, out var res))
                    {
                        return res;
                    }
                }
                return default;
            }

            public static T Load(string path)
            {
                if (null == _cache)
                {
                    _cache = new();
                }

                if (_cache.TryGetValue(path, out var res))
                {
                    return res;
                }

                res = Resources.Load<T>(path);
                // A null result is not cached, so loading a missing path reaches Resources.Load
                // again each time.
                if (res)
                {
                    _cache[path] = res;
                }
                return res;
            }

            /// <summary>
            /// The value scan compares by reference and takes time linear in the cache size.
            /// </summary>
            public static void Unload(UnityEngine.Object assetToUnload)
            {
                if (null == assetToUnload)
                {
                    return;
                }

                if (null == _cache)
                {
                    return;
                }

                var iter = _cache.GetEnumerator();
                while (iter.MoveNext())
                {
                    if (assetToUnload == iter.Current.Value)
                    {
                        _cache.Remove(iter.Current.Key);
                        if (!(assetToUnload is GameObject || assetToUnload is Component))
                        {
                            Resources.UnloadAsset(assetToUnload);
                        }
                        // Removing and then breaking at once keeps the enumerator from moving past
                        // a changed dictionary.
                        break;
                    }
                }
                iter.Dispose();
            }

            public static void UnloadByKey(string key)
            {
                if (null != _cache)
                {
                    if (_cache.TryGetValue(key, out var res))
                    {
                        // Example: UnloadByPath<Texture2D>("bg") frees that texture and drops the
                        // entry; a later Load of "bg" reads it from Resources again.
                        if (!(res is GameObject || res is Component))
                        {
                            Resources.UnloadAsset(res);
                        }
                        _cache.Remove(key);
                    }
                }
            }

            public static void UnloadAll()
            {
                if (null != _cache)
                {
                    foreach (var item in _cache.Values)
                    {
                        // GameObject 与组件不能用 UnloadAsset 卸载，只从缓存中去掉
                        if (!(item is GameObject || item is Component))
                        {
                            Resources.UnloadAsset(item);
                        }
                    }
                    _cache.Clear();
                }
            }
        }

        public static T Load<T>(string path) where T : UnityEngine.Object
        {
            return InternalCache<T>.Load(path);
        }

        public static T Find<T>(string path) where T : UnityEngine.Object
        {
            return InternalCache<T>.Get(path);
        }

        public static void Unload<T>(T assetToUnload) where T : UnityEngine.Object
        {
            InternalCache<T>.Unload(assetToUnload);
        }

        public static void UnloadByPath<T>(string path) where T : UnityEngine.Object
        {
            InternalCache<T>.UnloadByKey(path);
        }

        /// <summary>
        /// Affects only T's dictionary: UnloadAll&lt;Material&gt;() leaves cached Texture2D assets
        /// in place.
        /// </summary>
        public static void UnloadAll<T>() where T : UnityEngine.Object
        {
            InternalCache<T>.UnloadAll();
        }
    }
}
