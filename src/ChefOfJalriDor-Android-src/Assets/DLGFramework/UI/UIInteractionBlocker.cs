/*
 * Keeps one invisible full-screen overlay canvas that swallows UI input while any caller holds it.
 * Activate and Deactivate share a static nesting count: the first Activate creates or re-enables
 * the blocker object, and the last matching Deactivate hides it. ForceDeactivate clears the count
 * at once. The layer, sorting layer and sorting order are static settings that BuildBlocker
 * applies when the canvas is built and that the setters push to the live canvas when they change.
 */
using DORLABEX.Logging;
using UnityEngine;
using UnityEngine.UI;


namespace DORLABEX.UI
{
    public sealed class UIInteractionBlocker : MonoBehaviour
    {
        private static UIInteractionBlocker _instance;
        /// <summary>
        /// Number of outstanding Activate calls, which Deactivate never lets go below zero.
        /// </summary>
        private static int activeLevel;

        private static string _layerName = "UI";
        public static string layerName
        {
            set
            {
                if (value != _layerName && !string.IsNullOrEmpty(value))
                {
                    _layerName = value;

                    Canvas canvas;

                    // Before the first Activate there is no instance, so the stored name is
                    // applied later by BuildBlocker.
                    if (null != _instance && _instance.TryGetComponent(out canvas))
                    {
                        int layer = LayerMask.NameToLayer(_layerName);
                        canvas.gameObject.layer = layer;
                    }
                }
            }

            get
            {
                return _layerName;
            }
        }

        private static string _sortingLayerName;
        public static string sortingLayerName
        {
            set
            {
                if (value != _sortingLayerName && !string.IsNullOrEmpty(value))
                {
                    _sortingLayerName = value;

                    Canvas canvas;

                    if (null != _instance && _instance.TryGetComponent(out canvas))
                    {
                        canvas.sortingLayerName = _sortingLayerName;
                    }
                }
            }

            get
            {
                return _sortingLayerName;
            }
        }

        /// <summary>
        /// A high default order makes the blocker draw above, and take clicks before, canvases with
        /// lower orders.
        /// </summary>
        private static short _sortingOrder = 32000;
        public static short sortingOrder
        {
            set
            {
                if (value != _sortingOrder)
                {
                    _sortingOrder = value;

                    Canvas canvas;

                    if (null != _instance && _instance.TryGetComponent(out canvas))
                    {
                        canvas.sortingOrder = _sortingOrder;
                    }
                }
            }

            get
            {
                return _sortingOrder;
            }
        }


        public static void Activate()
        {
            int previousLevel = activeLevel;
            ++activeLevel;

            // Only the step from 0 to 1 does any work, so two nested Activate calls need two
            // Deactivate calls before the blocker hides.
            if (0 == previousLevel)
            {
                if (null == _instance)
                {
                    var gameObject = new GameObject("<<UIInteractionBlocker>>", typeof(UIInteractionBlocker));
                    _instance = gameObject.GetComponent<UIInteractionBlocker>();
                }
                else if (!_instance.gameObject.activeSelf)
                {
                    _instance.gameObject.SetActive(true);
                }
            }
        }

        public static void Deactivate()
        {
            int previousLevel = activeLevel;
            --activeLevel;
            // The clamp keeps an extra Deactivate from leaving a negative count, which would make
            // the next Activate skip showing the blocker.
            if (activeLevel < 0)
                activeLevel = 0;

            if (0 != previousLevel && 0 == activeLevel && null != _instance)
            {
                _instance.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the blocker however many Activate calls are still pending.
        /// </summary>
        public static void ForceDeactivate()
        {
            if (0 != activeLevel)
            {
                activeLevel = 0;

                if (null != _instance)
                {
                    _instance.gameObject.SetActive(false);
                }
            }
        }

        private void Awake()  
        {
            // Awake runs while the new GameObject in Activate is being created, so the canvas is
            // built before Activate returns.
            _instance = this;

            // The blocker survives scene loads, so a single object serves every scene.
            DontDestroyOnLoad(gameObject);

            BuildBlocker();
        }


        private void BuildBlocker()
        {
            var canvas = gameObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.sortingOrder = _sortingOrder;

            if (!string.IsNullOrEmpty(_sortingLayerName))
            {
                canvas.sortingLayerName = _sortingLayerName;
            }
            
         
            gameObject.AddComponent<GraphicRaycaster>();

            gameObject.AddComponent<CanvasRenderer>();
            
            // The fully transparent Image gives the raycaster a target that covers the canvas
            // without drawing anything visible.
            gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);

            gameObject.AddComponent<Button>();

            int layer = LayerMask.NameToLayer(_layerName);
            gameObject.layer = layer;
        }
    }
}
