// Stand-in for UnityEngine's Behaviour and MonoBehaviour: enabled state, message methods found by name, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool _awake;
        internal bool _live; // OnEnable has run and OnDisable hasn't since

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (value) OnActivated(); else if (_live) { _live = false; Message("OnDisable"); }
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }

        internal override void OnActivated()
        {
            if (_destroyed || !gameObject.activeInHierarchy) return;
            if (!_awake) { _awake = true; Message("Awake"); }
            if (_enabled && !_live && gameObject.activeInHierarchy && !_destroyed)
            {
                _live = true;
                EngineLoop.Register(this);
                Message("OnEnable");
            }
        }

        internal override void OnDeactivated()
        {
            if (!_live) return;
            _live = false;
            Message("OnDisable");
        }

        internal override void OnDestroying()
        {
            OnDeactivated();
            if (_awake) Message("OnDestroy");
        }

        internal virtual void Message(string method, params object[] args) { }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal bool _started;

        // A message method (Awake, Update, OnTriggerEnter...) of this script or a base class, private ones included.
        internal static MethodInfo FindMessage(Type type, string method)
        {
            if (_methods.TryGetValue((type, method), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == method);
            return _methods[(type, method)] = m;
        }

        internal override void Message(string method, params object[] args)
        {
            MethodInfo m = FindMessage(GetType(), method);
            if (m == null) return;
            object result;
            try { result = m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            // Any message method that returns an IEnumerator is run as a coroutine in this stub,
            // Awake and Update included, while Unity runs only some messages, such as Start, as
            // coroutines.
            if (result is IEnumerator routine) StartCoroutine(routine);
        }

        internal override void OnDeactivated()
        {
            base.OnDeactivated();
            if (!gameObject.activeInHierarchy) StopAllCoroutines();
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = FindMessage(GetType(), methodName);
            // A name with no matching method throws here, while Unity logs an error and starts
            // nothing.
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
        }

        /// <summary>
        /// This stub has no check that the object is active, so it starts the routine anyway, while
        /// Unity logs an error and starts no coroutine on an inactive object.
        /// </summary>
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            var co = new Coroutine(this, routine, methodName);
            _coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var co in _coroutines.Where(c => c.MethodName == methodName).ToList()) co.Stop(); }
        public void StopAllCoroutines() { foreach (var co in _coroutines.ToList()) co.Stop(); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // A running coroutine: a stack of nested IEnumerators and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour _owner;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Root;
        internal readonly string MethodName;
        object _waitingFor;
        float _resumeTime;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            _owner = owner;
            Root = routine;
            MethodName = methodName;
            _stack.Push(routine);
        }

        internal void Stop() { Done = true; _owner._coroutines.Remove(this); }

        internal bool WaitsOnRequest { get { return _waitingFor is WWW w && !w.isDone; } }

        // Whether it may go on at this point of the frame (endOfFrame: the frame's last phase).
        internal bool Ready(bool endOfFrame)
        {
            if (Done) return false;
            switch (_waitingFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= _resumeTime;
                case Coroutine c: return !endOfFrame && c.Done;
                case WWW w: return !endOfFrame && w.isDone;
                default: return !endOfFrame;
            }
        }

        internal void Step()
        {
            while (!Done)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (Done) return;
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { Stop(); return; }
                    continue; // the outer routine goes on at once
                }
                _waitingFor = top.Current;
                if (_waitingFor is IEnumerator nested) { _stack.Push(nested); continue; }
                if (_waitingFor is WaitForSeconds w) _resumeTime = Time.time + w.Seconds;
                return;
            }
        }
    }
}
