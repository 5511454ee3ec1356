// Stand-in for the Unity engine: serialization rules (which fields Unity keeps), inspector attributes and Instantiate's cloning. Renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public partial class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed partial class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed partial class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class RequireComponent : Attribute
    {
        internal readonly Type m_Type0, m_Type1, m_Type2;
        /// <summary>
        /// Only a one-type constructor exists here, so m_Type1 and m_Type2 always stay null; Unity
        /// also has constructors that take two and three required types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    // Which fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized], of a type it can store.
    internal static class SerializedFields
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Cache = new Dictionary<Type, FieldInfo[]>();
        static readonly HashSet<Type> s_EngineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(object), typeof(ValueType) };

        internal static FieldInfo[] Of(Type type)
        {
            if (s_Cache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var chain = new List<Type>();
            for (Type t = type; t != null && !s_EngineBases.Contains(t) && !IsSystem(t); t = t.BaseType) chain.Insert(0, t);
            var fields = new List<FieldInfo>();
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        fields.Add(f);
            return s_Cache[type] = fields.ToArray();
        }

        static bool IsSystem(Type t) => t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System");

        internal static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type e = ElementType(t);
            if (e != null) return ElementType(e) == null && IsSerializable(e);
            if (t.IsArray || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || IsSystem(t) || t.IsPointer) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object Create(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // A new value for an unset serialized field that is not a reference: "" for strings, an empty array or list, a new instance.
        internal static object NewValue(Type t)
        {
            if (t == typeof(string)) return "";
            Type e = ElementType(t);
            if (e != null) return t.IsArray ? Array.CreateInstance(e, 0) : Activator.CreateInstance(t);
            return t.IsValueType || typeof(Object).IsAssignableFrom(t) ? null : Create(t);
        }
    }

    // Instantiate: clones a GameObject with its children and components; references inside the copy point at the copies.
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? pose)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, 0);
            root.name = source.name + "(Clone)";
            if (pose.HasValue)
            {
                root.m_Transform.SetParentRaw(parent);
                root.m_Transform.position = pose.Value.pos;
                root.m_Transform.rotation = pose.Value.rot;
            }
            else root.m_Transform.SetParent(parent, worldSpace);
            root.SetActive(source.m_ActiveSelf);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
            map[source] = go;
            Transform from = source.m_Transform, to = go.m_Transform;
            map[from] = to;
            to.m_LocalPosition = from.m_LocalPosition; to.m_LocalRotation = from.m_LocalRotation; to.m_LocalScale = from.m_LocalScale;
            if (from is RectTransform fr && to is RectTransform tr)
            {
                tr.m_AnchorMin = fr.m_AnchorMin; tr.m_AnchorMax = fr.m_AnchorMax; tr.m_SizeDelta = fr.m_SizeDelta; tr.m_Pivot = fr.m_Pivot;
            }
            foreach (Component c in source.m_Components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
                Engine.ComponentAdded(copy);
            }
            foreach (Transform child in from.m_Children)
            {
                GameObject childCopy = CloneTree(child.m_GameObject, map);
                childCopy.m_Transform.SetParentRaw(to);
                childCopy.m_ActiveSelf = child.m_GameObject.m_ActiveSelf;
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            if (from is Behaviour fb) ((Behaviour)to).m_Enabled = fb.m_Enabled;
            foreach (FieldInfo f in SerializedFields.Of(from.GetType()))
                f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
        }

        static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IList list when SerializedFields.ElementType(value.GetType()) != null:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CloneValue(item, map, depth));
                    return copy;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > 8 || !SerializedFields.IsSerializable(t)) return value;
            object clone = SerializedFields.Create(t);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }

        // Instantiate of an asset (a ScriptableObject, a sprite): a copy of its serialized fields.
        static Object CloneAsset(Object original)
        {
            var copy = (Object)SerializedFields.Create(original.GetType());
            CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
