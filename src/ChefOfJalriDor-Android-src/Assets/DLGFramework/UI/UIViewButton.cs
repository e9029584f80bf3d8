/*
 * Turns a click on the required UIButtonProxy into a request that the scene's UIDirector open,
 * close or toggle the view named viewName, with buttonMode choosing which. Start registers
 * OnButtonClick with the proxy. Each request method finds the director through this button's
 * GameObject and passes that GameObject in a DynamicObject under "*gameObject*". When the name is
 * empty or no director is found, it logs an error and makes no call.
 */
using DORLABEX.EventDispacher;
using DORLABEX.Logging;
using DORLABEX.UnityExtensions;
using DORLABEX.Util;
using DORLABEX.View;
using UnityEngine;

namespace DORLABEX.UI
{
    [RequireComponent(typeof(UIButtonProxy))]
    public class UIViewButton : MonoBehaviour
    {
        private const string TAG = "UIViewButton";

        /// <summary>
        /// Aka supplies the inspector labels and colour for these fields, and the enum members
        /// carry labels of their own.
        /// </summary>
        [Aka("View名称", "#00ff00")]
        public string viewName;
        [Aka("控制模式", "#00ff00")]
        public ButtonMode buttonMode;
        
        public enum ButtonMode
        {
            [Aka("打开")]
            Open,
            [Aka("关闭")]
            Close,
            [Aka("打开<->关闭")]
            Toggle,
        }

        public void ToggleView()
        {
            if (!string.IsNullOrEmpty(viewName))
            {
                UIDirector director = SceneScriptBase.GetUIDirector(gameObject);

                if (null != director)
                {
                    // A new args object is made for each click, so no state carries over between
                    // requests.
                    var args = new DynamicObject();
                    args.Set("*gameObject*", gameObject);
                    // The same DynamicObject fills both of ToggleView's argument slots.
                    director.ToggleView(viewName, args, args);
                }
                else
                {
                    TLog.Error(TAG, "UIDirector not found !");
                }
            }
            else
            {
                TLog.Error(TAG, "Invalid viewName !");
            }
        }

        public void OpenView()
        {
            if (!string.IsNullOrEmpty(viewName))
            {
                UIDirector director = SceneScriptBase.GetUIDirector(gameObject);

                if (null != director)
                {
                    var args = new DynamicObject();
                    args.Set("*gameObject*", gameObject);
                    director.OpenView(viewName, args);
                }
                else
                {
                    TLog.Error(TAG, "UIDirector not found !");
                }
            }
            else
            {
                TLog.Error(TAG, "Invalid viewName !");
            }
        }

        public void CloseView()
        {
            if (!string.IsNullOrEmpty(viewName))
            {
                var director = SceneScriptBase.GetUIDirector(gameObject);

                if (null != director)
                {
                    var args = new DynamicObject();
                    args.Set("*gameObject*", gameObject);
                    director.CloseView(viewName, args);
                }
                else
                {
                    TLog.Error(TAG, "UIDirector not found !");
                }
            }
            else
            {
                TLog.Error(TAG, "Invalid viewName !");
            }
        }

        private void OnButtonClick()
        {
            // A buttonMode value outside the three members does nothing.
            switch(buttonMode)
            {
                case ButtonMode.Open:
                    OpenView();
                    break;

                case ButtonMode.Close:
                    CloseView();
                    break;

                case ButtonMode.Toggle:
                    ToggleView();
                    break;
            }
        }

        private void Start()
        {
            // RequireComponent should add the proxy, but if it is still missing the object's full
            // path is logged so it can be found.
            UIButtonProxy btn = GetComponent<UIButtonProxy>();

            if (null != btn)
            {
                btn.onClick.Add(new SignalHandler(OnButtonClick));    
            }
            else
            {
                TLog.Error(TAG, "null UIButtonProxy: " + gameObject.FullPath());
            }
        }
    }
}
