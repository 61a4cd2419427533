// Stand-in for Unity's UnityEngine.Events.UnityEventBase: a list of runtime listeners. A copy made by
// Instantiate starts with no listeners, as in Unity, where only serialized (persistent) listeners are copied.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase : ICloneWithRemap
    {
        protected readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                m_Calls.Add(call);
            }
        }

        protected void RemoveCall(Delegate call)
        {
            m_Calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        // Listeners are called in the order they were added; one added or removed during the call
        // takes effect on the next Invoke.
        protected Delegate[] Calls()
        {
            return m_Calls.ToArray();
        }

        public object CloneRemap(Func<object, object> remap)
        {
            return Activator.CreateInstance(GetType());
        }
    }
}
