/*
 * Animates pooled seafood objects flying along a jump arc between per-type fishing and dropping
 * points, with a pooled splash effect at the start or landing spot. FishingFlyToTarget launches
 * from a type's fishing start point and plays the splash at once at that type's effect point.
 * DropingFlyToTarget flies to a type's drop point and plays the splash on arrival, before calling
 * back.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace JalriDor.Games
{
    public class SeafoodSpawmer : MonoBehaviour
    {
        [Header("海物")]
        public GameObject seafoodPrefab;
        [Header("水花粒子")]
        public GameObject fxPrefab;
        [Header("起始位置")]
        public List<Transform> fishingStartPoints;
        [Header("起始位置")]
        public List<Transform> fishingStartPoints_FX;
        [Header("结束位置")]
        public List<Transform> dropingEndPoints;

        private SeafoodRestaurant restaurant;

        /// <summary>
        /// The object makes one hop with height 8, and on each update it turns to face its movement
        /// since the previous update. When the tween completes, the object is deactivated and
        /// passed to Push before onFinish runs.
        /// </summary>
        private void FlyToTarget(Vector3 start, Vector3 end, float duration = 0.5f, Action onFinish = null)
        {
            var seafood = MonoPool.Allocate(seafoodPrefab, transform);
            seafood.transform.position = start;
            var lastPos = seafood.transform.position;
            seafood.SetActive(true);
            var tween = seafood.transform.DOJump(end, 8, 1, duration);
            tween.onUpdate = () =>
            {
                seafood.transform.forward = seafood.transform.position - lastPos;
                lastPos = seafood.transform.position;
            };
            tween.SetEase(Ease.InOutSine);
            tween.onComplete = () =>
            {
                seafood.SetActive(false);
                seafood.Push(0f);
                onFinish?.Invoke();
            };
        }

        private void PlayStartFx(Vector3 pos)
        {
            // Allocated with no parent, so the effect stays at the given world position.
            var fx = MonoPool.Allocate(fxPrefab, null);
            fx.transform.position = pos;
            fx.Push(1.5f);
        }

        public void Initialize(SeafoodRestaurant restaurant)
        {
            this.restaurant = restaurant;
        }

        public void FishingFlyToTarget(CookbookType cookbookType, Vector3 end, Action onFinish = null)
        {
            FlyToTarget(fishingStartPoints[(int)cookbookType].position, end, 0.5f, onFinish);
            PlayStartFx(fishingStartPoints_FX[(int)cookbookType].position);
        }

        public void DropingFlyToTarget(CookbookType cookbookType, Vector3 start, Action onFinish = null)
        {
            FlyToTarget(start, dropingEndPoints[(int)cookbookType].position, 0.5f, () =>
            {
                PlayStartFx(dropingEndPoints[(int)cookbookType].position);
                onFinish?.Invoke();
            });
        }
    }
}
