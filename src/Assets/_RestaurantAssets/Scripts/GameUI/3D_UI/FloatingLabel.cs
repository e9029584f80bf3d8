/*
 * Pops up a text label at a world point. Init copies text, colour and font size from a
 * FloatingLabelConf, uses its yOffset as the offset and plays one DOTween sequence. The sequence
 * fades in over 0.1 s while scaling from 0 to 1.5 with OutBack, holds for delayTime, then fades
 * out while rising by moveOffset.y. On completion it hands the object to ExtentionFun.Push and
 * resets the label's local position for reuse.
 */
using DG.Tweening;
using JalriDor.UIs;
using TMPro;
using UnityEngine;

public class FloatingLabel : UIFollow3D
{
    public float delayTime = 2f;
    public TextMeshProUGUI m_label;
    // Vector3 Offset
    public Vector3 moveOffset = new Vector3(0, 5f, 0);
    Sequence sq;
    public void Init(FloatingLabelConf conf)
    {
        m_label.text = conf.content;
        m_label.color = conf.color;
        m_label.fontSize = conf.size;
        SetOffset(new Vector3(0, conf.yOffset, 0));
        gameObject.SetActive(true);
        Active();
    }
    void Active()
    {
        sq = DOTween.Sequence();
        sq.Append(m_label.DOFade(1, 0.1f));
        sq.Join(m_label.transform.DOScale(1.5f, 0.3f).From(0).SetEase(Ease.OutBack));
        SetPosition();
        followTransform = null;

        sq.AppendInterval(delayTime);

        sq.Append(m_label.DOFade(0, 0.3f));
        sq.Join(m_label.transform.DOLocalMoveY(m_label.transform.localPosition.y + moveOffset.y, 0.3f)).onComplete = Shutdown;
        
    }
    void Shutdown()
    {
        ExtentionFun.Push(gameObject, 0f);
        m_label.transform.localPosition=Vector3.zero;
    } 
    public struct FloatingLabelConf
    {
        public string content;
        public Color color;
        public float size;
        public float yOffset;
        /// <summary>
        /// size defaults to 40 and yOffset to 0, so only colour and text must be given.
        /// </summary>
        public FloatingLabelConf(Color color, string content,float size = 40, float yOffset = 0)
        {
            this.color = color;
            this.content = content;
            this.size = size;
            this.yOffset = yOffset;
        }
    }
}
