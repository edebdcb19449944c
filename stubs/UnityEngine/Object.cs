// Stand-in for the Unity engine: the object model (Object, Component, Behaviour, MonoBehaviour, ScriptableObject, GameObject).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        public virtual string name { get => _name; set => _name = value; }
        internal bool destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is GameObject g ? g : (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.sceneData = SceneManager.DontDestroy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Cloner.Clone(original, null, position, rotation, true);
            return copy;
        }
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, default, default, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, default, default, false);

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in Engine.objects)
            {
                if (!go.Alive || !go.live || !go.activeInHierarchy || !go.scene.isLoaded) continue;
                foreach (var c in go.components)
                    if (c is T t) list.Add(t);
                if (go is T tg) list.Add(tg);
            }
            return list.ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object { var a = FindObjectsOfType<T>(); return a.Length > 0 ? a[0] : null; }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, onEnabled, started;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (go == null || !go.live) return;
                if (value) Engine.Activate(this); else Engine.Deactivate(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// No Awake or OnEnable is sent to the new instance here, unlike Unity, which calls both
        /// when it creates a ScriptableObject.
        /// </summary>
        internal static ScriptableObject CreateInstance(Type t)
        {
            var so = (ScriptableObject)Activator.CreateInstance(t, true);
            so.name = "";
            return so;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal SceneData sceneData;
        internal bool live;               // false while being built (scene, copy) or for prefabs
        internal Engine.BuildContext ctx;
        bool _activeSelf = true;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform { go = this };
            components.Add(t);
            Engine.Register(this);
        }

        internal bool Alive => !destroyed;
        public Transform transform => (Transform)components[0];
        public Scene scene => new Scene(transform.root.gameObject.sceneData);
        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity rejects a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag { get => _tag; set => _tag = value; }
        /// <summary>
        /// Any int is stored as the layer here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            if (!live) { _activeSelf = value; return; }
            bool was = activeInHierarchy;
            if (!value) { _activeSelf = false; if (was) Engine.DeactivateTree(this); }
            else { _activeSelf = true; if (activeInHierarchy) Engine.ActivateTree(this); }
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in components) if (c is T t) l.Add(t);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            var a = GetComponentsInChildren<T>(false);
            return a.Length > 0 ? a[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, l, includeInactive);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> l, bool inactive)
        {
            if (!inactive && !g.activeInHierarchy) return;
            foreach (var c in g.components) if (c is T t) l.Add(t);
            foreach (Transform ch in g.transform.children) Collect(ch.gameObject, l, inactive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// Attributes such as RequireComponent are not read here, so no required component is added
        /// alongside, as Unity would do.
        /// </summary>
        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is Transform nt)
            {   // a RectTransform replaces the plain Transform, keeping its place in the hierarchy
                var old = transform;
                nt.go = this;
                nt.CopyFrom(old);
                components[0] = nt;
                return nt;
            }
            c.go = this;
            components.Add(c);
            if (c is Behaviour b) Engine.Added(b);
            return c;
        }

        /// <summary>
        /// Only the object's own name is compared here, so a path such as "Parent/Child", which
        /// Unity's Find resolves through the hierarchy, matches nothing.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.objects)
                if (go.Alive && go.live && go.name == name && go.activeInHierarchy && go.scene.isLoaded)
                    return go;
            return null;
        }
    }
}
