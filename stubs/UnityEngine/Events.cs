// Stand-in for the Unity engine: events with runtime listeners, as UI components raise them.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 aArg0);

    /// <summary>
    /// Calls its listeners with one argument, in the order they were added.
    /// </summary>
    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> aCall) { listeners.Add(aCall); }

        public void Invoke(T0 aArg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(aArg0);
            }
        }
    }
}
