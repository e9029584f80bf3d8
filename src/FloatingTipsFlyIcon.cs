/*
 * Plays a reward burst: copies of a template Image are taken from a pool, each springs out to a
 * random point on a ring around the start position, flies to where the target lands on the main UI
 * canvas, and is handed back through Push. Init must run first; it stores the target, start and
 * icon info, finds the canvas and starts the animation. After the last icon's time the whole
 * object is pushed back too.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FloatingTipsFlyIcon : MonoBehaviour
{
    public struct FlyIconInfo
    {
        public int IconCount;//icon的个数
        public Sprite Icon;
        public void Init(int iconCount = 10, Sprite icon = null)
        {
            IconCount = iconCount;
            Icon = icon;
        }
    }

    public Image icon;

    FlyIconInfo _currentInfo;//伴随信息
    Transform _currentTarget;
    private Vector3 startPos;


    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="targetTrans">目标位置（在世界、屏幕上都有固定坐标）</param>
    /// <param name="startPos">起始位置</param>
    /// <param name="info">icon数量</param>
    public void Init(Transform targetTrans,Vector3 startPos, FlyIconInfo info)
    {
        _currentInfo = info;
        _currentTarget = targetTrans;
        this.startPos = startPos;
      
        // Looked up on each Init; the target is later converted through this canvas's worldCamera.
        viewMainCanvas = FindObjectOfType<DORLABEX.UI.UIDirector>().viewMasterCanvas;
        gameObject.SetActive(true);
        icon.gameObject.SetActive(true);

        if (_currentInfo.Icon != null)
        {
            icon.sprite = _currentInfo.Icon;
        }

        AwardFlyToTarget(true);
    }

    Canvas viewMainCanvas; //目标点所在的主canvas

    /// <summary>
    /// 奖励飞到指定位置
    /// <para>掉落的物体依次掉落后飞向目标点</para>
    /// </summary>
    /// <param name="isWorldPos">传入位置是否是世界坐标</param>
    public void AwardFlyToTarget(bool isWorldPos = true)
    {
        if (_currentTarget == null) return;

        var count = _currentInfo.IconCount;//个数
        //阵列延申方向（圆），等分360度

        float setTotalOffset = Mathf.PI * 2 / count;//等分角度
        // The template stays hidden and only pooled copies animate.
        icon.gameObject.SetActive(false);
        float timeBuff = 0f;
        for (var i = 0; i < count; i++)
        {
            // Even slices of the circle: 10 icons give 0.628 rad each, jittered by up to 40% of a
            // slice, at a radius of 1.1 to 1.5 units.
            var angle = setTotalOffset * i + Random.Range(0, 0.4f) * setTotalOffset;//延伸的那个点
            var randomOffsetTemp = Vector3.zero;

            float offset = Random.Range(1.1f, 1.5f);
            randomOffsetTemp.x = Mathf.Cos(angle) * offset;
            randomOffsetTemp.y = Mathf.Sin(angle) * offset;

            var icon = MonoPool.Allocate(this.icon.gameObject, transform);
            RectTransform iconRect = icon.transform as RectTransform;
            icon.gameObject.SetActive(true);
            if (isWorldPos)
            {
                iconRect.position = this.startPos;
            }
            else
            {
                // With isWorldPos false, startPos is read as an anchored position.
                iconRect.anchoredPosition = this.startPos;
            }

            var effect = DOTween.Sequence();
            var endPos = iconRect.position + randomOffsetTemp;//开始落下的坐标
            var dis1 = Vector3.Distance(iconRect.position, endPos);
            // The outward hop covers 1.1 to 1.5 units at speed 3, about 0.37 to 0.5 s, after a
            // prepended 0.2 to 0.3 s delay.
            var time1 = dis1 / 3;
            effect.Append(iconRect.DOMove(endPos, time1).SetEase(Ease.OutBack));
            effect.PrependInterval(Random.Range(0.2f, 0.3f));

            

            //自动移动到目标点

            //转换目标点的坐标到主canvas上的坐标
            var dis2 = Vector3.Distance(_currentTarget.position, endPos);//目标点到icon的距离

            Vector3 screenTargetPos =
                  viewMainCanvas.worldCamera.WorldToScreenPoint(_currentTarget.position);

            var targetPosInCanvas = DLUtils.ScreenToUGUIPoint(viewMainCanvas, screenTargetPos);
            // Time scales with world distance at speed 15, while the tween ends at the
            // canvas-converted point.
            var time2 = dis2 / 15;
            effect.Append(iconRect.DOMove(
                targetPosInCanvas
                           , time2).SetEase(Ease.OutExpo));

            // Overwritten each pass, so the final recycle follows the last icon's times plus 0.2
            // s.
            timeBuff = time1 + time2;
            //icon时间
           
            effect.OnComplete(() => {
                icon.Push();
            });
            effect.Play();
        }

        DOVirtual.DelayedCall(timeBuff + 0.2f, () =>
        {
            ExtentionFun.CLog("回收浮动Icon");
            gameObject.Push();
        });
    }
}
