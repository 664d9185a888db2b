// Stand-in for Unity's Object (UnityEngine): base of all engine objects. Destroyed objects equal null and
// test false; Destroy takes effect at the end of the frame; Instantiate clones a hierarchy with its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        static bool Dead(Object o) { return o is null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }

        public static void Destroy(Object obj, float t = 0f) { EngineHost.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = (target as GameObject)?.transform ?? (target as Component)?.transform;
            if (t != null) t.root.gameObject.keptAcrossLoads = true;
        }

        public static Object Instantiate(Object original) { return Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Clone(original, true);
            Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
            if (t == null) return clone;
            t.position = position;
            t.rotation = rotation;
            EngineHost.Activate(t.gameObject);
            return clone;
        }

        static Object Clone(Object original, bool deferActivation = false)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                // Other objects get a shallow copy in this stub, so reference-typed fields such as
                // collections stay shared with the original; Unity's Instantiate of an asset gives
                // an independent copy.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            root.transform.position = source.transform.position;
            root.transform.rotation = source.transform.rotation;
            if (!deferActivation) EngineHost.Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source, parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = copy.AddUnawakened(c.GetType());
            foreach (Transform child in source.transform)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Unity's serialized fields: public or [SerializeField] of a storable type, not [NonSerialized] or readonly;
        // the engine's own parts keep all their state
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != typeof(Component) && t != typeof(Object) && t != null; t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Storable(f.FieldType)))
                        list.Add(f);
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool Storable(Type t)
        {
            // Arrays of arrays and lists whose elements are arrays or lists count as storable
            // here; Unity's serializer skips such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && Storable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Storable(t.GetGenericArguments()[0]);
            // Any value type counts as storable in this stub, while Unity's serializer keeps a
            // custom struct only when it is marked Serializable.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || OwnClass(t) && t.IsSerializable;
        }

        static bool OwnClass(Type t) { return t.Assembly == typeof(Object).Assembly && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t); }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null value stays null in the clone here; Unity's serializer gives a null array or
            // list field an empty one and a null serializable class field a new instance.
            if (value == null || depth > 7) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (!type.IsValueType && OwnClass(type) && (type.IsSerializable || type.Namespace == "UnityEngine"))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
