// Stand-in for the Unity engine's player loop. Host is not Unity API: it is the host-side class
// with which the example and the tests drive the engine (scenes, prefabs, frames, input, physics
// contacts). The game's code never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static bool makingAssets;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float at, int frame)> invokes = new List<(MonoBehaviour, string, float, int)>();
        private static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static int? pendingScene;
        internal static int frameCount;

        /// <summary>Set by Application.Quit; the host loop stops on it.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Clears the scene, the assets, time, input and PlayerPrefs.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            scenes.Clear();
            prefabs.Clear();
            Resources.placeholders.Clear();
            PlayerPrefs.DeleteAll();
            pendingScene = null;
            frameCount = 0;
            QuitRequested = false;
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Input.Clear();
        }

        /// <summary>Builds an asset (a prefab): it lives outside the scene and gets no messages.</summary>
        public static GameObject Asset(Func<GameObject> build)
        {
            bool outer = makingAssets;
            makingAssets = true;
            try { return build(); }
            finally { makingAssets = outer; }
        }

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefabs[path] = prefab;
        }

        public static void RegisterScene(int index, Action build)
        {
            scenes[index] = build;
        }

        /// <summary>Mouse button 0 goes down in the next frame.</summary>
        public static void Click()
        {
            Input.mouseDown = true;
        }

        /// <summary>The key goes down in the next frame.</summary>
        public static void Press(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        /// <summary>A contact between two colliders: each object gets OnCollisionEnter about the other.</summary>
        public static void Collide(Collider a, Collider b, Vector3 point)
        {
            a.SendMessage("OnCollisionEnter", new Collision(b, point));
            b.SendMessage("OnCollisionEnter", new Collision(a, point));
        }

        /// <summary>A trigger overlap: each object gets OnTriggerEnter with the other collider.</summary>
        public static void Trigger(Collider a, Collider b)
        {
            a.SendMessage("OnTriggerEnter", b);
            b.SendMessage("OnTriggerEnter", a);
        }

        /// <summary>Runs frames of dt seconds for the given span, or until Application.Quit.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0; t < seconds && !QuitRequested; t += dt) Step(dt);
        }

        /// <summary>One frame: Start, Update, coroutines and Invoke timers, LateUpdate, destroys, scene load.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;

            foreach (MonoBehaviour mb in Live())
            {
                if (mb.started || !Live(mb)) continue;
                mb.started = true;
                Call(mb, "Start", null);
            }
            // Only Start, Update and LateUpdate are driven here. FixedUpdate is never sent, while
            // Unity calls it on its fixed physics timestep, so code placed in FixedUpdate never
            // runs under this loop.
            foreach (MonoBehaviour mb in Live()) if (mb.started && Live(mb)) Call(mb, "Update", null);
            foreach (Coroutine c in coroutines.ToList()) c.Advance();
            coroutines.RemoveAll(c => c.done);
            foreach (var inv in invokes.ToList())
            {
                if (Time.time < inv.at || frameCount <= inv.frame) continue;
                invokes.Remove(inv);
                if (inv.owner != null) Call(inv.owner, inv.method, null);
            }
            foreach (MonoBehaviour mb in Live()) if (mb.started && Live(mb)) Call(mb, "LateUpdate", null);
            foreach (var d in destroys.ToList())
            {
                if (Time.time < d.at) continue;
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingScene is int index)
            {
                pendingScene = null;
                foreach (GameObject go in objects.ToList())
                {
                    if (go.transform.parent is null && !go.dontDestroyOnLoad) DestroyNow(go);
                }
                Debug.Log("Scene " + index + " loaded.");
                scenes[index]();
            }
            Input.Clear();
        }

        internal static IEnumerable<GameObject> Objects()
        {
            return objects.Where(go => !go.destroyed).ToList();
        }

        private static List<MonoBehaviour> Live()
        {
            return objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        private static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Calls a method by name with no argument or with the one given, as Unity's messages do.</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg };
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed && !mb.enableSent)
            {
                mb.enableSent = true;
                Call(mb, "OnEnable", null);
            }
        }

        /// <summary>Sends Awake/OnEnable or OnDisable down the tree when its active state changed.</summary>
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || go.activeInHierarchy == wasActive) return;
            if (wasActive) Disable(go);
            else Enable(go);
        }

        private static void Enable(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (go.activeInHierarchy) Wake(mb);
            }
            foreach (AudioSource source in go.components.OfType<AudioSource>())
            {
                if (source.enabled && source.playOnAwake && source.clip != null) source.Play();
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) Enable(child.gameObject);
            }
        }

        private static void Disable(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                StopCoroutines(mb);
                if (!mb.enableSent) continue;
                mb.enableSent = false;
                Call(mb, "OnDisable", null);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) Disable(child.gameObject);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            destroys.Add((obj, Time.time + t));
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Disable(go);
                go.transform.SetParentQuiet(null);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    if (mb.enableSent) Call(mb, "OnDisable", null);
                    if (mb.awoken) Call(mb, "OnDestroy", null);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) MarkDestroyed(child.gameObject);
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>())
            {
                StopCoroutines(mb);
                if (mb.awoken) Call(mb, "OnDestroy", null);
            }
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void SetParentQuiet(this Transform t, Transform p)
        {
            t.parent?.children.Remove(t);
            t.parentTransform = p;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            c.MoveNext();
            if (!c.done) coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner)) c.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add((owner, method, Time.time + time, frameCount));
        }

        #region Instantiate

        /// <summary>
        /// Clones the GameObject tree of original: public and [SerializeField] fields of scripts and
        /// all fields of engine components are copied, and references into the tree point at the clones.
        /// </summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            clone.activeSelfValue = false;
            if (parent != null) clone.transform.SetParent(parent, false);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            clone.SetActive(source.activeSelf);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            clone.tag = source.tag;
            clone.activeSelfValue = source.activeSelfValue;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParentQuiet(clone.transform);
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Host).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map));
                }
            }
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Events.UnityEventBase e:
                    return e.CloneFor(d => d.Target is Object target && map.TryGetValue(target, out Object t)
                        ? Delegate.CreateDelegate(d.GetType(), t, d.Method) : d);
                case Array a:
                    Array array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(CloneValue(array.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CloneValue(item, map));
                    return copy;
                // Any other reference is returned as is, so a plain class instance or a Dictionary
                // held in a copied field ends up shared by the original and the clone. Unity
                // deep-copies plain Serializable class fields and does not copy Dictionary fields
                // at all. References to objects of the tree nested inside such values are not
                // remapped here either.
                default:
                    return value;
            }
        }

        #endregion
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private object wait;
        private int frame;
        private float until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Advance()
        {
            if (done) return;
            if (owner == null)
            {
                done = true;
                return;
            }
            bool ready;
            switch (wait)
            {
                case WaitForSeconds w:
                    ready = Time.time >= until;
                    break;
                case WaitForSecondsRealtime w:
                    ready = Time.unscaledTime >= until;
                    break;
                case WaitUntil w:
                    ready = w.predicate();
                    break;
                // A yielded Coroutine falls here too, so the routine resumes on the next frame
                // whether or not the inner coroutine has finished, while Unity waits for a yielded
                // Coroutine to end. Any other yielded value, null included, likewise waits one
                // frame.
                default:
                    ready = Host.frameCount > frame;
                    break;
            }
            if (ready) MoveNext();
        }

        internal void MoveNext()
        {
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            wait = routine.Current;
            frame = Host.frameCount;
            if (wait is WaitForSeconds s) until = Time.time + s.seconds;
            if (wait is WaitForSecondsRealtime r) until = Time.unscaledTime + r.seconds;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// In Unity, WaitForSecondsRealtime and WaitUntil derive from CustomYieldInstruction and can be
    /// enumerated themselves. Here these two derive from nothing and only act when yielded inside a
    /// coroutine, where Coroutine.Advance recognises them by type.
    /// </summary>
    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }
}
