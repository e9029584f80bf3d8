/*
 * Shows a short-lived icon at a world position. Init picks IconA for a fault or IconB otherwise
 * and shows only that one. Active then resets the icon's alpha and local position, places it once
 * and starts DelayStart. After delayTime seconds the icon fades out while rising by moveOffset.y
 * over 0.3 s, and when that finishes the object is deactivated. Calling Init again mid-animation
 * kills the running tweens and restarts the timer.
 */
using DG.Tweening;
using JalriDor.UIs;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FloatingFault : UIFollow3D
{
    public float delayTime = 2f;
    public Image IconA;
    public Image IconB;
    // Vector3 Offset
    public Vector3 moveOffset = new Vector3(0, 5f, 0);
    private Tween tween;
    private bool isTweening;
    Image icon;
    bool isFault;

    public void Init(bool isFault = true)
    {
        this.isFault = isFault;
        icon = isFault ? IconA : IconB;
        IconA.gameObject.SetActive(isFault);
        IconB.gameObject.SetActive(!isFault);

        gameObject.SetActive(true);
        Active();
    }
    void Active()
    {
        // The fade started in DelayStart is not stored in tween, so icon.DOKill is needed as well
        // to stop it before the icon is reset.
        if (isTweening)
        {
            tween?.Kill();
            icon.DOKill();
        }
        icon.DOFade(1, 0f);
        icon.transform.localPosition=Vector3.zero;
        SetPosition();
        followTransform = null;
        StopAllCoroutines();
        StartCoroutine(DelayStart());
    }


    void Shutdown()
    {
        tween?.Kill();
        gameObject.SetActive(false);
    }

    IEnumerator DelayStart()
    {
        yield return new WaitForSeconds(delayTime);
        isTweening = true;
        icon.DOFade(0, 0.3f);
        tween = icon.transform.DOLocalMoveY(icon.transform.localPosition.y + moveOffset.y, 0.3f).OnComplete(() =>
        {
            isTweening = false;
            Shutdown();
        });
    }
    void TweenStart()
    {
        isTweening = true;
        icon.DOFade(0, 0.3f);
        tween = icon.transform.DOLocalMoveY(icon.transform.localPosition.y + moveOffset.y, 0.3f).OnComplete(() =>
        {
            isTweening = false;
            Shutdown();
        });
    }
}
