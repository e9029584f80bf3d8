using System;
using DORLABEX.UnityExtensions;
using UnityEngine;

/// <summary>
/// UI 层级：每个层级一个铺满的子节点，按层级顺序排列，后面的兄弟节点绘制在上层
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
        var root = panel.parent;
        if (null == root)
        {
            root = transform;
        }
        else if (root.name.StartsWith(LayerPrefix) && null != root.parent)
        {
            root = root.parent;
        }

        panel.SetParent(GetLayer(root, level), false);
        panel.SetAsLastSibling();
    }

    private Transform GetLayer(Transform root, UILevel level)
    {
        var layer = root.Find(LayerPrefix + level);
        if (null != layer)
        {
            return layer;
        }

        var go = new GameObject(LayerPrefix + level, typeof(RectTransform));
        go.layer = root.gameObject.layer;
        var rt = go.GetComponent<RectTransform>();
        rt.SetParent(root, false);
        rt.SetAnchor(UnityEngineExtensions.AnchorPresets.StretchAll);
        rt.sizeDelta = Vector2.zero;
        rt.anchoredPosition = Vector2.zero;

        // 按层级顺序重排各层级节点
        foreach (UILevel l in Enum.GetValues(typeof(UILevel)))
        {
            root.Find(LayerPrefix + l)?.SetAsLastSibling();
        }

        return rt;
    }
}
