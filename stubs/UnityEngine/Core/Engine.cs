// Plain stand-in of the Unity engine: the player loop (messages by name, coroutines, Invoke, destroy at end of frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class Invocation
        {
            internal readonly string method;
            internal float time;
            internal readonly float repeat;
            internal Invocation(string method, float time, float repeat) { this.method = method; this.time = time; this.repeat = repeat; }
        }

        static readonly List<Object> strong = new List<Object>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        internal static bool creatingPrefab;
        internal static int deferAwake;
        internal static readonly List<GameObject> deferred = new List<GameObject>();
        internal static bool inEndOfFrame;

        internal static void Register(Object o) { strong.Add(o); }
        internal static IEnumerable<Object> Live() { return strong.Where(o => !o.destroyed).ToList(); }

        // ---------- messages ----------
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            methods[(type, name)] = m;
            return m;
        }

        internal static object Send(MonoBehaviour mb, string name, object arg = null, bool throwIfMissing = false)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
                object result = m.Invoke(m.IsStatic ? null : mb, args);
                if (result is IEnumerator e && name != "StartCoroutine" && !throwIfMissing && mb.gameObject.activeInHierarchy) { mb.StartCoroutine(e); return null; }
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // ---------- life cycle ----------
        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            GameObject go = c.gameObject;
            if (go.isPrefab || !go.activeInHierarchy || deferAwake > 0) return;
            AwakeAndEnable(mb);
        }

        static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.enabledCalled && mb.gameObject.activeInHierarchy && !mb.destroyed) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            mb.enabledCalled = true;
            if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
            Send(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enabledCalled) return;
            mb.enabledCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            if (go.isPrefab || !go.activeInHierarchy) return;
            if (deferAwake > 0) { if (!deferred.Contains(go)) deferred.Add(go); return; }
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) AwakeAndEnable(mb);
            foreach (Transform child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                mb.StopAllCoroutines();
                if (mb.enabled) Disable(mb);
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void RunDeferred()
        {
            var list = deferred.ToList();
            deferred.Clear();
            foreach (GameObject go in list) if (!go.destroyed && (go.transform.parent == null || !list.Contains(go.transform.parent.gameObject))) Activate(go);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add((obj, delay <= 0 ? float.NegativeInfinity : Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                strong.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else { obj.destroyed = true; strong.Remove(obj); }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
                if (active && mb.enabled) Disable(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
                pendingStart.Remove(mb);
            }
            c.destroyed = true;
            strong.Remove(c);
        }

        // ---------- coroutines ----------
        internal static void StartRoutine(Coroutine co)
        {
            running.Add(co);
            Step(co);
        }

        static bool Ready(Coroutine co)
        {
            if (co.finished) return false;
            if (co.endOfFrame) return inEndOfFrame;
            if (inEndOfFrame) return false;
            if (Time.frameCount < co.resumeFrame) return false;
            if (Time.time < co.resumeTime) return false;
            switch (co.waitFor)
            {
                case null: return true;
                case Coroutine other: return other.finished;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        static void Step(Coroutine co)
        {
            co.waitFor = null; co.endOfFrame = false; co.resumeTime = 0f;
            while (!co.finished)
            {
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.Stop(); break; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.Stop(); break; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.Stop(); break; }
                    continue;
                }
                object y = top.Current;
                if (y is CustomYieldInstruction cy)
                {
                    if (!cy.keepWaiting) continue;
                    co.waitFor = cy; co.resumeFrame = Time.frameCount + 1; return;
                }
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.resumeFrame = Time.frameCount + 1;
                switch (y)
                {
                    case WaitForSeconds w: co.resumeTime = Time.time + w.seconds; break;
                    case WaitForEndOfFrame _: co.endOfFrame = true; co.resumeFrame = Time.frameCount; break;
                    case Coroutine other: if (other.finished) continue; co.waitFor = other; break;
                    case AsyncOperation op: if (op.isDone) continue; co.waitFor = op; break;
                }
                return;
            }
            running.Remove(co);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in running.ToList())
            {
                if (co.finished) { running.Remove(co); continue; }
                if (Ready(co)) Step(co);
            }
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in Live().OfType<MonoBehaviour>().Where(m => m.invokes.Count > 0).ToList())
            {
                foreach (Invocation inv in mb.invokes.ToList())
                {
                    if (mb.destroyed || Time.time < inv.time || !mb.invokes.Contains(inv)) continue;
                    if (inv.repeat > 0) inv.time += inv.repeat; else mb.invokes.Remove(inv);
                    if (mb.isActiveAndEnabled || inv.repeat <= 0) Send(mb, inv.method);
                }
            }
        }

        // ---------- the frame ----------
        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return strong.OfType<MonoBehaviour>().Where(m => !m.destroyed && m.enabled && m.awoken && !m.gameObject.isPrefab && m.gameObject.activeInHierarchy).ToList();
        }

        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            UnityHost.Host.RunLater();
            SceneManager.RunPending();
            Input.BeginFrame();
            Physics2D.DetectContacts();
            Input.DispatchMouse();
            foreach (MonoBehaviour mb in pendingStart.ToList())
            {
                pendingStart.Remove(mb);
                if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) { if (!mb.destroyed && !mb.started) pendingStart.Add(mb); continue; }
                mb.started = true;
                Send(mb, "Start");
            }
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
            inEndOfFrame = true;
            try { RunCoroutines(); } finally { inEndOfFrame = false; }
            // Destroy calls are carried out only after the end-of-frame coroutines have run, so
            // those coroutines still see objects destroyed during Update or LateUpdate. Unity
            // destroys such objects before rendering, which is before WaitForEndOfFrame resumes.
            foreach (var d in pendingDestroy.ToList())
            {
                if (Time.time < d.time) continue;
                pendingDestroy.Remove(d);
                if (!d.obj.destroyed) DestroyNow(d.obj);
            }
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in Behaviours()) Send(mb, message, arg);
        }
    }
}
