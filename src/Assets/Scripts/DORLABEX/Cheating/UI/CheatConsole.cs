/*
 * Opens, toggles and closes a single debug console through static entry points on the MBSingleton
 * instance. Opening lazily creates one CCUIBuilder that is kept for later opens. It points the
 * builder at the caller's RectTransform or at the content area of a freshly loaded console canvas,
 * then hands it to viewFunc to build the controls. Closing destroys only that loaded canvas.
 */
using System;
using System.Collections.Generic;
using DORLABEX.Util;
using UnityEngine;

namespace DORLABEX.Cheating
{
    public class CheatConsole : MBSingleton<CheatConsole>
    {
        public CCUIBuilder uiBuilder { get; set; }

        public static void OpenConsole(Action<CCUIBuilder> viewFunc, RectTransform renderTarget = null)
        {
            var console = MBSingleton<CheatConsole>.Instance;
            if (null != console)
                console.Open(viewFunc, renderTarget);
        }
        
        public static void ToggleConsole(Action<CCUIBuilder> viewFunc, RectTransform renderTarget = null)
        {
            var console = MBSingleton<CheatConsole>.Instance;
            if (null != console)
            {
                if (console._opened)
                {
                    console.Close();
                }
                else
                {
                    console.Open(viewFunc, renderTarget);
                }
            }
        }
        
        
        public static void CloseConsole()
        {
            var console = MBSingleton<CheatConsole>.Instance;
            if (null != console)
                console.Close();
        }

        void Open(Action<CCUIBuilder> viewFunc, RectTransform target)
        {
            // Repeated opens return early, so viewFunc runs once per open/close cycle.
            if (_opened)
                return;
            _opened = true;
            
            if (null == uiBuilder)
            {
                uiBuilder = CCUIBuilder.CreateDefault();
                uiBuilder.transform.SetParent(transform, false);
            }

            uiBuilder.rootParent = target;
            if (null == target)
            {
                // The prefab comes from a Resources folder; if it or the Panel/Scroll
                // View/Viewport/Content path is absent, Instantiate or GetComponent fails before
                // viewFunc runs.
                var prefab = Resources.Load<GameObject>("CheatConsoleCanvas");
                var newInstance = Instantiate(prefab);
                uiBuilder.rootParent = newInstance
                    .transform.Find("Panel/Scroll View/Viewport/Content").GetComponent<RectTransform>();
                newInstance.transform.SetParent(transform, false);
                _view = newInstance;
            }
            
          
            viewFunc(uiBuilder);
        }

        void Close()
        {
            _opened = false;
            // With a caller-supplied target, _view stays null, so whatever viewFunc built there is
            // left in place on close.
            if (null != _view)
            {
                Destroy(_view);
                _view = null;
            }
        }

        private GameObject _view;
        private bool _opened = false;
        
        static Dictionary<Type, object> converters;
    }
}
