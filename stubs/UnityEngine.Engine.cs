// Stand-in for the Unity engine: the object lifecycle (Awake/OnEnable/OnDisable/OnDestroy, placeholders, destroys, coroutines, Invoke). Renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeTimer> Invokes = new List<InvokeTimer>();
        internal static readonly List<(Object obj, float due)> PendingDestroys = new List<(Object, float)>();

        #region Reflection calls
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Finds a method by name on the type or its bases (private too), as Unity's messages do.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            if (s_Methods.TryGetValue((type, name, paramCount), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == paramCount && !m.IsGenericMethodDefinition) { found = m; break; }
            return s_Methods[(type, name, paramCount)] = found;
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Invoke(mb, m, null);
        }

        // A message with an argument reaches a method taking one parameter, or else one taking none.
        internal static object CallMethod(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = arg != null ? FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0) : FindMethod(mb.GetType(), name, 0) ?? FindMethod(mb.GetType(), name, 1);
            if (m == null) return null;
            int n = m.GetParameters().Length;
            return Invoke(mb, m, n == 0 ? null : new[] { arg });
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine && m.Name == "Start") StartCoroutine(mb, routine, null);
                return result;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
        #endregion

        #region Activation
        // An added component is filled at once (a clone only once its copied values are in, when it is activated).
        internal static void ComponentAdded(Component c, bool fill = false)
        {
            if (!(c is MonoBehaviour mb)) return;
            Behaviours.Add(mb);
            if (fill) Fill(mb, s_FillDepth);
            if (!mb.m_GameObject.activeInHierarchy) return;
            Fill(mb, s_FillDepth);
            Wake(mb);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) { FillTree(go); ActivateTree(go); }
            else if (was && !now) DeactivateTree(go);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_Enabled) { if (mb.m_GameObject.activeInHierarchy) Wake(mb); }
            else if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Call(mb, "OnDisable"); }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
            if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.m_Destroyed) Wake(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.activeInHierarchy) ActivateTree(child.m_GameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                StopCoroutines(mb, co => true);
                if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Call(mb, "OnDisable"); }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) DeactivateTree(child.m_GameObject);
        }
        #endregion

        #region Placeholders for serialized references
        const int MaxPlaceholderDepth = 2;
        static int s_FillDepth;

        static void FillTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Filled) Fill(mb, 0);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) FillTree(child.m_GameObject);
        }

        // Unity's loader leaves no serialized field null: unset references get a blank child placeholder,
        // [Serializable] values a new instance filled the same way.
        static void Fill(MonoBehaviour mb, int depth)
        {
            if (mb.m_Filled) return;
            mb.m_Filled = true;
            FillFields(mb, mb, depth, 0);
        }

        static void FillFields(object target, MonoBehaviour owner, int depth, int nesting)
        {
            foreach (FieldInfo f in SerializedFields.Of(target.GetType()))
            {
                object value = f.GetValue(target);
                Type ft = f.FieldType;
                if (value != null)
                {
                    if (!ft.IsValueType && !(value is Object) && SerializedFields.ElementType(ft) == null && ft != typeof(string) && nesting < 8)
                        FillFields(value, owner, depth, nesting + 1);
                    continue;
                }
                // Here an unset GameObject or component reference gets a new child object, within
                // two placeholder levels and not for abstract types or the owner's own type; in
                // Unity such a field stays a reference that compares equal to null.
                if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                {
                    if (depth >= MaxPlaceholderDepth || ft.IsAbstract || ft == owner.GetType()) continue;
                    f.SetValue(target, Placeholder(f.Name, owner.m_GameObject, ft, depth + 1));
                    continue;
                }
                value = SerializedFields.NewValue(ft);
                f.SetValue(target, value);
                if (value != null && !(value is string) && SerializedFields.ElementType(ft) == null && nesting < 8) FillFields(value, owner, depth, nesting + 1);
            }
        }

        static object Placeholder(string name, GameObject owner, Type type, int depth)
        {
            var go = new GameObject(name, false);
            go.m_Transform.SetParentRaw(owner.m_Transform);
            Component c = null;
            if (type != typeof(GameObject))
            {
                int saved = s_FillDepth;
                s_FillDepth = depth;
                try { c = go.AddComponent(type); if (c is MonoBehaviour pmb) Fill(pmb, depth); }
                finally { s_FillDepth = saved; }
            }
            go.m_ActiveSelf = true;
            if (go.activeInHierarchy) ActivateTree(go);
            return type == typeof(GameObject) ? go : (object)c;
        }
        #endregion

        #region Destroy
        internal static void ScheduleDestroy(Object obj, float delay) => PendingDestroys.Add((obj, Time.time + delay));

        internal static void RunPendingDestroys()
        {
            var due = PendingDestroys.FindAll(p => p.due <= Time.time);
            PendingDestroys.RemoveAll(p => p.due <= Time.time);
            foreach (var p in due) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) DeactivateTree(go);
                    DestroyTree(go);
                    go.m_Transform.SetParentRaw(null);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        StopCoroutines(mb, co => true);
                        if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Call(mb, "OnDisable"); }
                        Forget(mb);
                    }
                    c.m_GameObject.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) Forget(mb);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
            Objects.Remove(go);
        }

        static void Forget(MonoBehaviour mb)
        {
            StopCoroutines(mb, co => true);
            Invokes.RemoveAll(i => ReferenceEquals(i.m_Owner, mb));
            if (mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
            mb.m_Destroyed = true;
            Behaviours.Remove(mb);
        }
        #endregion

        #region Coroutines and Invoke
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!mb.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = mb, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            Coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in Coroutines.ToArray())
                if (ReferenceEquals(co.m_Owner, mb) && match(co)) co.Finish();
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
            => Invokes.Add(new InvokeTimer { m_Owner = mb, m_Method = method, m_Due = Time.time + Math.Max(0, time), m_Repeat = repeat });

        internal static void RunInvokes()
        {
            foreach (InvokeTimer timer in Invokes.ToArray())
            {
                if (!Invokes.Contains(timer) || timer.m_Due > Time.time) continue;
                if (timer.m_Repeat > 0) timer.m_Due += timer.m_Repeat;
                else Invokes.Remove(timer);
                Call(timer.m_Owner, timer.m_Method);
            }
        }
        #endregion
    }

    internal sealed class InvokeTimer
    {
        internal MonoBehaviour m_Owner;
        internal string m_Method;
        internal float m_Due, m_Repeat;
    }
}
