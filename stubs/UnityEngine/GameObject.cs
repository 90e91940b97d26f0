// Stand-in for Unity's GameObject: components, active state and layer/tag.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;            // root of a template / loaded asset: never part of the scene
        internal bool m_DontDestroyOnLoad;  // only meaningful on roots
        int m_Layer;
        string m_Tag = "Untagged";

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset, bool rect = false)
        {
            this.name = name;
            m_IsAsset = asset;
            var prev = Component.s_Constructing;
            Component.s_Constructing = this;
            try { m_Transform = rect ? new RectTransform() : new Transform(); }
            finally { Component.s_Constructing = prev; }
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineLoop.Register(this);
        }

        public GameObject gameObject => this;

        public Transform transform => m_Transform;

        public int layer
        {
            get => m_Layer;
            // Any int is stored here, while Unity accepts only layers 0 to 31 and reports an error
            // for any other value.
            set => m_Layer = value;
        }

        public string tag
        {
            get => m_Tag;
            // Any non-empty string is taken as the tag here, while Unity throws for a tag that is
            // not defined in the project's tag list.
            set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public bool activeSelf => m_ActiveSelf;

        /// <summary>Active itself and all parents, part of the scene (templates from Resources are not) and not destroyed:
        /// Awake/Update/coroutines run.</summary>
        public bool activeInHierarchy => !m_Destroyed && ActiveChain && !IsAsset;

        internal bool ActiveChain
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        internal bool IsAsset => m_Transform.root.m_GameObject.m_IsAsset;

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            EngineLoop.ActivityChanged(this, before);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
                throw new ArgumentException($"AddComponent: {componentType} is not a concrete Component type");
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) { UseRectTransform(); return m_Transform; }
                if (componentType.IsInstanceOfType(m_Transform)) return null;
                throw new ArgumentException($"AddComponent: a GameObject has exactly one Transform ({componentType.Name})");
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            // This stub makes no DisallowMultipleComponent check, so it adds a second copy of such
            // a component, while Unity refuses the duplicate and returns null.
            var c = CreateComponent(componentType);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        /// <summary>Makes the component instance (constructor and field initialisers run) and attaches it; no messages.</summary>
        internal Component CreateComponent(Type componentType)
        {
            var prev = Component.s_Constructing;
            Component.s_Constructing = this;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally { Component.s_Constructing = prev; }
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        /// <summary>Replaces the plain Transform by a RectTransform (as Unity does for UI objects).</summary>
        internal void UseRectTransform()
        {
            if (m_Transform is RectTransform) return;
            var old = m_Transform;
            var prev = Component.s_Constructing;
            Component.s_Constructing = this;
            RectTransform rt;
            try { rt = new RectTransform(); }
            finally { Component.s_Constructing = prev; }
            rt.m_GameObject = this;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.m_Children.AddRange(old.m_Children);
            foreach (var ch in rt.m_Children) ch.m_Parent = rt;
            old.m_Children.Clear();
            old.m_Parent = null;
            old.m_Destroyed = true;
            m_Components[0] = rt;
            m_Transform = rt;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in m_Components)
                if (!c.m_Destroyed && c is T t) results.Add(t);
        }

        // "active" below is activeSelf of the object and all parents (so it also works on templates)
        IEnumerable<Component> ComponentsInChildren(bool includeInactive)
        {
            if (!includeInactive && !ActiveChain) yield break;
            var stack = new List<Transform> { m_Transform };
            while (stack.Count > 0)
            {
                var t = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                var go = t.m_GameObject;
                if (go.m_Destroyed || (!includeInactive && !go.m_ActiveSelf)) continue;
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed) yield return c;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Add(t.m_Children[i]);
            }
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var c in ComponentsInChildren(includeInactive))
                if (c is T t) return t;
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (var c in ComponentsInChildren(includeInactive))
                if (c is T t) results.Add(t);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                var go = t.m_GameObject;
                if (!includeInactive && !go.ActiveChain) continue;
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }
}
