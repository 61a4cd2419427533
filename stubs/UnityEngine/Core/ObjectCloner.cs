// Stand-in for the Unity engine's Object.Instantiate: copies a GameObject tree with every
// component. Fields are copied the way Unity's serializer does for the game's scripts
// (public or [SerializeField], serializable types); engine components copy all their fields.
// References to objects inside the copied tree point at the copies; others stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        static readonly Assembly s_engine = typeof(Object).Assembly;
        static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            if (ReferenceEquals(srcGo, null) && original is Component comp) srcGo = comp.gameObject;
            if (ReferenceEquals(srcGo, null))
            {
                // An object that is neither a GameObject nor a Component gets a shallow copy here:
                // reference fields in the copy point at the same instances as in the original,
                // while Unity's Instantiate copies its serialized data.
                var copy = (Object)s_memberwiseClone.Invoke(original, null);
                copy.m_instanceId = new Object().m_instanceId;
                copy.m_name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            PlayerLoop.s_deferActivation++;
            try
            {
                root = CopyTree(srcGo, map, pairs);
                Func<object, object> remap = o => o != null && map.TryGetValue(o, out var m) ? m : o;
                foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), remap, 0);
                root.m_name = srcGo.m_name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
            }
            finally
            {
                PlayerLoop.s_deferActivation--;
            }
            PlayerLoop.ActivateTree(root);
            return original is Component ? (Object)map[original] : root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var st = src.transform;
            var dst = st is RectTransform ? new GameObject(src.m_name, typeof(RectTransform)) : new GameObject(src.m_name);
            dst.m_activeSelf = src.m_activeSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            var dt = dst.transform;
            dt.m_localPosition = st.m_localPosition;
            dt.m_localRotation = st.m_localRotation;
            dt.m_localScale = st.m_localScale;
            if (st is RectTransform sr && dt is RectTransform dr)
            {
                dr.m_anchorMin = sr.m_anchorMin;
                dr.m_anchorMax = sr.m_anchorMax;
                dr.m_sizeDelta = sr.m_sizeDelta;
                dr.m_pivot = sr.m_pivot;
            }
            map[src] = dst;
            map[st] = dt;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_gameObject = dst;
                if (c is Behaviour b) ((Behaviour)nc).m_enabled = b.m_enabled;
                dst.m_components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var ch in st.m_children)
            {
                if (ch.m_gameObject.m_destroyed) continue;
                var cc = CopyTree(ch.m_gameObject, map, pairs);
                PlayerLoop.RemoveRoot(cc);
                cc.transform.m_parent = dt;
                dt.m_children.Add(cc.transform);
            }
            return dst;
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)
                || t == typeof(object) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(ValueType);
        }

        static void CopyFields(object src, object dst, Type type, Func<object, object> remap, int depth)
        {
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!ShouldCopy(f)) continue;
                    var v = f.GetValue(src);
                    if (v == null && !typeof(Object).IsAssignableFrom(f.FieldType) && f.DeclaringType.Assembly != s_engine) continue;
                    f.SetValue(dst, CopyValue(v, remap, depth));
                }
        }

        static bool ShouldCopy(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) return false;
            if (f.DeclaringType.Assembly == s_engine) return true;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializable(f.FieldType);
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(ICloneWithRemap).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            // Fields of interface or abstract type are never copied here, even with
            // SerializeReference, while Unity's serializer copies such fields together with the
            // runtime type of their value.
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == s_engine && t.IsValueType) return true;
            return t.IsSerializable && !t.IsGenericTypeDefinition && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object CopyValue(object v, Func<object, object> remap, int depth)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object) return remap(v);
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is ICloneWithRemap cr) return cr.CloneRemap(remap);
            if (v is Delegate) return v;
            if (v is Array arr)
            {
                if (arr.Rank != 1) return v;
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), remap, depth), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, remap, depth));
                return nl;
            }
            if (t.Assembly == s_engine && t.IsValueType) return v;
            // The copy takes the runtime type of the value, so an instance of a derived class held
            // in a field of its base type stays derived here, while Unity's serializer copies a
            // plain serializable field as its declared type only.
            if (depth < 10 && t.IsSerializable && (t.Namespace == null || !t.Namespace.StartsWith("System")))
            {
                object n = t.IsValueType ? v : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
                CopyFields(v, n, t, remap, depth + 1);
                return n;
            }
            return v;
        }
    }
}
