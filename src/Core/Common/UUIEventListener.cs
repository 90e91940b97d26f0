/*
 * Forwards pointer down, up, exit and drag events on an object to four public delegates, each
 * called with the object and the event data. Get returns the listener already on a GameObject or
 * adds one the first time, so repeated calls share one component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UI 事件监听：把按下、抬起、移出、拖动转成委托
/// </summary>
public class UUIEventListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IDragHandler
{
    public EXButton.EventDataDelegate OnPointDownEvent;
    public EXButton.EventDataDelegate OnPointUpEvent;
    public EXButton.EventDataDelegate OnPointExitEvent;
    public EXButton.EventDataDelegate OnDragEvent;

    public static UUIEventListener Get(GameObject go)
    {
        UUIEventListener listener = go.GetComponent<UUIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UUIEventListener>();
        }
        return listener;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // An event with no handler assigned is ignored.
        if (OnPointDownEvent != null)
        {
            OnPointDownEvent(gameObject, eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (OnPointUpEvent != null)
        {
            OnPointUpEvent(gameObject, eventData);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (OnPointExitEvent != null)
        {
            OnPointExitEvent(gameObject, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (OnDragEvent != null)
        {
            OnDragEvent(gameObject, eventData);
        }
    }
}
