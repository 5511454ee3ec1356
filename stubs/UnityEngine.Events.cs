// Stand-in for the Unity engine: UnityEvent and UnityAction (runtime listeners, invoked in order). Renders nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract partial class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> m_Listeners = new List<Delegate>();
        public void RemoveAllListeners() => m_Listeners.Clear();
        protected void Add(Delegate d) { if (d != null) m_Listeners.Add(d); }
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => m_Listeners.Remove(call);
        /// <summary>
        /// Runs only listeners added in code; Unity also runs the calls set up in the Inspector.
        /// </summary>
        public void Invoke() { foreach (Delegate d in m_Listeners.ToArray()) ((UnityAction)d)(); }
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (Delegate d in m_Listeners.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}
