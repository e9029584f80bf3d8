/*
 * Clones origin with Instantiate, placing the copy at spawnPoint's world position and rotation
 * when one is set, and parenting it under spawnParent or else under origin's own parent. The clone
 * is not returned or stored, and a null origin spawns nothing.
 */
using UnityEngine;

namespace DORLABEX.Codeless.Control
{
    [CLDoc("基础控制/创建对象")]
    [CLRemark("调用Instantiate创建GameObject")]
    public class CLSpawn : CLControl
    {
        [Header("Prefab或者场景中的复制对象")]
        public GameObject origin;
        [Header("Spawn点位，将会复制其坐标，旋转参数")]
        public Transform spawnPoint;
        [Header("选择父节点, 默认选择origin的父节点")]
        public Transform spawnParent;

        public override void Execute()
        {
            if (null != origin)
            {
                if(null == spawnParent)
                {
                    if(null == spawnPoint)
                    {
                        // Without a spawn point the copy keeps origin's local position, rotation
                        // and scale relative to the chosen parent.
                        Instantiate(origin, origin.transform.parent);
                    }
                    else
                    {
                        Instantiate(origin, spawnPoint.position, spawnPoint.rotation, origin.transform.parent);
                    }
                }
                else
                {
                    if (null == spawnPoint)
                    {
                        Instantiate(origin, spawnParent);
                    }
                    else
                    {
                        Instantiate(origin, spawnPoint.position, spawnPoint.rotation, spawnParent);
                    }
                }
            }
        }
    }
}
