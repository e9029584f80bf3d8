/*
 * A named visual state for a button, applied when UIButtonProxy.ChangeState enables this
 * component. On Start, and on each later OnEnable, it sets the proxy Button's interactable flag,
 * activates and hides the listed objects, and clones prefabs into the slots of placeholder
 * transforms. It keeps track of those clones and destroys them on disable after Start.
 * UIButtonProxy.UpdateButtonState also writes interactable, so whichever of the two runs last
 * decides the flag.
 */
using System;
using System.Collections.Generic;
using DORLABEX.Logging;
using DORLABEX.Util;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace DORLABEX.UI
{
    /// <summary>
    /// Pairs an object to clone with a placeholder; the placeholder's parent receives the clone,
    /// which copies the placeholder's layout values. Both fields must be set, and both transforms
    /// must be RectTransforms, or the casts in SetupState throw.
    /// </summary>
    [Serializable]
    public class InstantiateTarget
    {
        [Header("Instantiate的prefab或者GameObject")]
        public GameObject origin = null;
        [Header("站位符，新物体创建后完全使用这个transform参数")]
        public Transform placeHolder = null;
    }

    [RequireComponent(typeof(UIButtonProxy))]
    public class UIButtonState : MonoBehaviour
    {
        private const string TAG = nameof(UIButtonState);
        
        [Header("状态id")]
        public string stateId = "";

        [Header("按钮交互状态控制")]
        public bool interactable = true;

        [Header("显示目标")]
        public GameObject[] enableTargets = null;

        [Header("隐藏目标")]
        public GameObject[] disableTargets = null;

        [Header("构造")]
        public InstantiateTarget[] instantiateTargets = null;

        [Header("Destroy目标")]
        public GameObject[] destroyTargets = null;

        [Header("OnDisable时撤销状态变更")]
        public bool revertOnDisable = true;

        bool _started = false;
        /// <summary>
        /// Holds the clones made by every SetupState since the last OnDisable, which destroys them
        /// and clears the list.
        /// </summary>
        List<GameObject> _instantiates;

        void SetupState()
        {
            var proxy = GetComponent<UIButtonProxy>();
            if (proxy.button.interactable != interactable)
            {
                proxy.button.interactable = interactable;
            }

            if (enableTargets != null)
            {
                for (int i = enableTargets.Length - 1; i >= 0; i--)
                {
                    if (!enableTargets[i].activeSelf)
                    {
                        enableTargets[i].SetActive(true);
                    }
                }
            }

            if (disableTargets != null)
            {
                for (int i = disableTargets.Length - 1; i >= 0; i--)
                {
                    if (disableTargets[i].activeSelf)
                    {
                        disableTargets[i].SetActive(false);
                    }
                }
            }

            if(instantiateTargets != null)
            {
                if(null == _instantiates)
                {
                    _instantiates = new List<GameObject>();
                }

                for(int i = instantiateTargets.Length - 1; i >= 0; i-- )
                {
                    var target = instantiateTargets[i];
                    if (target.origin != null && target.placeHolder != null)
                    {
                        // The clone goes under the placeholder's parent, then takes the
                        // placeholder's scale, rotation, anchors, pivot and local position.
                        var newObj = GameObject.Instantiate(target.origin, target.placeHolder.parent);
                        var newRectTrans = (RectTransform)(newObj.transform);
                        var oldRectTrans = (RectTransform)target.placeHolder;

                        newRectTrans.localScale = oldRectTrans.localScale;
                        newRectTrans.localRotation = oldRectTrans.localRotation;
                        
                        newRectTrans.anchorMin = oldRectTrans.anchorMin;
                        newRectTrans.anchorMax = oldRectTrans.anchorMax;
                        newRectTrans.pivot = oldRectTrans.pivot;
                        newRectTrans.localPosition = oldRectTrans.localPosition;

                        _instantiates.Add(newObj);
                    }
                    else
                    {
                        // Logs the index of a target whose origin or placeholder is missing, and
                        // moves on to the rest.
                        DORLABEX.Logging.TLog.Error(TAG, $"instantiateTargets invalid: {i}");
                    }
                }
            }
        }

        void Start()
        {
            _started = true;

            SetupState();
        }

        /// <summary>
        /// The first OnEnable comes before Start, so this guard limits SetupState to one run at
        /// startup.
        /// </summary>
        void OnEnable()
        {
            // ! do not update before `Start()`!
            if (_started)
            {
                SetupState();
            }
        }

        void OnDisable()
        {
            // ! do not update before `Start()`!
            if (_started)
            {
                if(null != _instantiates)
                {
                    foreach(var obj in _instantiates)
                    {
                        if(null != obj)
                        {
                            GameObject.Destroy(obj);
                        }
                    }

                    _instantiates.Clear();
                }
            }
        }
    }
}
