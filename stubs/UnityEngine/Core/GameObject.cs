// Plain stand-in of the Unity engine: GameObject (components, hierarchy, tags, active state, look-ups).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Scene sceneRef;
        internal bool isPrefab;
        bool active = true;
        Transform trans;

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool detached)
        {
            this.name = name;
            trans = new Transform();
            trans.Attach(this);
            components.Add(trans);
            isPrefab = Engine.creatingPrefab;
            if (!detached && !isPrefab) MoveToScene(SceneManager.GetActiveScene());
            Engine.Register(this);
        }

        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Scene scene { get { return sceneRef; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && active && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was && !activeInHierarchy) Engine.Deactivate(this);
            else if (!was && activeInHierarchy) Engine.Activate(this);
        }
        internal void SetActiveSilently(bool value) { active = value; }

        internal void UseRectTransform()
        {
            if (trans is RectTransform) return;
            var rt = new RectTransform();
            rt.Attach(this);
            rt.TakeOver(trans);
            components[components.IndexOf(trans)] = rt;
            trans = rt;
        }

        internal void MoveToScene(Scene s)
        {
            sceneRef = s;
            foreach (Transform c in trans.children) c.gameObject.MoveToScene(s);
        }

        internal Component AttachComponent(Type type)
        {
            if (type == typeof(RectTransform)) { UseRectTransform(); return trans; }
            if (type == typeof(Transform)) return trans;
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type need in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            Serializer.FillDefaults(c);
            components.Add(c);
            Engine.Register(c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            Component c = AttachComponent(type);
            Engine.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T GetComponent<T>() { return (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            result.AddRange(go.GetComponents<T>());
            foreach (Transform c in go.trans.children.ToList()) Collect(c.gameObject, includeInactive, result);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = trans; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && !(c is Object o && o == null)) return c;
            }
            return default(T);
        }

        /// <summary>
        /// Nothing is logged when no component has the method. Unity's SendMessage, whose default
        /// option requires a receiver, logs an error in that case.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var mb in GetComponents<MonoBehaviour>()) Engine.Send(mb, methodName, value);
        }

        internal static IEnumerable<GameObject> Scene() { return Engine.Live().OfType<GameObject>().Where(g => !g.isPrefab); }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in Scene().Where(g => g.trans.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    Transform t = root.trans.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return root;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Scene().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// A tag that is not defined gives an empty array here, while Unity throws for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Scene().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }
}
