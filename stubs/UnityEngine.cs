// Stand-in for the Unity engine (UnityEngine, .SceneManagement, .EventSystems, .Events, .UI): not
// Unity, only the types and members the game's scripts call, over a tiny engine that really runs
// them: live objects, prefab copies, scene loads, a fixed-rate frame loop with coroutines, box
// triggers and pointer input. Nothing is drawn or heard: what a player would see or hear is
// printed, one line each. Engine, at the foot, is what the example program uses to do the
// editor's and the player's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

#pragma warning disable CS0660, CS0661
namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        // A destroyed object equals null and tests false, as in the engine.
        public static bool operator ==(Object a, Object b) {
            bool aGone = a is null || a.destroyed, bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        /// <summary>
        /// The stub casts to GameObject, so it only destroys whole objects and destroys them at
        /// once. Unity also destroys components and waits until the end of the frame.
        /// </summary>
        public static void Destroy(Object o) { Engine.destroy((GameObject)o); }
        /// <summary>
        /// Unity keeps only root objects across loads and warns otherwise. This stub marks the
        /// object's root as kept instead.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { Engine.root(o as GameObject ?? ((Component)o).gameObject).kept = true; }
        public static GameObject Instantiate(GameObject original) { return Engine.instantiate(original, original.transform.position, original.transform.rotation); }
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) { return Engine.instantiate(original, position, rotation); }
        public static Object[] FindObjectsOfType(Type type) {
            return Engine.found().SelectMany(g => g.components.Prepend<Object>(g)).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal bool active = true, kept;
        internal List<Component> components = new List<Component>();

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.live.Add(this);
        }
        /// <summary>
        /// Awake is not sent here, unlike Unity's AddComponent on an active object. In the stub it
        /// waits for the next scene load or Instantiate.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() { return (T)Engine.add(this, typeof(T)); }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        /// <summary>
        /// Only a flag is set. OnEnable and OnDisable are never sent, unlike in Unity.
        /// </summary>
        public void SetActive(bool value) { active = value; }
        public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }
        public bool CompareTag(string tag) { return this.tag == tag; }
        public static GameObject Find(string name) { return Engine.found().FirstOrDefault(g => g.name == name); }
        public static GameObject FindWithTag(string tag) { return Engine.found().FirstOrDefault(g => g.tag == tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.found().Where(g => g.tag == tag).ToArray(); }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        internal bool awoken, started;
    }

    /// <summary>
    /// There is no enabled flag. Every script on an active object gets Update, FixedUpdate and
    /// LateUpdate.
    /// </summary>
    public class MonoBehaviour : Component {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { routine.done = true; }
        public Coroutine StartCoroutine(string methodName, object value) {
            Coroutine started = StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, new[] { value }));
            started.methodName = methodName;
            return started;
        }
        // As in the engine, a name stops only what was started by that name.
        public void StopCoroutine(string methodName) {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this && c.methodName == methodName)) {
                c.done = true;
            }
        }
    }

    public class Transform : Component {
        internal Vector3 local;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Quaternion rotation = Quaternion.identity;

        // Children follow their parent's position; rotation and scale are not passed on.
        public Vector3 position {
            get { return parentTransform is null ? local : parentTransform.position + local; }
            set { local = parentTransform is null ? value : value - parentTransform.position; }
        }
        public Transform parent {
            get { return parentTransform; }
            set {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }
        public Transform Find(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
    }

    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t)); }
        public static float Distance(Vector2 a, Vector2 b) { return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    // Kept as the Euler angles it was made from.
    public struct Quaternion {
        /// <summary>
        /// Unlike Unity's Quaternion, with its x, y, z and w unit components, y here holds the
        /// Euler angle in degrees. It reads 180 after Euler(0, 180, 0).
        /// </summary>
        public float x, y, z;
        public static Quaternion identity { get { return Euler(0, 0, 0); } }
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { x = x, y = y, z = z }; }
        public static bool operator ==(Quaternion a, Quaternion b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
    }

    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() { return $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})"; }
    }

    public static class Mathf {
        public const float Infinity = float.PositiveInfinity;
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sign(float f) { return f >= 0 ? 1 : -1; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0, 1); }
    }

    public static class Time {
        /// <summary>
        /// Both values are a fixed 0.02 s. In Unity deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime { get { return Engine.step; } }
        public static float fixedDeltaTime { get { return Engine.step; } }
    }

    public static class Screen {
        /// <summary>
        /// The screen size is fixed here, not read from a display.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Input {
        /// <summary>
        /// Only the left button can ever read as pressed.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }
    }

    public enum CursorMode { Auto }

    public static class Cursor {
        /// <summary>
        /// The hotspot and mode are ignored, and the texture's name is only printed.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { Engine.print($"[cursor] {texture?.name}"); }
    }

    public static class Debug {
        public static void LogWarning(object message) { Engine.print($"[warning] {message}"); }
    }

    public static class Application {
        public static string persistentDataPath;
        public static void Quit() {
            Engine.print("[quit]");
            Engine.quitting = true;
            // Every script on an active object gets OnApplicationQuit at once, and the example
            // program stops reading commands.
            Engine.sendAll("OnApplicationQuit");
        }
    }

    public static class Resources {
        public static Object Load(string path) { return Engine.resources.GetValueOrDefault(path); }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    // Public fields, as the engine's serializer sees them; enums stay numbers.
    public static class JsonUtility {
        /// <summary>
        /// System.Text.Json with fields included also writes public properties and dictionaries,
        /// and skips private [SerializeField] fields. Unity's JsonUtility does the reverse.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj?.GetType() ?? typeof(object), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public class ScriptableObject : Object { }
    public class TextAsset : Object {
        public string text;
        public TextAsset(string text) { this.text = text; }
    }
    // Blank placeholders for art and sound: a name and nothing else.
    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }
    public class Texture2D : Object { public Texture2D(string name) { this.name = name; } }
    public class Sprite : Object { public Sprite(string name) { this.name = name; } }

    public class Coroutine {
        internal Component owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object current;
        internal int yieldFrame;
        internal float resumeAt;
        internal bool done;
    }
    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForFixedUpdate { }

    public class Animator : Component {
        [SerializeField] Dictionary<string, List<(float seconds, string method)>> events = new Dictionary<string, List<(float, string)>>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        Coroutine playing;

        // Playing a state starts its clip's events; a new state cancels the old clip's.
        public void Play(string state) {
            Engine.print($"[anim] {gameObject.name}: {state}");
            if (playing != null) {
                playing.done = true;
            }
            if (events.TryGetValue(state, out var clipEvents)) {
                playing = Engine.startCoroutine(this, fire(clipEvents));
            }
        }
        /// <summary>
        /// The value is only stored. Damping is ignored and no parameter changes which state plays.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { floats[name] = value; }
        internal void addEvent(string state, float seconds, string method) {
            if (!events.ContainsKey(state)) {
                events[state] = new List<(float, string)>();
            }
            events[state].Add((seconds, method));
        }
        IEnumerator fire(List<(float seconds, string method)> clipEvents) {
            float start = Engine.time;
            foreach (var (seconds, method) in clipEvents.OrderBy(e => e.seconds)) {
                while (Engine.time < start + seconds - 0.001f) {
                    yield return null;
                }
                Engine.send(gameObject, method);
            }
        }
    }

    public class AudioSource : Component {
        public AudioClip clip;
        public float volume = 1;
        public void Play() { Engine.print($"[audio] {gameObject.name}: play {clip?.name}"); }
        public void PlayOneShot(AudioClip clip) {
            if (!(clip is null)) {
                Engine.print($"[audio] {gameObject.name}: one-shot {clip.name}");
            }
        }
        public void Stop() { Engine.print($"[audio] {gameObject.name}: stop"); }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float drag;
        /// <summary>
        /// No gravity and no solid contact here. A body only moves by its velocity, which drag
        /// wears down, unlike Unity's default gravity scale of 1.
        /// </summary>
        public Vector2 position { get { return transform.position; } set { transform.position = value; } }
    }

    // A box of this size around the object's position.
    public class Collider2D : Component {
        public bool isTrigger;
        /// <summary>
        /// Size sits on Collider2D itself, and there is no offset or rotation. In Unity size
        /// belongs to BoxCollider2D.
        /// </summary>
        public Vector2 size = new Vector2(1, 1);
    }
    public class BoxCollider2D : Collider2D { }

    public class Camera : Component {
        public float orthographicSize = 5;
        [SerializeField] Color background;
        public Color backgroundColor {
            get { return background; }
            set { background = value; Engine.print($"[camera] {gameObject.name}: background {value}"); }
        }
        public static Camera main {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }
    public class Canvas : Component { }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }

    /// <summary>
    /// The engine itself: live objects, assets, scenes, frames and input. Only the example program
    /// (and its tests) call the public members here, doing what the editor and the player would.
    /// </summary>
    public static class Engine {
        public const float step = 0.02f;
        public static bool quitting { get; internal set; }
        internal static float time;
        internal static int frame;
        internal static bool mouseDown;
        internal static string sceneName = "";
        internal static List<GameObject> live = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<Action> pendingInput = new List<Action>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags anyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static void reset() {
            live.Clear(); coroutines.Clear(); resources.Clear(); scenes.Clear(); pendingInput.Clear(); touching.Clear();
            SceneManager.sceneLoaded = null;
            time = 0; frame = 0; mouseDown = false; quitting = false; sceneName = "";
        }

        // What the editor does: set a serialized field, make an object an asset, register resources,
        // scenes and animation events.
        public static void set(object target, string field, object value) {
            for (Type type = target.GetType(); type != null; type = type.BaseType) {
                FieldInfo info = type.GetField(field, anyInstance);
                if (info != null) {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
        public static void asset(GameObject prefab) {
            live.Remove(prefab);
            foreach (Transform child in prefab.transform.children) {
                asset(child.gameObject);
            }
        }
        public static void addResource(string name, Object resource) {
            resources[name] = resource;
            if (resource is GameObject prefab) {
                asset(prefab);
            }
        }
        public static void addScene(string name, Action build) { scenes[name] = build; }
        public static void addAnimationEvent(Animator animator, string state, float seconds, string method) { animator.addEvent(state, seconds, method); }

        // What the player does: run time, click, hover, pause.
        public static void run(float seconds) {
            for (int i = (int)Math.Round(seconds / step); i > 0 && !quitting; i--) {
                runFrame();
            }
        }
        public static void click(GameObject target, Vector3 worldPosition) {
            mouseDown = true;
            if (target != null) {
                var data = new PointerEventData { pointerCurrentRaycast = new RaycastResult { worldPosition = worldPosition } };
                pendingInput.Add(() => pointer<IPointerClickHandler>(target, h => h.OnPointerClick(data)));
            }
            runFrame();
        }
        public static void enter(GameObject target) { pointer<IPointerEnterHandler>(target, h => h.OnPointerEnter(new PointerEventData())); }
        public static void exit(GameObject target) { pointer<IPointerExitHandler>(target, h => h.OnPointerExit(new PointerEventData())); }
        public static void sendAll(string message, params object[] args) {
            foreach (MonoBehaviour script in scripts()) {
                send(script, message, args);
            }
        }

        static void pointer<T>(GameObject target, Action<T> deliver) {
            foreach (T handler in target.components.OfType<T>().ToList()) {
                guard(() => deliver(handler));
            }
        }

        internal static void print(string line) { Console.WriteLine(line); }

        // A script's exception is printed and the game goes on, as in the engine.
        internal static void guard(Action action) {
            try {
                action();
            } catch (Exception e) {
                if (e is TargetInvocationException && e.InnerException != null) {
                    e = e.InnerException;
                }
                print($"[error] {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n')[0].Trim()}");
            }
        }

        internal static IEnumerable<GameObject> found() { return live.Where(g => g.activeInHierarchy).ToList(); }
        static List<MonoBehaviour> scripts() { return found().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }
        internal static GameObject root(GameObject g) { return g.transform.parent is null ? g : root(g.transform.parent.gameObject); }

        // Messages are found by name on the class and its base classes, private ones too.
        internal static void send(MonoBehaviour script, string message, params object[] args) {
            var key = (script.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method)) {
                for (Type type = script.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType) {
                    method = type.GetMethods(anyInstance).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                messages[key] = method;
            }
            if (method != null && !script.destroyed) {
                guard(() => method.Invoke(script, args));
            }
        }
        internal static void send(GameObject target, string message, params object[] args) {
            foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList()) {
                send(script, message, args);
            }
        }

        internal static Component add(GameObject target, Type type) {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = target;
            target.components.Add(component);
            return component;
        }
        static void awake(Component component) {
            if (!component.awoken) {
                component.awoken = true;
                if (component is MonoBehaviour script) {
                    send(script, "Awake");
                }
            }
        }

        // A live copy: each component with its serialized fields, references inside the prefab
        // pointed at the copy; Awake runs at once, Start before the copy's first Update.
        internal static GameObject instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = clone(original, null, copies);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform))) {
                for (Type type = pair.Key.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType) {
                    foreach (FieldInfo field in type.GetFields(anyInstance).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)))) {
                        object value = field.GetValue(pair.Key);
                        field.SetValue(pair.Value, value is Object o && copies.TryGetValue(o, out Object inCopy) ? inCopy : value);
                    }
                }
            }
            foreach (Component component in copies.Values.OfType<Component>().ToList()) {
                awake(component);
            }
            return copy;
        }
        static GameObject clone(GameObject original, Transform parent, Dictionary<Object, Object> copies) {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            copy.transform.parent = parent;
            copy.transform.local = original.transform.local;
            copy.transform.rotation = original.transform.rotation;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components.Where(c => !(c is Transform))) {
                copies[component] = add(copy, component.GetType());
            }
            foreach (Transform child in original.transform.children) {
                clone(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        internal static void destroy(GameObject target) {
            if (target.destroyed) {
                return;
            }
            foreach (Transform child in target.transform.children.ToList()) {
                destroy(child.gameObject);
            }
            foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>()) {
                send(script, "OnDestroy");
            }
            target.destroyed = true;
            target.components.ForEach(c => c.destroyed = true);
            target.transform.parent?.children.Remove(target.transform);
            live.Remove(target);
        }

        // Everything not kept is destroyed, the scene is built, every new component wakes, then
        // sceneLoaded is raised; Start waits for the next frame.
        internal static void loadScene(string name) {
            foreach (GameObject g in live.ToList().Where(g => !root(g).kept)) {
                destroy(g);
            }
            sceneName = name;
            print($"[scene] {name}");
            scenes[name]();
            foreach (Component component in live.ToList().SelectMany(g => g.components).ToList()) {
                awake(component);
            }
            foreach (Delegate handler in SceneManager.sceneLoaded?.GetInvocationList() ?? new Delegate[0]) {
                guard(() => ((Events.UnityAction<Scene, LoadSceneMode>)handler)(SceneManager.GetActiveScene(), LoadSceneMode.Single));
            }
        }

        internal static Coroutine startCoroutine(Component owner, IEnumerator routine) {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            advance(coroutine);
            return coroutine;
        }
        static void advance(Coroutine coroutine) {
            bool more = false;
            guard(() => more = coroutine.routine.MoveNext());
            if (!more) {
                coroutine.done = true;
                return;
            }
            coroutine.current = coroutine.routine.Current;
            coroutine.yieldFrame = frame;
            if (coroutine.current is WaitForSeconds wait) {
                coroutine.resumeAt = time + wait.seconds;
            }
        }
        static void resume(bool fixedStep) {
            foreach (Coroutine c in coroutines.ToList()) {
                if (c.done || c.yieldFrame >= frame || (c.current is WaitForFixedUpdate) != fixedStep) {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) {
                    c.done = true;
                } else if (!(c.current is WaitForSeconds) || time >= c.resumeAt - 0.001f) {
                    advance(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void physics() {
            foreach (Rigidbody2D body in found().SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList()) {
                body.position += body.velocity * step;
                body.velocity = body.velocity * (1 / (1 + step * body.drag));
            }
            List<Collider2D> colliders = found().SelectMany(g => g.components.OfType<Collider2D>()).ToList();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    bool counts = (a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null);
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    if (!counts || Math.Abs(pa.x - pb.x) * 2 >= a.size.x + b.size.x || Math.Abs(pa.y - pb.y) * 2 >= a.size.y + b.size.y) {
                        // Separation only forgets the pair. OnTriggerExit2D and OnTriggerStay2D
                        // are never sent, unlike in Unity.
                        touching.Remove((a, b));
                    } else if (touching.Add((a, b))) {
                        send(a.gameObject, "OnTriggerEnter2D", b);
                        send(b.gameObject, "OnTriggerEnter2D", a);
                    }
                }
            }
        }

        static void runFrame() {
            frame++;
            time += step;
            foreach (MonoBehaviour script in scripts().Where(s => s.awoken && !s.started)) {
                script.started = true;
                send(script, "Start");
            }
            everyStarted("FixedUpdate");
            physics();
            resume(true);
            List<Action> input = pendingInput.ToList();
            pendingInput.Clear();
            input.ForEach(guard);
            everyStarted("Update");
            resume(false);
            everyStarted("LateUpdate");
            mouseDown = false;
        }
        static void everyStarted(string message) {
            foreach (MonoBehaviour script in scripts().Where(s => s.started)) {
                send(script, message);
            }
        }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
    }
    public enum LoadSceneMode { Single }
    public static class SceneManager {
        public static Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return new Scene { name = Engine.sceneName }; }
        /// <summary>
        /// The scene is replaced at once, within the call. Unity completes LoadScene in the next
        /// frame.
        /// </summary>
        public static void LoadScene(string sceneName) { Engine.loadScene(sceneName); }
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public class UnityEvent {
        UnityAction listeners;
        public void AddListener(UnityAction listener) { listeners += listener; }
        public void Invoke() { listeners?.Invoke(); }
    }
}

namespace UnityEngine.EventSystems {
    public struct RaycastResult {
        public Vector3 worldPosition;
    }
    public class PointerEventData {
        public RaycastResult pointerCurrentRaycast;
    }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.UI {
    public class Text : Component {
        [SerializeField] string shown;
        public string text {
            get { return shown; }
            set { shown = value; Engine.print($"[text] {gameObject.name}: {value}"); }
        }
    }
    public class Image : Component {
        [SerializeField] Sprite shown;
        public Sprite sprite {
            get { return shown; }
            set { shown = value; Engine.print($"[image] {gameObject.name}: {value?.name}"); }
        }
    }
    public class Button : MonoBehaviour, IPointerClickHandler {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }
    }
}
