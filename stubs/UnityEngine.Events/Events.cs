// Stand-in for UnityEngine.Events (the engine is not available here): events with runtime
// listeners and "persistent" listeners (the ones the engine's inspector would wire; here the
// host adds them with AddPersistentListener). Invoke calls the persistent ones first.
// Instantiate copies only the persistent listeners, as the engine does.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Number of persistent (inspector-wired) listeners.
        public abstract int GetPersistentEventCount();

        // Removes the runtime listeners; persistent ones stay.
        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> persistent = new List<UnityAction>();
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public override void RemoveAllListeners() { listeners.Clear(); }

        // Stand-in only: wires a listener as the inspector would.
        public void AddPersistentListener(UnityAction call) { persistent.Add(call); }
        public override int GetPersistentEventCount() { return persistent.Count; }

        public void Invoke()
        {
            foreach (UnityAction call in persistent.ToArray()) call();
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> persistent = new List<UnityAction<T0>>();
        [NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public override void RemoveAllListeners() { listeners.Clear(); }

        // Stand-in only: wires a listener as the inspector would.
        public void AddPersistentListener(UnityAction<T0> call) { persistent.Add(call); }
        public override int GetPersistentEventCount() { return persistent.Count; }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in persistent.ToArray()) call(arg0);
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}
