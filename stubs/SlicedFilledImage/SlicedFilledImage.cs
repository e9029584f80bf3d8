// Stand-in for SlicedFilledImage (third-party Unity UI component): a sliced image filled to fillAmount (kept as state, nothing is drawn).
using UnityEngine;
using UnityEngine.UI;

public class SlicedFilledImage : MaskableGraphic
{
    [SerializeField] float m_FillAmount = 1f;

    public float fillAmount
    {
        get => m_FillAmount;
        set => m_FillAmount = Mathf.Clamp01(value);
    }
}
