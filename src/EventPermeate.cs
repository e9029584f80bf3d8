/*
 * Makes an overlay UI element follow a target RectTransform and pass pointer presses through to
 * it. Each Update copies the target's pivot, world x and y, and rect size onto this element.
 * Pointer down, up and click are forwarded by raycasting at the pointer. The handler runs on the
 * target only if the target itself is among the hits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EventPermeate : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{

    /// <summary>
    /// Hidden in the Inspector, so it is assigned from code; Update does nothing while it is null.
    /// </summary>
    [HideInInspector]
    public RectTransform target;

    private RectTransform myTrans;

    void Start()
    {
        myTrans = (RectTransform)transform;
    }

    void Update()
    {
        if (myTrans != null && target != null)
        {
            if (myTrans.pivot != target.pivot)
            {
                myTrans.pivot = target.pivot;
            }

            if (transform.position.x != target.position.x || transform.position.y != target.position.y)
            {
                // World z is set to 0 rather than copied from the target.
                transform.position = new Vector3(target.position.x, target.position.y, 0);
            }


            if (myTrans.rect.size != target.rect.size)
            {
                SetSize(myTrans, target.rect.size);
            }
        }

    }

    public void SetSize(RectTransform trans, Vector2 newSize)
    {
        Vector2 oldSize = trans.rect.size;
        Vector2 deltaSize = newSize - oldSize;
        // Resizes the rect around its pivot. With pivot (0.5, 0.5) and width going from 100 to
        // 120, offsetMin.x moves by -10 and offsetMax.x by +10.
        trans.offsetMin = trans.offsetMin - new Vector2(deltaSize.x * trans.pivot.x, deltaSize.y * trans.pivot.y);
        trans.offsetMax = trans.offsetMax + new Vector2(deltaSize.x * (1f - trans.pivot.x), deltaSize.y * (1f - trans.pivot.y));
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerDownHandler);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerUpHandler);
    }

    /// <summary>
    /// 将当前事件穿透到target请求对象
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerClickHandler);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerEnterHandler);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerExitHandler);
    }

    /// <summary>
    /// 将事件传递
    /// </summary>
    public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function)
        where T : IEventSystemHandler
    {
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data, results);
        GameObject current = data.pointerCurrentRaycast.gameObject;
        for (int i = 0; i < results.Count; i++)
        {
            if (target.gameObject == results[i].gameObject)
            {
                // Execute runs the handler on that object alone, without bubbling to its parents.
                // Only the first match is used.
                ExecuteEvents.Execute(results[i].gameObject, data, function);
                break;
            }
        }
    }
}
