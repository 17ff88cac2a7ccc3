// Stand-in for Unity's Component, Behaviour and MonoBehaviour: messages by reflection and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool awoken, started, onEnabled;
        bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                enabledField = value;
                if (value && gameObject.activeInHierarchy) Wake();
                else if (!value) Sleep();
            }
        }

        public bool isActiveAndEnabled { get { return enabledField && !destroyed && gameObject.activeInHierarchy; } }

        internal virtual void Wake() { }
        internal virtual void Sleep() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal override void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Host.behaviours.Add(this);
                Messages.Send(this, "Awake");
            }
            if (enabled && !onEnabled && !destroyed && gameObject.activeInHierarchy)
            {
                onEnabled = true;
                Messages.Send(this, "OnEnable");
            }
        }

        internal override void Sleep()
        {
            if (onEnabled)
            {
                onEnabled = false;
                Messages.Send(this, "OnDisable");
            }
            if (destroyed || !gameObject.activeInHierarchy) coroutines.Clear();
        }

        /// <summary>
        /// The coroutine starts and runs to its first yield even when the object is inactive in the
        /// hierarchy, unlike Unity, which refuses to start a coroutine on an inactive game object
        /// and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // A running coroutine: waits for what it yielded, then runs on to its next yield.
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal object waitFor;
        internal float resumeTime;
        internal int waitFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Alive { get { return !done && owner.coroutines.Contains(this); } }

        internal void Step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                more = false;
            }
            if (!more)
            {
                done = true;
                owner.coroutines.Remove(this);
                return;
            }
            waitFor = routine.Current;
            waitFrame = Time.frameCount;
            if (waitFor is WaitForSeconds w) resumeTime = Time.time + w.seconds;
        }
    }

    // Unity's messages: a method of the script by name, whatever its access, found up the class chain.
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            cache[(type, name)] = found;
            return found;
        }

        internal static void Send(MonoBehaviour target, string name, object value = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return;
            ParameterInfo[] parameters = m.GetParameters();
            object[] args = parameters.Length == 0 ? null : new[] { Convert(value, parameters[0].ParameterType) };
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target.gameObject.activeInHierarchy) target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.ToObject(type, System.Convert.ToInt32(value));
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
