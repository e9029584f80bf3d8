/*
 * Extension helpers for laying out RectTransforms and for finding components on a GameObject and
 * acting on them. SetAnchor and SetPivot turn small enums into normalized anchor and pivot
 * coordinates. The Execute overloads find a component on the object itself, on a child found by
 * path, or in its hierarchy, and run the callback only when one is found, so a missing component
 * or child is silently skipped. FullPath walks up the hierarchy and ChangeLayer walks down it.
 */
using System;
using UnityEngine;

namespace DORLABEX.UnityExtensions
{
    public static class UnityEngineExtensions
    {
        /// <summary>
        /// 锚点预设(同 Unity Inspector 的 Anchor Presets)
        /// </summary>
        public enum AnchorPresets
        {
            // 水平拉伸，垂直居中
            HorStretchMiddle,
            // 四向拉伸
            StretchAll,
        }

        /// <summary>
        /// 轴心预设，按行(上/中/下)列(左/中/右)排列
        /// </summary>
        public enum PivotPresets
        {
            /// <summary>
            /// SetPivot derives coordinates from each member's position, so these nine must stay in
            /// this row-by-row order; inserting or reordering members changes every pivot after
            /// them.
            /// </summary>
            TopLeft,
            TopCenter,
            TopRight,
            MiddleLeft,
            MiddleCenter,
            MiddleRight,
            BottomLeft,
            BottomCenter,
            BottomRight,
        }

        public static void SetAnchor(this RectTransform rt, AnchorPresets anchor)
        {
            // A value matching neither case falls through and leaves the anchors unchanged.
            switch (anchor)
            {
                case AnchorPresets.HorStretchMiddle:
                    rt.anchorMin = new Vector2(0f, 0.5f);
                    rt.anchorMax = new Vector2(1f, 0.5f);
                    break;
                case AnchorPresets.StretchAll:
                    rt.anchorMin = Vector2.zero;
                    rt.anchorMax = Vector2.one;
                    break;
            }
        }

        public static void SetPivot(this RectTransform rt, PivotPresets pivot)
        {
            int index = (int)pivot;
            // Both divisions are on ints before scaling: index % 3 picks the column (x 0, 0.5, 1)
            // and index / 3 the row (y 1, 0.5, 0), e.g. MiddleRight is 5, giving x = 2 * 0.5 = 1
            // and y = 1 - 1 * 0.5 = 0.5.
            rt.pivot = new Vector2(index % 3 * 0.5f, 1f - index / 3 * 0.5f);
        }

        /// <summary>
        /// 对自身的 T 组件执行操作
        /// </summary>
        public static void Execute<T>(this GameObject go, Action<T> action) where T : class
        {
            var component = go.GetComponent<T>();
            if (null != component)
            {
                action(component);
            }
        }

        /// <summary>
        /// 对子节点(路径)上的 T 组件执行操作
        /// </summary>
        public static void Execute<T>(this GameObject go, string childPath, Action<T> action) where T : class
        {
            // Transform.Find takes a slash-separated path relative to this object and, unlike
            // GameObject.Find, also finds inactive children; if nothing matches, the action never
            // runs.
            var child = go.transform.Find(childPath);
            if (null != child)
            {
                // Hands off to the single-object overload, so a child without T is also skipped.
                child.gameObject.Execute(action);
            }
        }

        /// <summary>
        /// 对自身或子孙中第一个 T 组件执行操作
        /// </summary>
        public static void Execute<T>(this GameObject go, bool includeInactive, Action<T> action) where T : class
        {
            // GetComponentInChildren looks at this object first, then its descendants; with
            // includeInactive false, inactive objects are passed over.
            var component = go.GetComponentInChildren<T>(includeInactive);
            if (null != component)
            {
                action(component);
            }
        }

        /// <summary>
        /// 对自身及子孙中所有 T 组件执行操作
        /// </summary>
        public static void ExecuteMany<T>(this GameObject go, bool includeInactive, Action<T> action) where T : class
        {
            foreach (var component in go.GetComponentsInChildren<T>(includeInactive))
            {
                action(component);
            }
        }

        public static T GetChildComponent<T>(this Transform transform, string childPath) where T : class
        {
            var child = transform.Find(childPath);
            // Gives null both when the path matches no child and when the child has no T.
            return null != child ? child.GetComponent<T>() : null;
        }

        /// <summary>
        /// 层级路径，如 Root/Parent/Child
        /// </summary>
        public static string FullPath(this GameObject go)
        {
            var path = go.name;
            // Prepends one ancestor name per step up to the root, so an object with no parent
            // yields just its own name.
            for (var parent = go.transform.parent; null != parent; parent = parent.parent)
            {
                path = parent.name + "/" + path;
            }

            return path;
        }

        // 改变物体及其所有子物体的层
        public static void ChangeLayer(this GameObject go, string layerName)
        {
            var layer = LayerMask.NameToLayer(layerName);
            // The name is resolved once for the whole subtree;
            // GetComponentsInChildren<Transform>(true) includes the object itself and its inactive
            // descendants, so every object below it is moved.
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = layer;
            }
        }
    }
}
