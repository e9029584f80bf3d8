/*
 * Plays the catch animation. A hands instance flies from a point below and to the right of the
 * camera to a seafood, closes, swings to an anchor in front of the camera and hides, and then the
 * anchor spins. Initialize must run first, since it finds or creates the camera-child seafoodRoot
 * and spawns the hands that both show methods move. Each show method builds one DOTween sequence
 * whose callbacks fire at inDuration and at inDuration plus outDuration, then appends the spin.
 * The caller's callback runs at the very end. MakeSeafoodToShow also carries the seafood along and
 * leaves it parented under the anchor.
 */
namespace JalriDor.Games
{
    using DG.Tweening;
    using UnityEngine;
    using JalriDor.Managers;
    using JalriDor.ScriptTables;

    public class HandsSpawner : MonoBehaviour
    {
        #region Public Variables
        [Header("夹子手预制体")] public GameObject handsPrefab;
        public float inDuration = 0.5f;
        public float outDuration = 0.5f;
        /// <summary>
        /// Length of the final anchor spin; it is not included in totalDuration.
        /// </summary>
        public float rotateDuration = 5f;
        #endregion

        #region Private Variables
        private GameObject hands = null;
        private int closeHandsHash = Animator.StringToHash("close");
        private Animator animator;
        private Camera cameraMain;
        private Quaternion handsEndRotation;
        /// <summary>
        /// Both fields are overwritten by every show call and only hold the target for the sequence
        /// being built.
        /// </summary>
        private Quaternion seafoodEndRotation;
        private Transform seafoodRoot;
        #endregion

        #region Properities
        /// <summary>
        /// Time until the hands hide, that is, the in and out moves; the spin that follows is not
        /// counted.
        /// </summary>
        public float totalDuration { get { return inDuration + outDuration; } }
        #endregion

        #region Public Functions
        public void Initialize()
        {
            cameraMain = Camera.main;
            // An existing child named seafoodRoot is reused, so repeated Initialize calls do not
            // stack anchors.
            seafoodRoot = cameraMain.transform.Find("seafoodRoot");
            seafoodRoot = seafoodRoot == null ? new GameObject("seafoodRoot").transform : seafoodRoot;
            seafoodRoot.SetParent(cameraMain.transform);
            seafoodRoot.Reset();
            // The display anchor sits 7 units straight ahead of the camera.
            seafoodRoot.position = cameraMain.transform.position + cameraMain.transform.forward * 7f;
            hands = Instantiate(handsPrefab, this.transform);
            animator = hands.GetComponentInChildren<Animator>();
            // The start point is the camera position plus 10 times the sum of forward, right and
            // down. These are unit axes at right angles, so the point lies about 17.3 units away,
            // ahead, to the right and below.
            hands.transform.position = cameraMain.transform.position + (cameraMain.transform.forward + cameraMain.transform.right - cameraMain.transform.up) * 10f;
            hands.SetActive(false);
        }

        public void ShowHand(Seafood seafood, System.Action onComplate = null)
        {
            hands.SetActive(true);
            hands.transform.position = cameraMain.transform.position + (cameraMain.transform.forward + cameraMain.transform.right - cameraMain.transform.up) * 10f;
            // Forward points along the line from the seafood to the hands' start point.
            hands.transform.rotation = Quaternion.LookRotation(hands.transform.position - seafood.transform.position);
            // Final hand pose: the camera rotation turned 90 degrees about the camera's up axis,
            // then tilted -30 degrees about its forward axis.
            handsEndRotation = Quaternion.AngleAxis(90f, cameraMain.transform.up) * cameraMain.transform.rotation;
            handsEndRotation = Quaternion.AngleAxis(-30, cameraMain.transform.forward) * handsEndRotation;
            Sequence tempSeq = DOTween.Sequence();
            tempSeq.Append(hands.transform.DOMove(seafood.transform.position, inDuration));
            // InsertCallback takes an absolute time, so the close trigger fires exactly when the
            // inbound move ends.
            tempSeq.InsertCallback(inDuration,
                () =>
                {
                    animator.SetTrigger(closeHandsHash);
                }
            );
            tempSeq.Append(hands.transform.DOMove(seafoodRoot.position, outDuration));
            tempSeq.Join(hands.transform.DORotateQuaternion(handsEndRotation, outDuration));
            tempSeq.InsertCallback(inDuration + outDuration,
                () =>
                {
                    hands.SetActive(false);
                }
            );
            // This variant moves only the hands; the seafood is left in place and only the anchor
            // spins.
            tempSeq.Append(seafoodRoot.transform.DOLocalRotate(new Vector3(0f, 360f, 0f), rotateDuration, RotateMode.FastBeyond360));
            tempSeq.onComplete = () => { onComplate?.Invoke(); };
        }

        /// <summary>
        /// Follows the same timeline as ShowHand, but the seafood is snapped into the hands at the
        /// grab moment and tweened with them to the anchor. It is then parented to the anchor so
        /// that the spin turns it.
        /// </summary>
        public void MakeSeafoodToShow(Seafood seafood, System.Action onComplate = null)
        {
            hands.SetActive(true);
            hands.transform.position = cameraMain.transform.position + (cameraMain.transform.forward + cameraMain.transform.right - cameraMain.transform.up) * 10f;
            hands.transform.rotation = Quaternion.LookRotation(hands.transform.position - seafood.transform.position);
            handsEndRotation = Quaternion.AngleAxis(90f, cameraMain.transform.up) * cameraMain.transform.rotation;
            handsEndRotation = Quaternion.AngleAxis(-30, cameraMain.transform.forward) * handsEndRotation;
            // Each seafood type gets its own target pose, built from the camera rotation with a
            // final -30 degree tilt about the camera's forward axis. Carapace and shellFish tip
            // -90 degrees about the camera's right axis, and Plant gets only the tilt. Every other
            // type tips about the right axis and also turns 90 degrees about the camera's up axis.
            if (seafood.conf.seafoodType == SeafoodType.Carapace|| seafood.conf.seafoodType == SeafoodType.shellFish)
            {
                seafoodEndRotation = Quaternion.AngleAxis(-90f, cameraMain.transform.right) * cameraMain.transform.rotation;
                seafoodEndRotation = Quaternion.AngleAxis(-30, cameraMain.transform.forward) * seafoodEndRotation;
            }
            else if (seafood.conf.seafoodType == SeafoodType.Plant)
            {
                seafoodEndRotation = Quaternion.AngleAxis(-30, cameraMain.transform.forward) * cameraMain.transform.rotation;
            }
            else
            {
                seafoodEndRotation = Quaternion.AngleAxis(-90f, cameraMain.transform.right) * cameraMain.transform.rotation;
                seafoodEndRotation = Quaternion.AngleAxis(90f, cameraMain.transform.up) * seafoodEndRotation;
                seafoodEndRotation = Quaternion.AngleAxis(-30, cameraMain.transform.forward) * seafoodEndRotation;
            }
            Sequence tempSeq = DOTween.Sequence();
            tempSeq.Append(hands.transform.DOMove(seafood.transform.position, inDuration));
            tempSeq.InsertCallback(inDuration,
                () =>
                {
                    animator.SetTrigger(closeHandsHash);
                    // Sets the seafood's orientation inside the closed hands relative to the
                    // hands' current rotation, using the same type split as the end pose.
                    if (seafood.conf.seafoodType == SeafoodType.Carapace || seafood.conf.seafoodType == SeafoodType.shellFish)
                    {
                        seafood.transform.rotation = Quaternion.AngleAxis(-60f, hands.transform.right) * hands.transform.rotation;
                        seafood.transform.rotation = Quaternion.AngleAxis(-90f, seafood.transform.forward) * seafood.transform.rotation;
                    }
                    else if (seafood.conf.seafoodType == SeafoodType.Plant)
                    {
                        seafood.transform.rotation = Quaternion.AngleAxis(30f, hands.transform.right) * hands.transform.rotation;
                        seafood.transform.rotation = Quaternion.AngleAxis(90f, seafood.transform.up) * seafood.transform.rotation;
                    }
                    else
                    {
                        seafood.transform.rotation = Quaternion.AngleAxis(-60f, hands.transform.right) * hands.transform.rotation;
                    }
                    // Moves the whole seafood hierarchy to the Showcase layer and plays the catch
                    // success sound.
                    SetObjectLayer(seafood.gameObject, LayerMask.NameToLayer("Showcase"));
                    Controllers.AudioController.Instance.PlayEffectSound(DORLABEX.UI.UIKitSettings.defaultSetting.catchSeafoodSuccess);
                }
            );
            tempSeq.Append(hands.transform.DOMove(seafoodRoot.position, outDuration));
            tempSeq.Join(hands.transform.DORotateQuaternion(handsEndRotation, outDuration));
            // Joined tweens run together with the hands' out move, so the seafood and the hands
            // reach the anchor at the same moment.
            tempSeq.Join(seafood.transform.DORotateQuaternion(seafoodEndRotation, outDuration));
            tempSeq.Join(seafood.transform.DOMove(seafoodRoot.position, outDuration));
            tempSeq.InsertCallback(inDuration + outDuration,
                () =>
                {
                    hands.SetActive(false);
                    // Parenting happens once the out move has ended, so from here the anchor spin
                    // carries the seafood.
                    seafood.transform.SetParent(seafoodRoot);
                }
            );
            // LocalAxisAdd adds a full 360-degree turn about local Y to whatever rotation the
            // anchor already has.
            tempSeq.Append(seafoodRoot.transform.DOLocalRotate(new Vector3(0f, 360f, 0f), rotateDuration, RotateMode.LocalAxisAdd));
            tempSeq.onComplete = () => { onComplate?.Invoke(); };
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Depth-first walk that sets the layer on the object and all its descendants; a null
        /// object does nothing.
        /// </summary>
        private void SetObjectLayer(GameObject go, int layer)
        {
            if (go != null)
            {
                go.layer = layer;
                for (int i = 0; i < go.transform.childCount; ++i)
                {
                    go.transform.GetChild(i).gameObject.layer = layer;
                    SetObjectLayer(go.transform.GetChild(i).gameObject, layer);
                }
            }
        }

        #endregion
    }
}
