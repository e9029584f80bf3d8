/*
 * Opens, closes and finds UI views by class name. Views come from the ViewScriptBase components on
 * this object's direct children, collected once into _presetViews and used to seed _viewsInScene.
 * Others come from prefabs under the "DLGUI/" resources path, which OpenView instantiates under
 * viewMasterCanvas. Every public lookup first calls LazyInitPresetViews, because _viewsInScene
 * stays null until then. Searches walk the list from its end, so the most recently added match is
 * found first.
 */
using System.Collections.Generic;
using DORLABEX.View;
using DORLABEX.Logging;
using DORLABEX.EventDispacher;
using UnityEngine;

namespace DORLABEX.UI
{
    public class UIDirector : UILevelSettle
    {
        private const string TAG = nameof(UIDirector);

        public Canvas viewMasterCanvas;
        public Canvas popupMasterCanvas;

        /// <summary>
        /// Keyed by each child's GameObject name, while the find methods compare component type
        /// names.
        /// </summary>
        Dictionary<string, ViewScriptBase> _presetViews = null;
        bool _presetViewsInited = false;

        /// <summary>
        /// Holds the presets first, then instances appended by InstantiateView. This code adds
        /// entries but never removes them, so a destroyed view stays in the list, reads as null and
        /// is skipped.
        /// </summary>
        List<ViewScriptBase> _viewsInScene = null;

        /// <summary>
        /// 判断 viewName(基于类名) 是不是预制的 view.
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns></returns>
        public bool IsPresetView(string viewName)
        {
            // The key is the child's GameObject name rather than its type, so a preset object
            // named differently from its class will not match.
            LazyInitPresetViews();
            return _presetViews.ContainsKey(viewName);
        }

        public ViewScriptBase OpenView(string viewName, object argsOpen = null, bool ignoreAnimation = false, UILevelSettle.UILevel level = UILevel.Common)
        {
            // Reuses any live view of that type, even a closed one, and instantiates a new one
            // only when none is found. The result is null when the resource is missing, and then
            // nothing is opened or leveled.
            var vs = FindViewInScene(viewName, true);
            if (null == vs)
            {
                vs = InstantiateView(viewName);
            }

            if (null != vs)
            {
                vs.Open(argsOpen, ignoreAnimation);
                SetUILevel(vs.transform, level);
            }

            return vs;
        }

        /// <summary>
        /// 加载并关闭一个view
        /// </summary>
        /// <param name="viewName"></param>
        /// <param name="argsClose"></param>
        /// <param name="ignoreAnimation"></param>
        /// <returns>若界面关闭成功，将返回指定界面。若界面未充分准备并加载失败，将返回null。</returns>
        public ViewScriptBase CloseView(string viewName, object argsClose = null, bool ignoreAnimation = false)
        {
            // Only finds a view and never instantiates one, so null means no view of that type was
            // found outside the Destroying state.
            var vs = FindViewInScene(viewName, true);
            if (null != vs)
            {
                vs.Close(argsClose, ignoreAnimation);
            }

            return vs;
        }

        public ViewScriptBase ToggleView(string viewName, object argsOpen = null, object argsClose = null, bool ignoreAnimation = true)
        {
            var vs = FindViewInScene(viewName, true);

            return default;
        }

        public ViewScriptBase FindViewInScene(string viewName, bool ignoreDestroying = false)
        {
            LazyInitPresetViews();

            // Example: two ShopView entries, one at index 3 in Destroying and one at index 1 that
            // is open. With ignoreDestroying true the search returns index 1; with false it
            // returns index 3.
            for (var i = _viewsInScene.Count - 1; i >= 0; i--)
            {
                var vs = _viewsInScene[i];
                if (null != vs)
                {
                    if (viewName == vs.GetType().Name)
                    {
                        if (!ignoreDestroying || vs.viewState != ViewScriptBase.State.Destroying)
                        {
                            return vs;
                        }
                    }
                }
            }

            return null;
        }

        public ViewScriptBase FindOpenViewInScene(string viewName, bool ignoreDestroying = false)
        {
            LazyInitPresetViews();

            for (var i = _viewsInScene.Count - 1; i >= 0; i--)
            {
                var vs = _viewsInScene[i];
                if (null != vs)
                {
                    // Also requires activeSelf, the object's own flag, so a view that is active
                    // but under an inactive parent still counts.
                    if (vs.gameObject.activeSelf && viewName == vs.GetType().Name)
                    {
                        if (!ignoreDestroying || vs.viewState != ViewScriptBase.State.Destroying)
                        {
                            return vs;
                        }
                    }
                }
            }

            return null;
        }

        public bool IsHaveOpenView(string ignoreViewName)
        {
            LazyInitPresetViews();

            bool isOpen = false;

            for (var i = _viewsInScene.Count - 1; i >= 0; i--)
            {
                var vs = _viewsInScene[i];
                if (null != vs)
                {
                    // Compares against the object name, which InstantiateView sets to viewName.
                    // Any other view not Closing or Closed counts as open, Destroying included,
                    // and the first such view ends the search.
                    string key = vs.transform.name;

                    //如果遍历到的界面为忽略的界面，则跳过。
                    if (ignoreViewName == key)
                    {
                        continue;
                    }

                    //防止显示其他界面正在关闭
                    if (vs.viewState == ViewScriptBase.State.Closing || vs.viewState == ViewScriptBase.State.Closed)
                    {
                        continue;
                    }

                    isOpen = true;
                    break;
                }
            }

            return isOpen;
        }

        /// <summary>
        /// 是否有界面打开
        /// </summary>
        /// <param name="ignoreViewNames">要忽略的界面</param>
        /// <returns></returns>
        public bool IsHaveOpenView(Dictionary<string, bool> ignoreViewNames)
        {
            LazyInitPresetViews();

            bool isOpen = false;

            for (var i = _viewsInScene.Count - 1; i >= 0; i--)
            {
                var vs = _viewsInScene[i];
                if(null != vs)
                {
                    // This overload compares type names with the dictionary's keys and ignores the
                    // stored bool values.
                    string key = vs.GetType().Name;

                    //如果遍历到的界面为忽略的界面，则跳过。
                    if (ignoreViewNames.ContainsKey(key))
                    {
                        continue;
                    }

                    //防止显示其他界面正在关闭
                    if (vs.viewState == ViewScriptBase.State.Closing || vs.viewState == ViewScriptBase.State.Closed)
                    {
                        continue;
                    }

                    isOpen = true;
                    break;
                }
            }

            return isOpen;
        }

        // @private
        ViewScriptBase InstantiateView(string viewName)
        {
            // Resources are loaded through the cache by path.
            var preset = DORLABEX.Cache.ResourcesCache.GetOrLoad<ViewScriptBase>("DLGUI/" + viewName);
            if (null != preset)
            {
                var instance = Instantiate(preset, viewMasterCanvas.transform);
                // The object is renamed to viewName, dropping the "(Clone)" suffix Unity adds, so
                // that name-based checks such as IsHaveOpenView match.
                instance.gameObject.name = viewName;

                _viewsInScene.Add(instance);

                return instance;
            }

            return null;
        }

        bool GetPresetView(string viewName, out ViewScriptBase result)
        {
            LazyInitPresetViews();

            // When an entry's object has been destroyed, the entry is logged, dropped from the
            // map, and reported as not found.
            if (_presetViews.TryGetValue(viewName, out result))
            {
                if (null == result)
                {
                    TLog.Error(TAG, "Presetview destroyed !! [" + viewName + "]");
                    _presetViews.Remove(viewName);
                    return false;
                }

                return true;
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Runs once and scans only direct children; duplicate child names keep the last view.
        /// _viewsInScene is seeded only while it is still null.
        /// </summary>
        void LazyInitPresetViews()
        {
            if(_presetViewsInited)
            {
                return;
            }

            _presetViews = new Dictionary<string, ViewScriptBase>();

            var trans = gameObject.transform;
            for (int i = 0, childCount = trans.childCount; i < childCount; i++)
            {
                var vs = trans.GetChild(i).GetComponent<ViewScriptBase>();
                if (null != vs)
                {
                    _presetViews[vs.gameObject.name] = vs;
                }
            }

            if (null == _viewsInScene)
            {
                _viewsInScene = new List<ViewScriptBase>(_presetViews.Count);
                // pesudo deep copy
                _viewsInScene.AddRange(_presetViews.Values);
            }

            _presetViewsInited = true;
        }
    }
}
