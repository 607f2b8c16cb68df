// Stand-in for Unity's events: listeners called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
    }

    public abstract class UnityEventBase<TAction> : UnityEventBase where TAction : Delegate
    {
        protected readonly List<TAction> listeners = new List<TAction>();
        /// <summary>
        /// No RemoveListener or RemoveAllListeners here, though Unity's events have both.
        /// </summary>
        public void AddListener(TAction call) { listeners.Add(call); }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }

    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> call in listeners.ToArray()) call(arg0, arg1); }
    }
}
