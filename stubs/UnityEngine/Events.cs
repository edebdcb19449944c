// Stand-in for the Unity engine: UnityEvent with persistent (Inspector-set) and run-time listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [Serializable]
        internal sealed class PersistentCall
        {
            /// <summary>
            /// A persistent call here has no call state, so none can be switched off as Unity's Off
            /// state allows; its argument must be null or fit the single parameter of a method with
            /// that name.
            /// </summary>
            public Object target; public string methodName; public object argument;
        }

        List<PersistentCall> persistent = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> runtime = new List<UnityAction>();

        /// <summary>Stand-in hook: a listener as the Inspector sets it (argument null, int, float, bool or string).</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null) =>
            persistent.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);

        public void Invoke()
        {
            foreach (var p in persistent.ToArray())
            {
                if (p.target == null) continue;
                var m = Find(p.target.GetType(), p.methodName, p.argument);
                if (m == null) { Debug.LogError($"UnityEvent: no method {p.methodName} on {p.target.GetType().Name}"); continue; }
                try { m.Invoke(p.target, m.GetParameters().Length == 0 ? null : new[] { p.argument }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            foreach (var a in runtime.ToArray())
                try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        static MethodInfo Find(Type type, string name, object arg)
        {
            for (var t = type; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    var ps = m.GetParameters();
                    if (arg == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)) return m;
                }
            return null;
        }
    }
}
