// Stand-in for the Unity engine (not Unity itself): object identity, GameObjects, components and transforms.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal virtual Object CloneObject() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, Time.time + t);
        }

        public static Object Instantiate(Object original) { return Instantiate<Object>(original); }
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return (T)(Object)Engine.Clone(go);
            // Copying a component here duplicates only that component object, which still points
            // at the same GameObject and is not added to its component list; Unity instead clones
            // the whole GameObject and returns the matching component of the copy.
            Object copy = original.CloneObject();
            copy.destroyed = false;
            return (T)copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.Objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components) if (c is T t) return t;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool isPrefab;
        [NonSerialized] private bool active = true;
        [NonSerialized] private Transform ownTransform;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            ownTransform = rect ? new RectTransform() : new Transform();
            ownTransform.owner = this;
            components.Add(ownTransform);
            Engine.Register(this);
        }

        public Transform transform { get { return ownTransform; } }
        public bool activeSelf { get { return active; } }
        internal bool activeInHierarchy
        {
            get
            {
                for (Transform t = ownTransform; t != null; t = t.parentTransform)
                    if (!t.owner.active || t.owner.destroyed) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value) Engine.Activated(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            c.OnAdded();
            if (c is MonoBehaviour mb) Engine.AddBehaviour(mb);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components) if (!c.destroyed && c is T t) return t;
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that was never defined simply gives null in this stub, unlike Unity, which
            // throws.
            foreach (var go in Engine.Objects) if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } }
        public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
        internal virtual void OnAdded() { }
    }

    /// <summary>
    /// This Behaviour has no enabled flag, unlike Unity's, so a behaviour cannot be switched off on
    /// its own.
    /// </summary>
    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((System.Collections.IEnumerator)m.Invoke(this, null));
        }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvokes(this); }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] private Vector3 local;
        [SerializeField] private Vector3 scale = new Vector3(1, 1, 1);
        [SerializeField] private Vector3 rightAxis = new Vector3(1, 0, 0);

        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale); }
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

        public Vector3 position
        {
            get { return parentTransform == null ? local : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, local); }
            set { local = parentTransform == null ? value : Div(value - parentTransform.position, parentTransform.lossyScale); }
        }
        public Vector3 localPosition { get { return local; } set { local = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        /// <summary>
        /// Forward is fixed at world +z here, while Unity derives it from the transform's rotation.
        /// </summary>
        public Vector3 forward { get { return new Vector3(0, 0, 1); } }
        /// <summary>
        /// Setting right only stores the vector and moves or turns nothing, while Unity rotates the
        /// transform to match it.
        /// </summary>
        public Vector3 right { get { return rightAxis; } set { rightAxis = value; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position, worldScale = lossyScale;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                scale = value == null ? worldScale : Div(worldScale, value.lossyScale);
                position = world;
            }
        }
    }

    public class RectTransform : Transform { }
}
