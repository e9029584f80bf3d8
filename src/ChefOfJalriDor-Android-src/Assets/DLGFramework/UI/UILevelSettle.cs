/*
 * Places panels under one full-stretch child node per UILevel, created on demand under the
 * director's view canvas or under this object. Nodes are named with a fixed prefix plus the level
 * name. They are re-sorted in enum order whenever a new one is created, so later levels draw above
 * earlier ones. SetUILevel puts the panel last under its node, on top within that level.
 */
using System;
using DORLABEX.UnityExtensions;
using UnityEngine;

/// <summary>
/// UI 层级：视图画布下每个层级一个铺满的子节点，按层级顺序排列，后面的兄弟节点绘制在上层
/// </summary>
public class UILevelSettle : MonoBehaviour
{
    public enum UILevel
    {
        Common,
        Forward,
        Toast,
        Debug,
    }

    private const string LayerPrefix = "UILevel_";

    /// <summary>
    /// 把界面放到所属层级节点的最上面
    /// </summary>
    public void SetUILevel(Transform panel, UILevel level)
    {
        // Passing false keeps the panel's local layout instead of its world position.
        panel.SetParent(GetLayer(level), false);
        panel.SetAsLastSibling();
    }

    // 层级节点的父节点：UIDirector 的视图画布，没有则为自身
    private Transform LevelRoot()
    {
        // This is non-null only when the component is itself a UIDirector; otherwise, or with no
        // canvas, this transform is used.
        var canvas = (this as DORLABEX.UI.UIDirector)?.viewMasterCanvas;
        return null != canvas ? canvas.transform : transform;
    }

    private Transform GetLayer(UILevel level)
    {
        var root = LevelRoot();
        var layer = root.Find(LayerPrefix + level);
        if (null != layer)
        {
            return layer;
        }

        var go = new GameObject(LayerPrefix + level, typeof(RectTransform));
        // Copies the root's layer so that the node renders with the same cameras.
        go.layer = root.gameObject.layer;
        var rt = go.GetComponent<RectTransform>();
        rt.SetParent(root, false);
        rt.SetAnchor(UnityEngineExtensions.AnchorPresets.StretchAll);
        rt.sizeDelta = Vector2.zero;
        rt.anchoredPosition = Vector2.zero;

        // 按层级顺序重排各层级节点
        foreach (UILevel l in Enum.GetValues(typeof(UILevel)))
        {
            var each = root.Find(LayerPrefix + l);
            if (null != each)
            {
                // Moving each existing node to last in enum order leaves them sorted; for example,
                // a new Toast node with Common and Debug present ends up as Common, Toast, Debug.
                each.SetAsLastSibling();
            }
        }

        return rt;
    }
}
