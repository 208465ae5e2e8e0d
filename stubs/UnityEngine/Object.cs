// Stand-in for Unity's Object, ScriptableObject and attributes (UnityEngine): Unity's null semantics for
// destroyed objects, Instantiate copying as Unity's serializer does, deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value; }

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Cloner.Clone(original, position, rotation);

        // Destroyed at the end of the first frame t seconds from now (this frame's end by default).
        public static void Destroy(Object obj, float t = 0)
        {
            if (!IsNull(obj)) Host.QueueDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) Host.DestroyGameObject(go);
            else Host.DestroyComponent((Component)obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
            => Host.SceneComponents().Where(c => c.gameObject.activeInHierarchy).OfType<T>().ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    // Copies an object tree as Unity's serializer does: public and [SerializeField] fields, arrays, lists and
    // [Serializable] values copied, references inside the copied tree pointed at their copies.
    static class Cloner
    {
        public static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (!(original is GameObject root)) throw new ArgumentException("Cannot instantiate " + original.GetType().Name);

            var map = new Dictionary<Object, Object>();
            var ctx = Host.PushContext(Host.BuildingPrefab);
            GameObject clone;
            try
            {
                clone = CloneTree(root, null, map);
                clone.name = root.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform))
                        CopyFields(src, pair.Value, src.GetType(), typeof(Component), map);
                clone.transform.position = position ?? root.transform.position;
                clone.transform.rotation = rotation ?? root.transform.rotation;
            }
            finally { Host.PopContext(ctx); }
            return (T)(Object)clone;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.m_Active = src.m_Active;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform t = go.transform, st = src.transform;
            if (parent != null) t.AttachTo(parent);
            t.localPosition = st.m_LocalPosition;
            t.localRotation = st.m_LocalRotation;
            t.localScale = st.m_LocalScale;
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                map[c] = go.AddComponentInstance((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (var child in st.m_Children) CloneTree(child.gameObject, t, map);
            return go;
        }

        static bool Serialized(FieldInfo f)
            => !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute))
               && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static void CopyFields(object src, object dst, Type type, Type stop, Dictionary<Object, Object> map)
        {
            for (; type != null && type != stop && type != typeof(object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && TryCopy(f.GetValue(src), map, out object v))
                        f.SetValue(dst, v);
        }

        static bool TryCopy(object value, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            switch (value)
            {
                case null: return true;
                case Object o:
                    result = map.TryGetValue(o, out var mapped) ? mapped : o;
                    return true;
                case string _: return true;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        if (TryCopy(a.GetValue(i), map, out object e)) arr.SetValue(e, i);
                    result = arr;
                    return true;
                case Events.UnityEvent ev:
                    result = ev.CloneWith(map);
                    return true;
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || vt.IsValueType) return true;
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value)
                    if (TryCopy(item, map, out object e)) list.Add(e);
                result = list;
                return true;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(vt) && !(value is IDictionary))
            {
                result = Activator.CreateInstance(vt, true);
                CopyFields(value, result, vt, typeof(object), map);
                return true;
            }
            return false;
        }
    }

    [AttributeUsage(AttributeTargets.All)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class ExecuteInEditMode : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.All)] public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.All)] public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.All)]
    public class ColorUsageAttribute : PropertyAttribute { public ColorUsageAttribute(bool showAlpha, bool hdr) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class RequireComponent : Attribute { public readonly Type m_Type0; public RequireComponent(Type type) { m_Type0 = type; } }
    [AttributeUsage(AttributeTargets.All)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
