// Stand-in for UnityEngine.EventSystems.EventSystem: there is no pointer raycasting here; the host and the tests
// click a UI object directly with SimulateClick, which delivers pointer down, up and click as Unity's input module does.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        // A press and release on `go`: pointer down goes to the first object from `go` up its parents that handles it
        // (or else that handles a click); that object gets pointer up, and the click if it is also the click handler
        // for `go`. Nothing happens when `go` is inactive in the hierarchy.
        public static void SimulateClick(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
                return;

            PointerEventData eventData = new PointerEventData(null);

            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(eventData));
            if (pressed == null)
                pressed = GetEventHandler<IPointerClickHandler>(go);
            if (pressed == null)
                return;

            Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(eventData));

            if (go != null && pressed != null && GetEventHandler<IPointerClickHandler>(go) == pressed)
                Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(eventData));
        }

        static bool ShouldSendTo<T>(Component component) where T : class, IEventSystemHandler
        {
            if (component == null || !(component is T))
                return false;
            Behaviour behaviour = component as Behaviour;
            return behaviour == null || behaviour.isActiveAndEnabled;
        }

        static bool CanHandle<T>(GameObject go) where T : class, IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy)
                return false;
            foreach (Component component in go.GetComponents<Component>())
            {
                if (ShouldSendTo<T>(component))
                    return true;
            }
            return false;
        }

        static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            Transform t = go != null ? go.transform : null;
            while (t != null)
            {
                if (CanHandle<T>(t.gameObject))
                    return t.gameObject;
                t = t.parent;
            }
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(go);
            if (handler != null)
                Execute(handler, call);
            return handler;
        }

        static void Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy)
                return;
            List<T> handlers = new List<T>();
            foreach (Component component in go.GetComponents<Component>())
            {
                if (ShouldSendTo<T>(component))
                    handlers.Add(component as T);
            }
            foreach (T handler in handlers)
            {
                Component component = handler as Component;
                if (!ShouldSendTo<T>(component))
                    continue;
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.ReportException(e, "pointer event handler");
                }
            }
        }
    }
}
