/*
 * Forwards the EventSystem's pointer and drag callbacks on this object to C# events, passing
 * itself and the PointerEventData so one handler can serve many objects. Each interface method
 * checks for subscribers and does nothing when there are none. Handlers are added and removed from
 * outside, and nothing here clears them.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;


//Canvas下的UI响应事件，再本Canvas下，后续如果回到通过代码加载UI，需要的话可以将此组件单独放入prefab中
public class EventAdaptor : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEndDragHandler, IBeginDragHandler, IDragHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public event Action<EventAdaptor, PointerEventData> onPointerClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        // The null check skips the call when nobody has subscribed, since invoking a null event
        // would throw NullReferenceException.
        if (onPointerClick != null)
        {
            onPointerClick(this, eventData);
        }
    }

    public event Action<EventAdaptor, PointerEventData> onPointerDown;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onPointerDown != null)
        {
            onPointerDown(this, eventData);
        }
    }

    public event Action<EventAdaptor, PointerEventData> onPointerUp;

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onPointerUp != null)
        {
            onPointerUp(this, eventData);
        }
    }

    public event Action<EventAdaptor, PointerEventData> onEndDrag;

    public void OnEndDrag(PointerEventData eventData)
    {
        if (onEndDrag != null)
        {
            onEndDrag(this, eventData);
        }
    }
    /// <summary>
    /// Begin, end and plain drag events reach this object only because it also implements
    /// IDragHandler, which the EventSystem looks for when choosing a drag target.
    /// </summary>
    public event Action<EventAdaptor, PointerEventData> onBeginDrag;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (onBeginDrag != null)
        {
            onBeginDrag(this, eventData);
        }
    }
    public event Action<EventAdaptor, PointerEventData> onDrag; 

    public void OnDrag(PointerEventData eventData)
    {
        if (onDrag != null)
        {
            onDrag(this, eventData);
        }
    }

    public event Action<EventAdaptor, PointerEventData> onPointerEnter;
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (onPointerEnter != null)
        {
            onPointerEnter(this, eventData);
        }
    }

    public event Action<EventAdaptor, PointerEventData> onPointerExit;

    public void OnPointerExit(PointerEventData eventData)
    {
        if (onPointerExit != null)
        {
            onPointerExit(this, eventData);
        }
    }

}
