// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and
// "persistent" calls (the ones a layout wires, re-pointed by Instantiate like Unity's serialized listeners).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall
        {
            public Object target;     // the component whose method is called
            public string methodName;
            public object argument;   // optional argument: an Object (GameObject by default) or a plain value
            public bool hasArgument;
        }

        internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(Object target, string methodName, bool hasArgument, object argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasArgument = hasArgument, argument = argument });
        }

        protected void InvokePersistent()
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.target == null) continue;
                var m = EngineLoop.FindMethod(call.target.GetType(), call.methodName, call.hasArgument ? 1 : 0);
                if (m == null)
                {
                    Debug.EngineError($"UnityEvent: no method {call.methodName} on {call.target.GetType().Name}");
                    continue;
                }
                object[] args = null;
                if (call.hasArgument)
                {
                    object a = call.argument;
                    var pt = m.GetParameters()[0].ParameterType;
                    if (a is GameObject go && typeof(Component).IsAssignableFrom(pt)) a = go.GetComponent(pt);
                    else if (a is Component c && pt == typeof(GameObject)) a = c.gameObject;
                    if (a is Object ua && ua == null) a = null;
                    else if (a != null && !pt.IsInstanceOfType(a) && a is IConvertible) a = Convert.ChangeType(a, pt, System.Globalization.CultureInfo.InvariantCulture);
                    args = new[] { a };
                }
                try { m.Invoke(call.target, args); }
                catch (TargetInvocationException e) when (e.InnerException != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        /// <summary>
        /// Listeners can only be added in this stub; Unity's UnityEvent also has RemoveListener and
        /// RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction call) { if (call != null) m_Calls.Add(call); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (var c in m_Calls.ToArray()) c();
        }
    }
}
