// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): the members that src/ calls,
// plus a plain frame step for the host (EngineLoop). No physics, rendering, sound or animation state machine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => (a ? a : null) is Object x ? ReferenceEquals(x, b ? b : null) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            return Clone(original, parent, go => { go.transform.position = position; go.transform.rotation = rotation; });
        }

        // Clones the whole hierarchy the Unity way; beforeAwake lets the host (Photon) set up the clone before it wakes.
        internal static T Clone<T>(T original, Transform parent, Action<GameObject> beforeAwake) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneObject(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, map);
            copy.transform.Attach(parent);
            beforeAwake?.Invoke(copy);
            EngineLoop.Add(copy);
            return (T)map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false) { tag = source.tag, active = source.active };
            copy.transform.CopyFrom(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneObject(child.gameObject, map).transform.Attach(copy.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            // Only public fields are copied here. Unity also copies private fields marked
            // [SerializeField]. Unity also does not carry plain delegate fields over into the
            // clone, as this stub does.
            foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (!f.IsInitOnly && Serialized(f.FieldType))
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static bool Serialized(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && Serialized(t.GetElementType())) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]))
            || (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace == null) || typeof(Delegate).IsAssignableFrom(t) || typeof(Events.UnityEvent).IsAssignableFrom(t);

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
                case string _: return value;
                case Delegate d: return d.Target is Object t && map.TryGetValue(t, out Object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
            }
            if (value.GetType().IsValueType) return value;
            object copy = Activator.CreateInstance(value.GetType());
            CopyFields(value, copy, map);
            return copy;
        }

        public static void Destroy(Object obj) => EngineLoop.endOfFrame.Add(() => EngineLoop.DestroyNow(obj));
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name = "GameObject") : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            if (inScene && !EngineLoop.prefabMode) EngineLoop.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here. Unity also calls OnEnable or OnDisable on the object's
        /// behaviours, and calls Awake on any that were never woken when the object first becomes
        /// active.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (EngineLoop.objects.Contains(this) && !EngineLoop.loading) EngineLoop.Wake(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Here the object's own component is returned even when the object is inactive. Unity
        /// returns components only from active objects unless told to include inactive ones.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponent<T>() is T t ? t
            : transform.children.Where(c => c.gameObject.active).Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// A message that no behaviour declares is silently ignored here, whereas Unity's default
        /// SendMessage logs an error for it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
                EngineLoop.Call(m, methodName, value);
        }

        /// <summary>
        /// Names are compared whole here, while Unity treats a name containing '/' as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => EngineLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineLoop.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            EngineLoop.coroutines.Add(co);
            co.MoveNext();
            return co;
        }
        public static void print(object message) => Console.WriteLine(message);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;
        internal bool done;
        internal void MoveNext()
        {
            done = !routine.MoveNext();
            // Any yielded value other than WaitForSeconds, a nested Coroutine included, waits only
            // until the next Step. Unity waits for a nested coroutine to finish.
            wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // 2D only: positions add up through the parents; rotation is an angle about z.
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // The parents' rotation and localScale play no part in the world position here. In
            // Unity both turn and scale the child's offset.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }
        public Vector3 right
        {
            get => rotation * new Vector3(1, 0, 0);
            set => rotation = Quaternion.Euler(0, 0, (float)(Math.Atan2(value.y, value.x) * 180 / Math.PI));
        }
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                Attach(value);
                position = world;
            }
        }
        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
        public Transform GetChild(int index) => children[index];
        public void SetAsFirstSibling()
        {
            // On a root object parentTransform is null and this throws, whereas Unity moves the
            // root to the top of the scene's order.
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }
        internal virtual void CopyFrom(Transform t)
        {
            localPosition = t.localPosition;
            localScale = t.localScale;
            rotation = t.rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = value; }
        /// <summary>
        /// Rotation, scale and anchors are ignored here, while Unity's corners include them. Both
        /// give bottom-left, top-left, top-right, bottom-right in that order.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Vector3 min = position - new Vector3(pivot.x * sizeDelta.x, pivot.y * sizeDelta.y, 0);
            corners[0] = min;
            corners[1] = min + new Vector3(0, sizeDelta.y, 0);
            corners[2] = min + new Vector3(sizeDelta.x, sizeDelta.y, 0);
            corners[3] = min + new Vector3(sizeDelta.x, 0, 0);
        }
        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            pivot = ((RectTransform)t).pivot;
            sizeDelta = ((RectTransform)t).sizeDelta;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The world point comes back unchanged whatever the camera. Unity projects it through the
        /// given camera, and only with no camera takes the point's x and y as screen coordinates.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;
    }

    public struct Rect
    {
        public Vector2 position, size;
        public Rect(Vector2 position, Vector2 size) { this.position = position; this.size = size; }
        public bool Overlaps(Rect other) => other.position.x + other.size.x > position.x && other.position.x < position.x + size.x
            && other.position.y + other.size.y > position.y && other.position.y < position.y + size.y;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object o) => o is Vector2 v && this == v;
        public override int GetHashCode() => (x, y).GetHashCode();
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector3 Normalize(Vector3 v) => v.normalized;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        public float z;
        public static Quaternion identity => new Quaternion();
        /// <summary>
        /// x and y are dropped, so only a turn about z is kept, unlike Unity.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { z = z };
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            double a = q.z * Math.PI / 180;
            return new Vector3((float)(v.x * Math.Cos(a) - v.y * Math.Sin(a)), (float)(v.x * Math.Sin(a) + v.y * Math.Cos(a)), v.z);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color c) => $"{(int)(c.r * 255):X2}{(int)(c.g * 255):X2}{(int)(c.b * 255):X2}";
    }

    public class Camera : Behaviour { }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public int sortingOrder;
    }

    // Holds the parameters only: the host plays the states (OnStateCallBack) itself.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public readonly List<string> triggers = new List<string>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0;
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() { }
    }

    public class Collider2D : Behaviour { }

    public class Collision2D { }

    public static class Resources
    {
        public static readonly Dictionary<string, Func<Object>> assets = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        public static T Load<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue(path, out Object asset) && assets.TryGetValue(path, out Func<Object> make))
            {
                bool wasPrefabMode = EngineLoop.prefabMode;
                EngineLoop.prefabMode = true;
                try { loaded[path] = asset = make(); } finally { EngineLoop.prefabMode = wasPrefabMode; }
            }
            return asset as T;
        }
    }

    // The host's side of the engine: scenes by name, the frame step, end-of-frame destroys and scene loads.
    public static class EngineLoop
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string sceneName;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Action> endOfFrame = new List<Action>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static bool prefabMode, loading;

        internal static void Add(GameObject root)
        {
            var all = new List<GameObject>();
            Collect(root, all);
            objects.AddRange(all);
            if (!loading) WakeAll(all);
        }
        static void WakeAll(List<GameObject> all)
        {
            foreach (GameObject o in all)
                foreach (Component c in o.components.ToList()) Wake(c);
        }
        static void Collect(GameObject o, List<GameObject> all)
        {
            all.Add(o);
            foreach (Transform t in o.transform.children) Collect(t.gameObject, all);
        }
        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour m && m.gameObject.activeInHierarchy) Call(m, "Awake", null);
        }

        internal static void Call(MonoBehaviour m, string methodName, object value)
        {
            for (Type t = m.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (method == null) continue;
                object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
                try { method.Invoke(m, args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                return;
            }
        }

        public static void LoadScene(string name) => endOfFrame.Add(() =>
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(o);
            coroutines.Clear();
            sceneName = name;
            loading = true;
            try { scenes[name](); } finally { loading = false; }
            WakeAll(objects.ToList());
        });

        // One frame: Photon's answers, Start then Update of each live behaviour, coroutines, then the end of the frame.
        public static void Step(float deltaTime = 0.02f)
        {
            Time.deltaTime = deltaTime;
            var answers = nextFrame.ToList();
            nextFrame.Clear();
            answers.ForEach(a => a());
            foreach (MonoBehaviour m in Live<MonoBehaviour>().ToList())
            {
                if (!m.enabled || !m.gameObject.activeInHierarchy) continue;
                // Start runs just before this behaviour's first Update within the same loop, so
                // one behaviour's Update can run before another's Start in a frame. Unity runs
                // every pending Start before any Update of that frame.
                if (!m.started) { m.started = true; Call(m, "Start", null); }
                Call(m, "Update", null);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.owner.destroyed || (co.wait -= deltaTime) > 0) continue;
                co.MoveNext();
            }
            coroutines.RemoveAll(co => co.done || co.owner.destroyed);
            var late = endOfFrame.ToList();
            endOfFrame.Clear();
            late.ForEach(a => a());
        }

        public static IEnumerable<T> Live<T>() => objects.SelectMany(o => o.components.OfType<T>());

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null)
            {
                obj.destroyed = true;
                (obj as Component)?.gameObject.components.Remove((Component)obj);
                return;
            }
            foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            go.transform.Attach(null);
            objects.Remove(go);
        }

        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            endOfFrame.Clear();
            nextFrame.Clear();
            Input.axes.Clear();
            sceneName = null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineLoop.LoadScene(sceneName);
    }
}
