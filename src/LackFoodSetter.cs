/*
 * Animates a single slot that shows a seafood still needed. Refresh does nothing when the target
 * is unchanged. Otherwise it chains tweens through callbacks: if a target was already shown, the
 * check mark pops in, the name group shrinks away, and then the new target is shown or the slot is
 * cleared. onFinish runs when the last tween of that chain completes, or at once when nothing was
 * shown and there is nothing to show.
 */
using DG.Tweening;
using JalriDor.Games;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LackFoodSetter : MonoBehaviour
{
    public TextMeshProUGUI m_foodName;
    public Image m_foodsIcon;
    public GameObject m_completeIcon;

    /// <summary>
    /// Seafood currently displayed; null means the slot is empty.
    /// </summary>
    private SeafoodInfo target = null;


    public void Refresh(SeafoodInfo target, System.Action onFinish)
    {
        if (this.target != target)
        {
            if (this.target != null)
            {
                CheckRight(() => Hide(() =>
                {
                    if (target != null)
                    {
                        this.target = target;
                        Show(onFinish);
                    }
                    else
                    {
                        this.target = null;
                        onFinish?.Invoke();
                    }
                }));
            }
            else
            {
                if (target != null)
                {
                    this.target = target;
                    Show(onFinish);
                }
                else
                {
                    // Clears the slot directly, without animation.
                    m_foodName.text = "";
                    m_completeIcon.SetActive(false);
                    onFinish?.Invoke();
                }
            }
        }
    }

    public void CheckRight(System.Action callBack = null)
    {
        m_completeIcon.SetActive(true);
        DoAnimation(m_completeIcon.transform, 0.4f, Ease.OutBack, true, callBack);
    }

    public void Hide(System.Action callBack = null)
    {
        DoAnimation(m_foodName.transform.parent, 0.3f, Ease.InBack, false, callBack);

    }

    void Show(System.Action callBack = null)
    {
        m_foodName.text = target.conf.nickname;
        m_foodsIcon.sprite = target.conf.modelIcon;
        m_completeIcon.SetActive(false);
        DoAnimation(m_foodName.transform.parent, 0.4f, Ease.OutBack, true, callBack);
    }

    /// <summary>
    /// With isFrom true the transform grows from scale 0 to 1; with false it shrinks to 0.
    /// Assigning onComplete replaces any completion handler the new tween already had.
    /// </summary>
    private void DoAnimation(Transform target, float duration = 0.4f, Ease tweenEase = Ease.OutBack, bool isFrom = false, System.Action callback = null)
    {
        if (isFrom)
        {
            target.DOScale(1, duration).From(0).SetEase(tweenEase).onComplete = () =>
            {
                callback?.Invoke();
            };
        }
        else
        {
            target.DOScale(0, duration).SetEase(tweenEase).onComplete = () =>
            {
                callback?.Invoke();
            };
        }
    }
}
