/*
 * Reacts to taps on the sea surface. OnRaycast moves a shared pooled hit marker to the hit point
 * and plays the effect. The effect can also be triggered through GlobalEvent.OnTouchSeaEffect,
 * which is subscribed in Start and removed in OnDestroy. Each effect emits a CD-timer change of
 * minus the table's lostTime, plays the water click sound and spawns a pooled splash facing the
 * last hit normal.
 */
using DORLABEX.UI;
using JalriDor.Controllers;
using JalriDor.Games;
using System.Collections.Generic;
using UnityEngine;

public class SeaTouch : TouchRayReceiver
{
    public Vector3 m_offset;
    public GameObject m_waterFx;
    float subTime = -1;
    FloatingLabel.FloatingLabelConf conf;

    private GameObject hitPoint;

    private GameObject currentTarget;
    private RaycastHit _raycast;

    void Start()
    {
        // The first row of the general settings table supplies the time lost per touch.
        subTime = DORLABEX.Util.MBSingleton<JalriDor.Managers.DataManager>.Instance.m_TableMgr.m_GeneralSetTable.infos[0].lostTime;
        conf = new FloatingLabel.FloatingLabelConf(Color.red, "<sprite name=\"1f60d\">-" + subTime.ToString(), 30, 0);
        hitPoint = MonoPool.tempHit;

        GlobalEvent.OnTouchSeaEffect.Add(ShowTouchEffect, 1000);
    }

    private void OnDestroy()
    {
        GlobalEvent.OnTouchSeaEffect.Remove(ShowTouchEffect);
    }

    public override void OnRaycast(RaycastHit hit)
    {
        "11111111".CLog();
        _raycast = hit;
        hitPoint.transform.position = hit.point;
        currentTarget = hitPoint;
        ShowTouchEffect();
    }

    private void ShowTouchEffect()
    {
        // Relies on OnRaycast having already set currentTarget and _raycast.
        GlobalEvent.SetCDTimerCurrentTime.Emit(currentTarget.transform, -subTime);

        DORLABEX.Util.MBSingleton<AudioController>.Instance.PlayEffectSound(UIKitSettings.defaultSetting.clickWaterSurface);

        GameObject waterFx = MonoPool.Allocate(m_waterFx, currentTarget.transform.position + m_offset, Quaternion.identity);
        waterFx.transform.forward = _raycast.normal;
        waterFx.Push(1);
    }
}
