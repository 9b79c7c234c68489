// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): the objects, the
// lifecycle and the frame loop that the host program drives, with nothing drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        internal virtual bool alive => true;

        public static implicit operator bool(Object obj) => obj != null && obj.alive;

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, original.transform.rotation);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Copy(original, null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Wake(clone);
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject clone = (GameObject)original.MemberwiseClone();
            // Components are copied field by field, so lists and references in the copy still
            // point at the original's instances; Unity copies serialized lists and redirects
            // references inside the copied hierarchy to the copy's own objects.
            clone.components = original.components.Select(c => c.Clone(clone)).ToList();
            clone.transform = (Transform)clone.components[0];
            clone.transform.children = new List<Transform>();
            clone.transform.parent = parent;
            Engine.objects.Add(clone);
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, clone.transform);
            }
            return clone;
        }

        /// <summary>
        /// The object goes at once and no OnDestroy is called, unlike Unity, which destroys at the
        /// end of the frame and calls OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.destroyed = true;
                Engine.objects.Remove(gameObject);
                foreach (Transform child in gameObject.transform.children)
                {
                    Destroy(child.gameObject);
                }
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
            gameObject.kept = true;
            foreach (Transform child in gameObject.transform.children)
            {
                DontDestroyOnLoad(child.gameObject);
            }
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool kept;
        internal bool destroyed;
        bool active = true;

        /// <summary>
        /// Components added here are not woken, so their Awake waits for a scene load, SetActive or
        /// AddComponent; Unity runs Awake as each is added.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = (Transform)Add(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                Add(type);
            }
        }

        internal override bool alive => !destroyed;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal IEnumerable<Component> all => components.ToList();

        /// <summary>
        /// Only Awake runs on activation; Unity also calls OnEnable and OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            Engine.Wake(this);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public static GameObject Find(string name)
        {
            return Engine.sceneObjects.FirstOrDefault(o => o.name == name);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Add(typeof(T));
            Engine.Wake(this);
            return component;
        }

        Component Add(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal override bool alive => gameObject && gameObject.components.Contains(this);
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }

        internal virtual Component Clone(GameObject owner)
        {
            Component clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            return clone;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal override Component Clone(GameObject owner)
        {
            MonoBehaviour clone = (MonoBehaviour)base.Clone(owner);
            clone.awoken = clone.started = false;
            return clone;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            Engine.coroutines.Remove(coroutine);
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(InvokeAfter(methodName, time));
        }

        IEnumerator InvokeAfter(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Transform : Component
    {
        /// <summary>
        /// Position, rotation and scale are kept per object only, so moving a parent leaves its
        /// children in place, unlike Unity.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            float yaw = MathF.Atan2(direction.x, direction.z);
            float pitch = -MathF.Atan2(direction.y, MathF.Sqrt(direction.x * direction.x + direction.z * direction.z));
            rotation = Quaternion.Euler(new Vector3(pitch, yaw, 0) * (180f / MathF.PI));
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeTime;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    /// <summary>
    /// What the host calls in Unity's place: it names the scene builder and the PlayerPrefs file,
    /// runs the frames and presses keys.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static int sceneToLoad = -1;
        static Action<int> buildScene;
        static bool building;
        static int frame;
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> sceneObjects => objects.Where(o => o.activeInHierarchy).ToList();

        public static void Start(Action<int> sceneBuilder, string prefsFile)
        {
            buildScene = sceneBuilder;
            PlayerPrefs.Open(prefsFile);
        }

        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        public static void Step(float deltaTime)
        {
            frame++;
            Input.keysDown = pressed;
            pressed = new HashSet<KeyCode>();
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // No FixedUpdate runs in this loop, although Unity calls it on the clock set by
            // Time.fixedDeltaTime.
            List<MonoBehaviour> behaviours = sceneObjects.SelectMany(o => o.all).OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            Run(behaviours, "Update");
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.frame < frame && coroutine.resumeTime <= Time.time)
                {
                    Resume(coroutine);
                }
            }
            Run(behaviours, "LateUpdate");
            DG.Tweening.ShortcutExtensions.Update(deltaTime);
            if (sceneToLoad >= 0)
            {
                Load();
            }
        }

        static void Run(List<MonoBehaviour> behaviours, string methodName)
        {
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b && b.gameObject.activeInHierarchy))
            {
                Call(behaviour, methodName);
            }
        }

        static void Load()
        {
            int index = sceneToLoad;
            sceneToLoad = -1;
            foreach (GameObject gameObject in objects.Where(o => !o.kept && o.transform.parent == null).ToList())
            {
                Object.Destroy(gameObject);
            }
            building = true;
            buildScene(index);
            building = false;
            foreach (GameObject gameObject in objects.Where(o => o.transform.parent == null).ToList())
            {
                Wake(gameObject);
            }
        }

        internal static void Wake(GameObject gameObject)
        {
            if (building || !gameObject.activeInHierarchy || gameObject.destroyed)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.all.OfType<MonoBehaviour>().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                Wake(child.gameObject);
            }
        }

        internal static void Resume(Coroutine coroutine)
        {
            if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy || !coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            object instruction = coroutine.routine.Current;
            coroutine.frame = frame;
            // Any other yielded value, a nested IEnumerator or Coroutine included, waits one frame
            // here; Unity runs such a routine to its end first.
            coroutine.resumeTime = Time.time + ((instruction as WaitForSeconds)?.seconds ?? (instruction as WaitForSecondsRealtime)?.seconds ?? 0);
        }

        internal static void Call(MonoBehaviour behaviour, string methodName)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                method = methods[(type, methodName)] = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            }
            // A Start returning IEnumerator is called and its result dropped, so its body never
            // runs; Unity runs it as a coroutine.
            method?.Invoke(behaviour, null);
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode
    {
        A,
        B,
        Q
    }

    public static class Input
    {
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        internal static void Open(string path)
        {
            file = path;
            values = new Dictionary<string, object>();
            if (path != null && File.Exists(path))
            {
                foreach (KeyValuePair<string, JsonElement> pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
                {
                    values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
                }
            }
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.GetValueOrDefault(key) as int? ?? 0;
        public static string GetString(string key) => values.GetValueOrDefault(key) as string ?? "";
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        /// <summary>
        /// Each change is written to the file at once; Unity writes PlayerPrefs to disk on Save or
        /// at quit.
        /// </summary>
        static void Set(string key, object value)
        {
            values[key] = value;
            if (file != null)
            {
                File.WriteAllText(file, JsonSerializer.Serialize(values));
            }
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            // System.Text.Json also writes public properties and dictionaries, which JsonUtility
            // skips, and leaves out private [SerializeField] fields, which JsonUtility writes.
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions { IncludeFields = true, WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            // Never returns maxInclusive, as NextDouble stays below 1, whereas Unity's float Range
            // can.
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public class Collider : Component
    {
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // Only the distance to each collider's object position counts, not its shape or size,
            // and only one Collider per active object; Unity tests collider volumes against the
            // sphere.
            return Engine.sceneObjects.Select(o => o.GetComponent<Collider>()).Where(c => c != null && Vector3.Distance(c.transform.position, position) <= radius).ToArray();
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Enabled is not checked; Unity returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.sceneObjects.Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed here; Unity reports the current screen height in pixels.
        /// </summary>
        public static int height = 1920;
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        LinuxPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        /// <summary>
        /// A trigger stays set, as no state machine runs; in Unity a trigger resets when a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.GetValueOrDefault(name);

        internal override Component Clone(GameObject owner)
        {
            Animator clone = (Animator)base.Clone(owner);
            clone.parameters = new Dictionary<string, bool>(parameters);
            return clone;
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);

        internal Material Copy()
        {
            Material copy = (Material)MemberwiseClone();
            copy.floats = new Dictionary<string, float>(floats);
            return copy;
        }
    }

    public class SkinnedMeshRenderer : Behaviour
    {
        public Mesh sharedMesh;
        public Material material = new Material();

        internal override Component Clone(GameObject owner)
        {
            SkinnedMeshRenderer clone = (SkinnedMeshRenderer)base.Clone(owner);
            clone.material = material.Copy();
            return clone;
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class Texture : Object
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}
