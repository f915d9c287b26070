// Stand-in for UnityEngine.Events: UnityEvent with scene-wired (persistent) and script-added (runtime) listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        List<Delegate> persistent, runtime;

        List<Delegate> Persistent { get { return persistent ??= new List<Delegate>(); } }
        List<Delegate> Runtime { get { return runtime ??= new List<Delegate>(); } }

        protected void AddCall(Delegate call, bool isPersistent)
        {
            if (call != null) (isPersistent ? Persistent : Runtime).Add(call);
        }

        protected void RemoveCall(Delegate call) { Runtime.Remove(call); }

        /// <summary>Removes the listeners added with AddListener; the scene-wired ones stay, as in Unity.</summary>
        public void RemoveAllListeners() { Runtime.Clear(); }

        /// <summary>Persistent listeners first, then runtime ones; listeners changed during the call count from the next one.</summary>
        protected Delegate[] Calls()
        {
            var all = new List<Delegate>(Persistent);
            all.AddRange(Runtime);
            return all.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call, false); }
        /// <summary>Host-facing: a listener wired in the scene, as the editor's event list does.</summary>
        public void AddPersistentListener(UnityAction call) { AddCall(call, true); }

        public void Invoke()
        {
            foreach (Delegate d in Calls()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call, false); }
        /// <summary>Host-facing: a listener wired in the scene.</summary>
        public void AddPersistentListener(UnityAction<T0> call) { AddCall(call, true); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
