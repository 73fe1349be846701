// Stand-in for Unity's object model: Object with its fake null, GameObject, components, MonoBehaviour,
// ScriptableObject and Instantiate. Written from the calls in src/; the frames that drive it are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object CloneShallow()
        {
            var c = (Object)MemberwiseClone();
            c.id = ++nextId;
            return c;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => Clone(original, parent, instantiateInWorldSpace, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Clone(original, parent, true, (position, rotation));

        static T Clone<T>(T original, Transform parent, bool worldStays, (Vector3, Quaternion)? place) where T : Object
        {
            // Only GameObjects and components can be copied here; any other Object, such as a
            // ScriptableObject, fails this cast and throws. Unity copies those as well.
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(source, map);
            copy.name += "(Clone)";
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)).ToList())
                Remap(c, map);
            copy.transform.SetParent(parent, worldStays);
            if (place.HasValue)
            {
                copy.transform.position = place.Value.Item1;
                copy.transform.rotation = place.Value.Item2;
            }
            return (T)map[original];
        }

        /// <summary>Copies the hierarchy; components are copied in the order they were made, so they start in it.</summary>
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var sources = src.Descendants(true).ToList();
            foreach (var g in sources)
            {
                var go = (GameObject)g.CloneShallow();
                go.dontDestroy = go.wasActive = false;
                map[g] = go;
                Engine.gameObjects.Add(go);
            }
            foreach (var c in sources.SelectMany(g => g.components).OrderBy(c => c.id).ToList())
            {
                // MemberwiseClone copies every field, private and non-serialized ones included. In
                // a Unity copy, only serialized fields are carried over and the rest start at
                // their initial values.
                var cc = (Component)c.CloneShallow();
                cc.go = (GameObject)map[c.go];
                cc.OnCloned();
                map[c] = cc;
                if (cc is MonoBehaviour mb) Engine.behaviours.Add(mb);
            }
            foreach (var g in sources)
            {
                var go = (GameObject)map[g];
                go.components = g.components.Select(c => (Component)map[c]).ToList();
                go.transform = (Transform)map[g.transform];
                go.transform.parentTransform = g == src ? null : (Transform)map[g.transform.parent];
                go.transform.parentTransform?.children.Add(go.transform);
            }
            return (GameObject)map[src];
        }

        static object RemapValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o:
                    return map.TryGetValue(o, out var m) ? m : o;
                case UnityEventBase e:
                    return e.CloneRemapped(map);
                case Array a when typeof(Object).IsAssignableFrom(a.GetType().GetElementType()):
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(RemapValue(na.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in l) nl.Add(RemapValue(item, map));
                    return nl;
            }
            return v;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsValueType && !f.IsInitOnly)
                    {
                        var v = f.GetValue(c);
                        if (v != null) f.SetValue(c, RemapValue(v, map));
                    }
        }

        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Here a call on a child marks its whole root hierarchy. Unity applies
            // DontDestroyOnLoad only to root objects and just logs a warning for a child.
            go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.gameObjects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, wasActive, dontDestroy;
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.gameObjects.Add(this);
            transform = (Transform)AddComponentInternal(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var t in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(t);
            Engine.RefreshActive(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            activeSelfValue = value;
            Engine.RefreshActive(this);
        }

        Component AddComponentInternal(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            components.Add(c);
            foreach (var req in t.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(req.type) == null) AddComponentInternal(req.type);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                for (var bt = t; bt != typeof(MonoBehaviour); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                            f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
            return c;
        }

        public Component AddComponent(Type t)
        {
            var c = AddComponentInternal(t);
            if (c is Behaviour b && activeInHierarchy) Engine.Wake(b);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var g in child.gameObject.Descendants(includeInactive))
                    yield return g;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        /// <summary>
        /// The name is matched whole here. Unity also treats a name containing '/' as a path down
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.gameObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        internal virtual void OnCloned() { }

        public Component GetComponent(Type t) => go.GetComponent(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        /// <summary>
        /// This stub searches inactive objects on the way up as well. Unity's overload without
        /// includeInactive returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T c) return c;
            return default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) =>
            go.Descendants(includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed && t.IsInstanceOfType(c)).ToArray();
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool awoken, started, onEnableSent;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObject.activeInHierarchy)
                {
                    if (value) Engine.Wake(this);
                    else Engine.SendDisable(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledValue && !destroyed && gameObject.activeInHierarchy;

        internal override void OnCloned()
        {
            awoken = started = onEnableSent = false;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            return StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.InvokeEntry(this, methodName, time, -1));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.InvokeEntry(this, methodName, time, repeatRate));
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs here. Unity's CreateInstance also calls the new object's Awake
        /// and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}
