// Stand-in for Unity's UnityEngine.Events: UnityEvent with persistent (scene-wired) and runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public enum UnityEventCallState
    {
        Off = 0,
        EditorAndRuntime = 1,
        RuntimeOnly = 2
    }

    public abstract class UnityEventBase
    {
        class PersistentCall
        {
            public Delegate call;
            // A call with an argument set in the scene: makes the listener that passes it.
            public Func<Delegate, Delegate> bind;
            public UnityEventCallState state = UnityEventCallState.RuntimeOnly;
        }

        List<PersistentCall> persistentCalls = new List<PersistentCall>();
        List<Delegate> runtimeCalls = new List<Delegate>();

        // Instantiate copies the persistent calls with their states, not the runtime listeners.
        internal static T CopyForInstantiate<T>(T source) where T : UnityEventBase
        {
            if (source == null)
                return null;
            T copy = (T)source.MemberwiseClone();
            copy.persistentCalls = source.persistentCalls.ConvertAll(p => new PersistentCall { call = p.call, bind = p.bind, state = p.state });
            copy.runtimeCalls = new List<Delegate>();
            return copy;
        }

        // As Unity: a copied persistent call that targets an object of the copied tree calls the copy.
        internal void RemapTargets(Dictionary<Object, Object> map)
        {
            foreach (PersistentCall p in persistentCalls)
                if (p.call.Target is Object target && map.TryGetValue(target, out Object copy))
                    p.call = Delegate.CreateDelegate(p.call.GetType(), copy, p.call.Method);
        }

        public int GetPersistentEventCount()
        {
            return persistentCalls.Count;
        }

        public void SetPersistentListenerState(int index, UnityEventCallState state)
        {
            persistentCalls[index].state = state;
        }

        public void RemoveAllListeners()
        {
            runtimeCalls.Clear();
        }

        protected void AddPersistentCall(Delegate call, Func<Delegate, Delegate> bind = null)
        {
            persistentCalls.Add(new PersistentCall { call = call, bind = bind });
        }

        protected void AddCall(Delegate call)
        {
            runtimeCalls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            runtimeCalls.Remove(call);
        }

        protected List<Delegate> PrepareInvoke()
        {
            List<Delegate> calls = new List<Delegate>();
            foreach (PersistentCall p in persistentCalls)
            {
                if (p.state != UnityEventCallState.Off)
                    calls.Add(p.bind == null ? p.call : p.bind(p.call));
            }
            calls.AddRange(runtimeCalls);
            return calls;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        // What a scene's inspector wiring is in Unity: used by the scene code.
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistentCall(call);
        }

        // A scene-wired call of a method taking one argument, with the argument the scene gives it.
        public void AddPersistentListener<T>(UnityAction<T> call, T argument)
        {
            AddPersistentCall(call, bound => (UnityAction)(() => ((UnityAction<T>)bound)(argument)));
        }

        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in PrepareInvoke())
                ((UnityAction)call)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddPersistentListener(UnityAction<T0> call)
        {
            AddPersistentCall(call);
        }

        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in PrepareInvoke())
                ((UnityAction<T0>)call)(arg0);
        }
    }
}
