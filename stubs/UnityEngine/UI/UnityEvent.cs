// Stand-in for Unity's UnityEvent: a list of listeners called in the order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { if (call != null) _Listeners.Add(call); }

        /// <summary>Calls every listener; a listener added or removed meanwhile counts from the next call.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in _Listeners.ToArray()) call();
        }
    }
}
