// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. No rendering and no physics; Host (Host.cs) sends the messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns the bare name, while Unity's Object.ToString adds the type in parentheses after
        /// the name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Host.Clone(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Host.Clone(original, null, null, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Host.Clone(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Host.Clone(original, position, rotation, parent);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Host.Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Any child is detached to the root here, while Unity's DontDestroyOnLoad only acts on
            // root objects and leaves a child in place.
            go.transform.SetParent(null);
            go.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Host.Objects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T t) return t;
                T c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool dontDestroyOnLoad;
        [NonSerialized] internal readonly bool isAsset;

        /// <summary>
        /// A plain field that takes any string, unlike Unity, where assigning a tag that is not
        /// defined throws.
        /// </summary>
        public string tag = "Untagged";

        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Host.makingAssets;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            if (!isAsset) Host.objects.Add(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform)) AddComponent(type);
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return !destroyed && activeSelfValue &&
                       (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            Host.ActiveChanged(this, wasActive);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) return t;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (!isAsset && activeInHierarchy && c is MonoBehaviour mb) Host.Wake(mb);
            return c;
        }

        /// <summary>Calls the named method, private or public, on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A name that no script defines is silently ignored, while Unity's SendMessage logs an
            // error by default when no receiver is found.
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                Host.Call(mb, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only, while Unity's GameObject.Find also takes a
            // slash-separated path.
            return Host.Objects().FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            go.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Toggling enabled sends neither OnEnable nor OnDisable in this stub, unlike Unity. The
        /// flag only gates Start, Update and LateUpdate in Host.Step and the OnEnable sent by
        /// Host.Wake.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        /// <summary>OnEnable was sent and OnDisable not yet, so the two pair up.</summary>
        [NonSerialized] internal bool enableSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return Host.StartCoroutine(this, (IEnumerator)Host.Call(this, methodName, value));
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this);
        }

        /// <summary>Calls the named method, private too, t scaled seconds later.</summary>
        public void Invoke(string methodName, float time)
        {
            Host.Invoke(this, methodName, time);
        }
    }

    /// <summary>
    /// Position and rotation are kept local; world values go through the parents' rotations and
    /// positions (scale is left out of the world position).
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            Host.ActiveChanged(gameObject, wasActive);
        }

        public void SetAsFirstSibling()
        {
            if (parentTransform is null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }

        /// <summary>Finds a child by name; a path such as "a/b" goes down one name at a time.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Plain fields with no layout behind them: setting anchoredPosition or sizeDelta moves or
        /// sizes nothing, unlike Unity's RectTransform.
        /// </summary>
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}
