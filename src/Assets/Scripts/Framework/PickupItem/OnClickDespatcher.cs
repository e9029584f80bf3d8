/*
 * Forwards each touch-ray press to the Seafood on this object or its nearest ancestor, looked up
 * once in Start.
 */
using JalriDor.Games;
using UnityEngine;

/// <summary>
/// 射线回调的管理器
/// </summary>
public class OnClickDespatcher : TouchRayReceiver
{
    Seafood currentSeafood;
    void Start()
    {
        currentSeafood = transform.RootParent<Seafood>();
    }

    public override void OnDown(RaycastHit hit)
    {
        base.OnDown(hit);
        currentSeafood.OnClickSeaFood(hit);
    }
}
