// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.SceneManagement):
// only the members Balance calls, plus what a host needs (Engine: scenes, frames, a tap, a key, the label drawn).
// It is not a game engine: it draws nothing and simulates no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static string sceneToLoad;
        internal static float time;
        internal static KeyCode keyUp = KeyCode.None;
        internal static bool tapped;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static bool quit;
        public static string label;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void LoadScene(string name)
        {
            objects.Clear();
            toDestroy.Clear();
            scenes[name]();
        }

        public static void Press(KeyCode key)
        {
            keyUp = key;
        }

        public static void Tap()
        {
            tapped = true;
        }

        internal static IEnumerable<GameObject> Active()
        {
            return objects.Where(o => o.activeInHierarchy);
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Active().SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
        }

        // One frame as Unity runs it: Awake, Start, Update, coroutines, OnGUI, then Destroy and a scene load.
        public static void Frame()
        {
            // A copy made by Instantiate gets its Awake only in the next Frame here; Unity calls
            // Awake during Instantiate itself.
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour behaviour in live.Where(b => b.enabled && !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (MonoBehaviour behaviour in live.Where(b => b.enabled && b.started))
            {
                behaviour.Send("Update");
            }
            foreach (MonoBehaviour behaviour in live)
            {
                behaviour.RunCoroutines();
            }
            foreach (MonoBehaviour behaviour in live.Where(b => b.enabled))
            {
                behaviour.Send("OnGUI");
            }
            foreach (Object obj in toDestroy)
            {
                GameObject gameObject = obj as GameObject;
                if (gameObject != null)
                {
                    gameObject.transform.parent = null;
                    Remove(gameObject);
                }
                else
                {
                    ((Component)obj).gameObject.components.Remove((Component)obj);
                }
            }
            toDestroy.Clear();
            keyUp = KeyCode.None;
            tapped = false;
            time += Time.deltaTime;
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        static void Remove(GameObject gameObject)
        {
            objects.Remove(gameObject);
            foreach (Transform child in gameObject.transform)
            {
                Remove(child.gameObject);
            }
        }
    }

    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.toDestroy.Add(obj);
            }
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be copied here. Unity also takes a component, cloning its
            // whole GameObject and returning the matching component.
            GameObject copy = (original as GameObject).Copy(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy as T;
        }

        public static T[] FindObjectsOfType<T>()
        {
            return Engine.Active().SelectMany(o => o.GetComponents<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform = new Transform();
        internal List<Component> components = new List<Component>();
        bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only sets a flag, and no OnEnable or OnDisable is sent, unlike Unity.
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name)
        {
            return Engine.Active().FirstOrDefault(o => o.name == name);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that was never defined gives null here, unlike Unity, which throws.
            return Engine.Active().FirstOrDefault(o => o.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Active().Where(o => o.tag == tag).ToArray();
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
            copy.tag = tag;
            copy.activeSelf = activeSelf;
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            copy.transform.parent = parent;
            foreach (Component component in components)
            {
                copy.components.Add(component.CopyTo(copy));
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        /// <summary>
        /// position is a plain world-space field, and rotation and localEulerAngles are kept apart
        /// from it. Moving a parent moves no child, and setting one of these fields leaves the
        /// others unchanged, unlike Unity.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localEulerAngles;
        Transform parentTransform;
        List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        class Routine
        {
            public IEnumerator body;
            public string method;
            public float resumeAt;
        }

        internal bool awoken, started;
        List<Routine> routines = new List<Routine>();

        internal override Component CopyTo(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.CopyTo(owner);
            copy.awoken = false;
            copy.started = false;
            copy.routines = new List<Routine>();
            return copy;
        }

        internal void Send(string message)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Begin(new Routine { body = routine });
        }

        public void StartCoroutine(string methodName)
        {
            Begin(new Routine { body = (IEnumerator)GetType().GetMethod(methodName).Invoke(this, null), method = methodName });
        }

        public void StopCoroutine(IEnumerator routine)
        {
            routines.RemoveAll(r => r.body == routine);
        }

        public void StopCoroutine(string methodName)
        {
            routines.RemoveAll(r => r.method == methodName);
        }

        public void StopAllCoroutines()
        {
            routines.Clear();
        }

        public static void print(object message)
        {
            Console.WriteLine(message);
        }

        void Begin(Routine routine)
        {
            routines.Add(routine);
            Advance(routine);
        }

        // Runs a coroutine to its next yield; WaitForSeconds holds it that long, any other yield to the frame's end.
        void Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.resumeAt = Engine.time + (wait == null ? 0f : wait.seconds);
        }

        internal void RunCoroutines()
        {
            foreach (Routine routine in routines.ToList())
            {
                if (routines.Contains(routine) && routine.resumeAt <= Engine.time)
                {
                    Advance(routine);
                }
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        public static Color HSVToRGB(float H, float S, float V)
        {
            float sector = H * 6f;
            int i = (int)sector % 6;
            float f = sector - (int)sector;
            float p = V * (1f - S), q = V * (1f - S * f), t = V * (1f - S * (1f - f));
            switch (i)
            {
                case 0: return new Color(V, t, p, 1f);
                case 1: return new Color(q, V, p, 1f);
                case 2: return new Color(p, V, t, 1f);
                case 3: return new Color(p, q, V, 1f);
                case 4: return new Color(t, p, V, 1f);
                default: return new Color(V, p, q, 1f);
            }
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static float Range(float min, float max)
        {
            // The float range here never reaches max, whereas Unity's float Range can return max
            // itself.
            return min + (float)random.NextDouble() * (max - min);
        }

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Physics
    {
        public static int defaultSolverIterations;
        public static float sleepThreshold;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float sleepThreshold;
    }

    public class BoxCollider : Behaviour
    {
    }

    public class FixedJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public class Collision
    {
    }

    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    // renderer.material is the renderer's own, so a copy gets a material of its own.
    public class Renderer : Component
    {
        public Material material = new Material();

        internal override Component CopyTo(GameObject owner)
        {
            Renderer copy = (Renderer)base.CopyTo(owner);
            copy.material = new Material { name = material.name, color = material.color };
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;

        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;

        public static float deltaTime
        {
            // A fixed 1/60 s per frame, where Unity measures the real time each frame took.
            get { return 1f / 60f; }
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed at 1080 by 1920, whereas Unity reports the actual screen size.
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Balance");

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            // Unity closes the player; here only the flag is set, and the host stops after the
            // current frame.
            Engine.quit = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Application.OpenURL: " + url);
        }
    }

    // Kept in a plain text file under Application.persistentDataPath, a "key=value" line each.
    public static class PlayerPrefs
    {
        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, string> Load()
        {
            if (!File.Exists(FilePath))
            {
                return new Dictionary<string, string>();
            }
            return File.ReadAllLines(FilePath).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
        }

        public static string GetString(string key)
        {
            string value;
            return Load().TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Load();
            prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Each set rewrites the file at once, whereas Unity writes to disk on PlayerPrefs.Save
            // or on quitting.
            File.WriteAllLines(FilePath, prefs.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class AudioClip : Object
    {
    }

    // Plays nothing aloud: it keeps the clip that plays, while the source is enabled.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        bool playing;

        public bool isPlaying
        {
            get { return playing && enabled; }
        }

        public void Play()
        {
            playing = enabled;
        }
    }

    public class Animator : Behaviour
    {
    }

    public class Sprite : Object
    {
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key)
        {
            return Engine.keyUp == key;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Engine.tapped;
        }
    }

    // Nothing is drawn, so a rectangle keeps nothing.
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
        }
    }

    public enum TextAnchor
    {
        UpperLeft
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
            // Draws nothing and keeps only the last text, unlike Unity, which draws each label
            // inside OnGUI.
            Engine.label = text;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Component
    {
        /// <summary>
        /// A plain field that nothing sets on its own, whereas Unity points it at the active
        /// EventSystem.
        /// </summary>
        public static EventSystem current;
        public GameObject currentSelectedGameObject;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadSceneAsync(string sceneName)
        {
            // Returns nothing and swaps the scene at the end of the current Frame, whereas Unity
            // returns an AsyncOperation and loads over later frames.
            Engine.sceneToLoad = sceneName;
        }
    }
}
