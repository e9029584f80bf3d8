using UnityEngine;

namespace DORLABEX.UnityExtensions
{
    public static class GameObjectLayerExtensions
    {
        // 改变物体及其所有子物体的层
        public static void ChangeLayer(this GameObject go, string layerName)
        {
            var layer = LayerMask.NameToLayer(layerName);
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = layer;
            }
        }
    }
}
