/*
 * Turns the first screen touch into 3D hits on TouchRayReceiver components. When a touch begins, a
 * ray from the main camera through the touch point finds the nearest eligible receiver and calls
 * its OnDown. When that touch ends, the same search calls OnUp, and CheckOnClick fires OnClick if
 * both searches hit the same transform. Touches over UI elements produce no hit. The raycast reads
 * the touch position from the touchPosition field, so that field must be set before each call.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace JalriDor.Games
{
    public class TouchRaycast : MonoBehaviour
    {
        private enum ClickState
        {
            Down = 0,
            Up = 1,
        }

        private Camera mainCamera;
        private Vector3 touchPosition;
        private Ray touchRay;
        private RaycastHit[] raycastHits;
        private RaycastHit currentRaycastHit;
        private Touch touch;
        private Transform downTrans;
        private Transform upTrans;

        private void Start()
        {
            mainCamera = Camera.main;
        }

        private void Update()
        {
            // Only touch index 0 is read, and other fingers are ignored.
            if (Input.touchCount > 0)
            {
                touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    touchPosition = touch.position;
                    // The down search also sends OnRaycast to every receiver the ray passes before
                    // the chosen one. The up search does not.
                    Raycast(out downTrans, out currentRaycastHit, touch.fingerId, ClickState.Down, true);
                }
                if (touch.phase == TouchPhase.Ended)
                {
                    touchPosition = touch.position;
                    Raycast(out upTrans, out currentRaycastHit, touch.fingerId, ClickState.Up, false);
                    CheckOnClick();
                }
            }
        }

        /// <summary>
        /// Matches the overload below, except that IsPointerOverGameObject is called without a
        /// finger id.
        /// </summary>
        private void Raycast(out Transform target, out RaycastHit hit, ClickState clickState, bool isOnRaycast)
        {
            target = null;
            hit = default(RaycastHit);
            if (EventSystem.current == null || EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            touchRay = mainCamera.ScreenPointToRay(touchPosition);
            raycastHits = Physics.RaycastAll(touchRay, float.PositiveInfinity);
            System.Array.Sort(raycastHits, (x, y) => x.distance.CompareTo(y.distance));
            for (int i = 0; i < raycastHits.Length; i++)
            {
                var receiver = raycastHits[i].transform.GetComponent<TouchRayReceiver>();
                if (receiver != null)
                {
                    if (isOnRaycast)
                    {
                        receiver.OnRaycast(raycastHits[i]);
                    }
                    if (receiver.raycastTarget && receiver.interactable && !receiver.isDisabled)
                    {
                        hit = raycastHits[i];
                        target = raycastHits[i].transform;
                        if (clickState == ClickState.Down)
                        {
                            receiver.OnDown(raycastHits[i]);
                        }
                        else if (clickState == ClickState.Up)
                        {
                            receiver.OnUp(raycastHits[i]);
                        }
                        break;
                    }
                }
            }
        }

        private void Raycast(out Transform target, out RaycastHit hit, int fingerId, ClickState clickState, bool isOnRaycast)
        {
            target = null;
            hit = default(RaycastHit);
            // The out values are already cleared, so a touch over UI leaves downTrans or upTrans
            // null, and CheckOnClick then fires nothing.
            if (EventSystem.current == null || EventSystem.current.IsPointerOverGameObject(fingerId))
            {
                return;
            }
            touchRay = mainCamera.ScreenPointToRay(touchPosition);
            raycastHits = Physics.RaycastAll(touchRay, float.PositiveInfinity);
            // RaycastAll returns hits in no fixed order. Sorting by distance makes the loop check
            // the nearest object first.
            System.Array.Sort(raycastHits, (x, y) => x.distance.CompareTo(y.distance));
            for (int i = 0; i < raycastHits.Length; i++)
            {
                var receiver = raycastHits[i].transform.GetComponent<TouchRayReceiver>();
                if (receiver != null)
                {
                    if (isOnRaycast)
                    {
                        receiver.OnRaycast(raycastHits[i]);
                    }
                    // Receivers that fail these checks do not block the ray, and the loop moves on
                    // to objects behind them. For example, a disabled receiver at distance 2 in
                    // front of an interactable one at distance 5 lets the one at 5 get OnDown.
                    if (receiver.raycastTarget && receiver.interactable && !receiver.isDisabled)
                    {
                        hit = raycastHits[i];
                        target = raycastHits[i].transform;
                        if (clickState == ClickState.Down)
                        {
                            receiver.OnDown(raycastHits[i]);
                        }
                        else if (clickState == ClickState.Up)
                        {
                            receiver.OnUp(raycastHits[i]);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A click needs both ends of the touch to land on the same transform. Pressing on one
        /// object and releasing on another gives OnDown and OnUp but no OnClick. The hit passed on
        /// is the one from the up search.
        /// </summary>
        private void CheckOnClick()
        {
            if (downTrans == null || upTrans == null)
            {
                return;
            }
            if (downTrans == upTrans)
            {
                upTrans.GetComponent<TouchRayReceiver>()?.OnClick(currentRaycastHit);
            }
        }
    }
}
