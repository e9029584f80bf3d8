/*
 * Plays the gold reward effect: a burst of pooled icons spreads around a start point, then flies
 * to the main menu's gold counter. goldAnimPool is created on the first gold award, sized by that
 * call's flyCount. Icons are parented under the UIFlyIcon child of the FloatingTipsSchedule object
 * and go back to the pool when their sequence ends. None is ignored, and any other non-Gold type
 * logs an error.
 */
using ChefOfJalriDor.UI;
using DG.Tweening;
using DORLABEX.Cache;
using JalriDor.Managers;
using UnityEngine;

public class AwardFlyMgr
{
    ObjectPool<GameObject> goldAnimPool;
    GameObject smokeObj;
    Canvas viewMainCanvas;
    public AwardFlyMgr()
    {
        // The canvas camera is used later to turn the gold counter's world position into a screen
        // point.
        viewMainCanvas= Object.FindObjectOfType<DORLABEX.UI.UIDirector>().viewMasterCanvas;
    }
    GameObject CreateAnimObject(AwardType type, Transform parent)
    {
        GameObject obj=null;
        if (AwardType.Gold == type)
        {
            obj = goldAnimPool.GetOrCreate(() => { return Object.Instantiate(DataManager.Instance.m_PanelConfig.m_ExpIconPrefab, parent); }, go =>
             {
                 Transform trans = go.transform;
                 trans.localScale = Vector3.one;
                 trans.localEulerAngles = Vector3.zero;
                 go.SetActive(true);
             });
        }
        return obj;
    }
    void ReclaimObject(GameObject obj, AwardType type)
    {
        if (AwardType.Gold == type)
        {
            goldAnimPool.Reclaim(obj, go => { Object.Destroy(go); }, go=> { go.SetActive(false); },-1);
        }
    }

    public void AwardFlyFunc(AwardType type, Transform selfTrs, int flyCount = 10,bool isBigFx=true)
    {
        AwardFlyFunc(type, selfTrs.position, flyCount, isBigFx,true);
    }
    public void AwardFlyFunc(AwardType type, Vector3 startPos, int flyCount, bool isBigFX, bool isWorldPos)
    {
        if (type == AwardType.None)
        {
            return;
        }

        Transform targetTrans = null;
        if (type == AwardType.Gold)
        {
            targetTrans = UIMainMenuPanel.GoldRootTrans;
        }
        else
        {
            Debug.LogError("AwardFlyFunc: unkown icon!!");
            return;
        }
        if (AwardType.Gold == type && goldAnimPool == null)
        {
            goldAnimPool = new ObjectPool<GameObject>(flyCount);

        }
        int iconCount = flyCount;
        // Icons are spread evenly around a circle: with flyCount 10, RadOffset is 2π/10 ≈ 0.628
        // rad. Icon i sits at i·0.628 rad plus up to 40% of one step of random jitter, at a random
        // radius between 1.6 and 3.2 units.
        float RadOffset = Mathf.PI * 2f / iconCount;
        Transform parentTrans = Object.FindObjectOfType<JalriDor.UIs.FloatingTipsSchedule>().transform.Find("UIFlyIcon");
        for (int i = 0; i < iconCount; i++)
        {

            ///=========计算爆炸的位置
            float RadiansPos = RadOffset * i + Random.Range(0f, 0.4f) * RadOffset;
            Vector3 explosionPos = Vector3.zero;
            var distance = Random.Range(1.6f, 3.2f);
            explosionPos.x = Mathf.Cos(RadiansPos) * distance;
            explosionPos.y = Mathf.Sin(RadiansPos) * distance;

            //吸收动画的执行==============================================
            var obj = CreateAnimObject(type, parentTrans);
            RectTransform animObjRect = obj.transform as RectTransform;
            if (isWorldPos)
                animObjRect.position = startPos;
            else
                animObjRect.anchoredPosition = startPos;
            Sequence sq = DOTween.Sequence();
            var endPos = animObjRect.position + explosionPos;
            // The burst lasts a third of its distance in seconds, so a 3-unit radius takes 1 s. It
            // starts after a random 0.2–0.3 s delay.
            var duration = Vector3.Distance(animObjRect.position, endPos);
            sq.Append(animObjRect.DOMove(endPos, duration / 3f).SetEase(Ease.OutBack));
            sq.PrependInterval(Random.Range(0.2f, 0.3f));

            duration = Vector3.Distance(targetTrans.position, endPos);
            // The target goes from world to screen coordinates and then, through DLUtils, to a
            // canvas point. The flight lasts its distance divided by 20, so 10 units take 0.5 s.
            var screenPos = viewMainCanvas.worldCamera.WorldToScreenPoint(targetTrans.position);
            var uguiPos = DLUtils.ScreenToUGUIPoint(viewMainCanvas, screenPos);
            sq.Append(animObjRect.DOMove(uguiPos, duration / 20).SetEase(Ease.OutExpo));
            
            sq.OnComplete(() => { ReclaimObject(obj, type); });
            sq.Play();
        }
    }
}
