// Stand-in for DOTween (DG.Tweening): DOTween Pro's DOTweenAnimation component, a type only (the game only fetches it).
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
    }
}
