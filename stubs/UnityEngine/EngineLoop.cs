// Stand-in for the Unity engine's player loop: runs the frames (Start, FixedUpdate and the bodies' step, Update,
// coroutines, LateUpdate, end of frame, destruction) for the host and the tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> _pendingDestroys = new List<KeyValuePair<Object, float>>();
        static float _fixedAccumulator;

        internal static void Register(Behaviour b)
        {
            if (b is MonoBehaviour m && !_behaviours.Contains(m)) _behaviours.Add(m);
        }

        // Runs one frame of deltaTime seconds.
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            var live = Live();
            foreach (var b in live.Where(b => !b._started)) { if (b._live) { b._started = true; b.Message("Start"); } }
            for (_fixedAccumulator += deltaTime; _fixedAccumulator >= Time.fixedDeltaTime; _fixedAccumulator -= Time.fixedDeltaTime)
            {
                foreach (var b in Live()) if (b._started) b.Message("FixedUpdate");
                Rigidbody.Simulate(Time.fixedDeltaTime);
            }
            foreach (var b in Live()) if (b._started) b.Message("Update");
            StepCoroutines(false);
            foreach (var b in Live()) if (b._started) b.Message("LateUpdate");
            StepCoroutines(true);
            Input.EndFrame();
            foreach (var pending in _pendingDestroys.Where(p => p.Value <= Time.time).ToList())
            {
                _pendingDestroys.Remove(pending);
                DestroyNow(pending.Key);
            }
            _behaviours.RemoveAll(b => b._destroyed);
        }

        public static void RunFrames(int count, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < count; i++) RunFrame(deltaTime);
        }

        static List<MonoBehaviour> Live() { return _behaviours.Where(b => b._live && !b._destroyed).ToList(); }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var b in _behaviours.ToList())
                foreach (var co in b._coroutines.ToList())
                    if (co.Ready(endOfFrame)) co.Step();
        }

        // Sends a message (OnTriggerEnter, OnCollisionEnter, an animation event...) to every script on the object.
        public static void SendMessage(GameObject target, string method, params object[] args)
        {
            foreach (var b in target.GetComponents<Behaviour>().Where(b => b.isActiveAndEnabled)) b.Message(method, args);
        }

        internal static void DestroyAtEndOfFrame(Object obj) { DestroyAt(obj, float.NegativeInfinity); }
        internal static void DestroyAt(Object obj, float time) { _pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                foreach (var node in g.Tree().ToList())
                    foreach (var c in node._components.ToList()) c.OnDestroying();
                foreach (var node in g.Tree().ToList())
                {
                    node._destroyed = true;
                    foreach (var c in node._components) c._destroyed = true;
                }
                if (g.transform.parent != null) g.transform.parent.Children.Remove(g.transform);
                GameObject.Roots.Remove(g);
            }
            else if (obj is Component c)
            {
                c.OnDestroying();
                c._destroyed = true;
                c.gameObject.RemoveComponent(c);
            }
            else obj._destroyed = true;
        }

        // Clears the scene (for tests): destroys every root object and resets the clock.
        public static void Reset()
        {
            foreach (var g in GameObject.Roots.ToList()) DestroyNow(g);
            _behaviours.Clear();
            _pendingDestroys.Clear();
            _fixedAccumulator = 0f;
            Time.Reset();
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset() { time = deltaTime = unscaledDeltaTime = 0f; frameCount = 0; timeScale = 1f; }
    }
}
