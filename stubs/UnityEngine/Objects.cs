// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, behaviours and
// transforms, with the messages the engine sends by reflection. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b) {
            if (!a || !b) return !a == !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public override bool Equals(object o) {
            return o is Object other ? this == other : o == null && !this;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        public static Object Instantiate(Object original) {
            return instantiate(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            return instantiate(original, t => { t.localPosition = position; t.localRotation = rotation; });
        }

        // Copies the hierarchy and each component's public fields, places the copy, then calls Awake.
        static Object instantiate(Object original, Action<Transform> place) {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var awake = new List<MonoBehaviour>();
            GameObject copy = source.copy(awake);
            copy.name = source.name + "(Clone)";
            if (place != null) place(copy.transform);
            foreach (MonoBehaviour b in awake) b.invoke("Awake");
            return original is GameObject ? copy : copy.GetComponent(original.GetType());
        }

        // Deferred to the end of the frame, as in Unity.
        public static void Destroy(Object obj) {
            GameObject go = obj as GameObject;
            // A component given to Destroy is ignored in this stub; Unity removes that component
            // from its object.
            if (go) PlayerLoop.destroyQueue.Add(go);
        }

        public static T[] FindObjectsOfType<T>() where T : Component {
            return PlayerLoop.objects.Where(o => o.inScene).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;

        public GameObject(string name) {
            this.name = name;
            transform = new Transform();
            attach(transform);
            PlayerLoop.objects.Add(this);
        }

        // Prefabs, and everything under them, are assets: no messages, no tag search.
        internal bool inScene {
            get {
                Transform t = transform;
                while (t.parent != null) t = t.parent;
                return !destroyed && !t.gameObject.isAsset;
            }
        }

        void attach(Component c) {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) PlayerLoop.behaviours.Add(b);
        }

        public T AddComponent<T>() where T : Component {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            attach(c);
            if (c is MonoBehaviour b && inScene) b.invoke("Awake");
            return c;
        }

        public T GetComponent<T>() where T : Component {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type) {
            return components.Find(type.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>() where T : Component {
            return transform.GetComponentInChildren<T>();
        }

        public void SendMessage(string methodName, object value) {
            // A method that no component has is skipped silently in this stub. By default, Unity's
            // SendMessage logs an error when nothing receives the message.
            foreach (Component c in components.ToArray()) c.invoke(methodName, value);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) {
            // A tag that no object carries gives an empty array, and a tag that is not defined is
            // never checked; Unity throws for a tag missing from its tag list.
            return PlayerLoop.objects.Where(o => o.tag == tag && o.inScene).ToArray();
        }

        internal GameObject copy(List<MonoBehaviour> awake) {
            var go = new GameObject(name) { tag = tag };
            go.transform.localPosition = transform.localPosition;
            go.transform.localRotation = transform.localRotation;
            go.transform.localScale = transform.localScale;
            foreach (Component c in components) {
                if (c is Transform) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                    // Only public fields are copied, each as it stands, so a field holding an
                    // object of the copied hierarchy still points at the original. Unity also
                    // copies serialized private fields and redirects such references to the
                    // clones.
                    f.SetValue(clone, f.GetValue(c));
                }
                go.attach(clone);
                if (clone is MonoBehaviour b) awake.Add(b);
            }
            foreach (Transform child in transform.children) child.gameObject.copy(awake).transform.parent = go.transform;
            return go;
        }
    }

    public class Component : Object {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public AudioSource audio {
            get { return GetComponent<AudioSource>(); }
        }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // This object first, then its children depth first.
        public T[] GetComponentsInChildren<T>() where T : Component {
            var found = new List<T>();
            collect(transform, found);
            return found.ToArray();
        }

        static void collect<T>(Transform t, List<T> found) where T : Component {
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children) collect(child, found);
        }

        // Calls a method by name, public or not, giving missing arguments their defaults.
        internal void invoke(string methodName, params object[] args) {
            Type type = GetType();
            if (!methods.TryGetValue((type, methodName), out MethodInfo m)) {
                for (Type t = type; m == null && t != null; t = t.BaseType) {
                    m = t.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                }
                methods[(type, methodName)] = m;
            }
            if (m == null) return;
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) values[i] = i < args.Length ? args[i] : ps[i].DefaultValue;
            try {
                m.Invoke(this, values);
            } catch (TargetInvocationException e) {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class MonoBehaviour : Component {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            return PlayerLoop.start(this, routine);
        }

        public void StopAllCoroutines() {
            foreach (Coroutine c in PlayerLoop.coroutines) if (c.owner == this) c.done = true;
        }
    }

    public class Transform : Component, IEnumerable {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent {
            get { return _parent; }
            set {
                if (_parent != null) _parent.children.Remove(this);
                // The local position, rotation and scale are kept in this stub, so the world ones
                // change. Unity's parent setter keeps the world ones instead.
                _parent = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Quaternion rotation {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 position {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
        }

        public Vector3 lossyScale {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 point) {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return _parent == null ? p : _parent.TransformPoint(p);
        }

        public IEnumerator GetEnumerator() {
            return children.ToArray().GetEnumerator();
        }
    }
}
