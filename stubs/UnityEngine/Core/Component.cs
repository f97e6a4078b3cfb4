// Plain stand-in of the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject owner;
        internal void Attach(GameObject go) { owner = go; }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner != null ? owner.name : base.name; } set { if (owner != null) owner.name = value; else base.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken)
                {
                    if (value) Engine.Enable(mb); else Engine.Disable(mb);
                }
            }
        }
        internal void SetEnabledSilently(bool value) { isEnabled = value; }
        public bool isActiveAndEnabled { get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledCalled, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, null);
            coroutines.Add(co);
            Engine.StartRoutine(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            object result = Engine.Send(this, methodName, value, true);
            if (!(result is IEnumerator e)) return null;
            Coroutine co = StartCoroutine(e);
            if (co != null) co.methodName = methodName;
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.Root == routine) c.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop();
        }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { invokes.Add(new Engine.Invocation(methodName, Time.time + time, -1f)); }
        public void CancelInvoke() { invokes.Clear(); }
    }
}
