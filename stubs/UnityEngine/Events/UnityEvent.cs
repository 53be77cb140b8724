// Stand-in for Unity's UnityEvent family (runtime listeners only; nothing is set in an inspector here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_Listeners = new List<Delegate>();
        public void RemoveAllListeners() { m_Listeners.Clear(); }
        /// <summary>
        /// Always 0 here, since only runtime listeners exist; Unity counts listeners set in the
        /// inspector.
        /// </summary>
        public int GetPersistentEventCount() { return 0; }
        /// <summary>Stand-in only: how many runtime listeners are attached.</summary>
        public int ListenerCount => m_Listeners.Count;
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }
        public void Invoke() { foreach (UnityAction a in m_Listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Listeners.Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_Listeners.ToArray()) a(arg0); }
    }
}
