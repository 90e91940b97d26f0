// Stand-in for what Unity's Object.Instantiate does: a deep copy of a GameObject hierarchy and of each component's
// fields, with references into the copied hierarchy re-pointed to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

#pragma warning disable SYSLIB0050 // the [Serializable]/[NonSerialized] flags are read the way Unity's serializer reads them

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        // fields of these classes are the engine's own bookkeeping; their values are copied by hand
        static readonly HashSet<Type> s_EngineTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object),
        };

        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // a plain asset (Sprite, AudioClip, TextAsset, ...): a member-wise copy
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = CloneHierarchy(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            var t = clone.m_Transform;
            if (parent != null && !parent.m_Destroyed)
            {
                // keep the template's local values (Unity's Instantiate(original, parent))
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            EngineLoop.BecameRootIfRoot(clone);
            if (clone.activeInHierarchy) EngineLoop.Activate(clone);
            return map[original];
        }

        /// <summary>Copies the hierarchy (a new root, not attached, not activated: no messages yet).</summary>
        internal static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component src, Component dst)>();
            var root = CloneObjects(src, null, map, pairs);
            foreach (var (s, d) in pairs) CopyFields(s, d, map);
            return root;
        }

        static GameObject CloneObjects(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name, false, src.m_Transform is RectTransform);
            map[src] = dst;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.layer = src.layer;
            dst.tag = src.tag;
            var st = src.m_Transform;
            var dt = dst.m_Transform;
            dt.m_LocalPosition = st.m_LocalPosition;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            map[st] = dt;
            pairs.Add((st, dt));
            if (parent != null)
            {
                dt.m_Parent = parent;
                parent.m_Children.Add(dt);
            }
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = dst.CreateComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var ch in st.m_Children)
                if (!ch.m_Destroyed) CloneObjects(ch.m_GameObject, dt, map, pairs);
            return dst;
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            if (s_Fields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !s_EngineTypes.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0) list.Add(f);
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in FieldsOf(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                // A null field of a Serializable class type stays null in the copy here, while
                // Unity's serializer fills such a field with a new instance.
                case null:
                    return null;
                case string _:
                    return v;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case UnityEventBase ev:
                    return CopyEvent(ev, map);
                case Delegate _:
                    return v;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum) return v;
            if (depth > 8) return v;
            if (v is Array arr)
            {
                var et = type.GetElementType();
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType)
            {
                var gd = type.GetGenericTypeDefinition();
                if (gd == typeof(List<>))
                {
                    var copy = (IList)Activator.CreateInstance(type);
                    foreach (var e in (IList)v) copy.Add(CopyValue(e, map, depth + 1));
                    return copy;
                }
                // Unity does not serialize these collections, so its clone keeps whatever the
                // field initialiser made; this stub builds a shallow copy of the source collection
                // and does not re-point its elements to the cloned objects.
                if (gd == typeof(Dictionary<,>) || gd == typeof(HashSet<>) || gd == typeof(Queue<>))
                {
                    try { return Activator.CreateInstance(type, v); }
                    catch { return v; }
                }
            }
            if (type.IsValueType)
            {
                // structs of plain values are copied by assignment; structs holding references get their fields mapped
                if (!IsSerializableType(type) || type.Namespace == "UnityEngine" || type.Namespace == "System") return v;
                // (v is a fresh box of the field's value, so its fields can be set in place)
                foreach (var f in FieldsOf(type))
                    if (!f.FieldType.IsPrimitive) f.SetValue(v, CopyValue(f.GetValue(v), map, depth + 1));
                return v;
            }
            if (IsSerializableType(type) && type.GetConstructor(Type.EmptyTypes) != null && !(v is IEnumerable) && type.Namespace != "System")
            {
                // a [Serializable] plain class: copied like Unity copies serialized data
                var copy = Activator.CreateInstance(type);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }

        static bool IsSerializableType(Type type) => (type.Attributes & TypeAttributes.Serializable) != 0;

        static UnityEventBase CopyEvent(UnityEventBase ev, Dictionary<Object, Object> map)
        {
            // runtime listeners are not copied (Unity does not serialize them); persistent calls are re-pointed
            var copy = (UnityEventBase)Activator.CreateInstance(ev.GetType(), true);
            foreach (var pc in ev.m_PersistentCalls)
            {
                var target = pc.target != null && map.TryGetValue(pc.target, out var mt) ? mt : pc.target;
                var arg = pc.argument is Object ao && map.TryGetValue(ao, out var ma) ? ma : pc.argument;
                copy.AddPersistentCall(target, pc.methodName, pc.hasArgument, arg);
            }
            return copy;
        }
    }
}
