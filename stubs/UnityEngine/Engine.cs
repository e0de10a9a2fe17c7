// Plain stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): the frame loop,
// messages sent by name, coroutines, scenes, time, input and the application's services, written
// from the scripts' calls. It is not Unity's code; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// What the host needs to play the engine's part: register the scenes' builders, mark a prefab,
    /// release a key and run frames.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static List<GameObject> _objects = new List<GameObject>();
        internal static bool _loading;
        private static List<Coroutine> _routines = new List<Coroutine>();
        private static List<Object> _toDestroy = new List<Object>();
        private static Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static HashSet<KeyCode> _keysReleased = new HashSet<KeyCode>();
        private static string _nextScene;

        public static bool quitRequested;

        public static void RegisterScene(string name, Action build) => _scenes[name] = build;

        /// <summary>
        /// Takes the object out of the scene: it gets no messages and is only copied by Instantiate.
        /// </summary>
        public static void MakePrefab(GameObject prefab)
        {
            foreach (GameObject go in prefab.Tree())
            {
                go._asset = true;
                _objects.Remove(go);
            }
        }

        public static void ReleaseKey(KeyCode key) => _keysReleased.Add(key);

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            Time.frameCount++;
            // Every frame lasts a fixed sixtieth of a second, scaled by timeScale, unlike Unity,
            // whose deltaTime is the measured time of the last frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input._keysUp = _keysReleased;
            _keysReleased = new HashSet<KeyCode>();

            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b._started))
            {
                behaviour._started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                Send(behaviour, "Update");
            }
            Resume(false);
            Resume(true);

            foreach (Object o in _toDestroy.ToList())
            {
                DestroyNow(o);
            }
            _toDestroy.Clear();
            Input._keysUp = new HashSet<KeyCode>();

            if (_nextScene != null)
            {
                string scene = _nextScene;
                _nextScene = null;
                foreach (GameObject go in _objects.Where(g => g.transform.parent == null && !g._keep).ToList())
                {
                    DestroyNow(go);
                }
                Load(_scenes[scene]);
            }
        }

        internal static void LoadScene(string name) => _nextScene = name;

        /// <summary>
        /// Builds objects as a scene load does: their fields are set before any Awake runs.
        /// </summary>
        internal static void Load(Action build)
        {
            int from = _objects.Count;
            bool outer = _loading;
            _loading = true;
            try
            {
                build();
            }
            finally
            {
                _loading = outer;
            }
            if (!outer)
            {
                foreach (GameObject go in _objects.Skip(from).Where(g => g.activeInHierarchy).ToList())
                {
                    go._components.ToList().ForEach(Enable);
                }
            }
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            foreach (Component component in original._components.Where(c => !(c is Transform)))
            {
                var clone = (Component)component.Clone();
                clone.gameObject = copy;
                clone._awoken = clone._started = false;
                copy._components.Add(clone);
            }
            foreach (Transform child in original.transform._children)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }

        internal static IEnumerable<Component> ActiveComponents() => _objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g._components);

        internal static Object Find(Type type) => ActiveComponents().FirstOrDefault(c => type.IsInstanceOfType(c) && c);

        internal static void Destroy(Object o)
        {
            if (o)
            {
                _toDestroy.Add(o);
            }
        }

        private static void DestroyNow(Object o)
        {
            if (!o)
            {
                return;
            }
            if (o is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    ActiveChanged(go, false);
                }
                foreach (GameObject part in go.Tree())
                {
                    part._destroyed = true;
                    _objects.Remove(part);
                }
                go.transform.SetParent(null);
            }
            else if (o is Component c)
            {
                if (c.gameObject.activeInHierarchy)
                {
                    Disable(c);
                }
                c.gameObject._components.Remove(c);
            }
            o._destroyed = true;
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (_loading || go._asset)
            {
                return;
            }
            foreach (Component component in go._components.ToList())
            {
                if (active)
                {
                    Enable(component);
                }
                else
                {
                    Disable(component);
                }
            }
            foreach (Transform child in go.transform._children.Where(t => t.gameObject.activeSelf).ToList())
            {
                ActiveChanged(child.gameObject, active);
            }
        }

        internal static void Enable(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                if (!behaviour._awoken)
                {
                    behaviour._awoken = true;
                    Send(behaviour, "Awake");
                }
                if (behaviour.enabled)
                {
                    Send(behaviour, "OnEnable");
                }
            }
        }

        private static void Disable(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                if (behaviour._awoken && behaviour.enabled)
                {
                    Send(behaviour, "OnDisable");
                }
                _routines.RemoveAll(r => r.owner == behaviour);
            }
        }

        private static List<MonoBehaviour> Behaviours() => ActiveComponents().OfType<MonoBehaviour>().Where(b => b.enabled && b).ToList();

        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            if (!_methods.TryGetValue((type, name, parameters), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                }
                _methods[(type, name, parameters)] = method;
            }
            return method;
        }

        /// <summary>
        /// Calls the named method if the behaviour has one, as the engine's messages do; an exception
        /// is logged and the game goes on.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string name, params object[] args)
        {
            MethodInfo method = Method(behaviour.GetType(), name, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                if (method.Invoke(behaviour, args) is IEnumerator routine)
                {
                    StartCoroutine(behaviour, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine };
            _routines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                _routines.Remove(coroutine);
                return;
            }
            coroutine.frame = Time.frameCount;
            coroutine.wait = coroutine.routine.Current;
            coroutine.until = Time.time + ((coroutine.wait as WaitForSeconds)?._seconds ?? 0f);
        }

        private static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in _routines.ToList())
            {
                bool ready = c.wait is WaitForEndOfFrame ? endOfFrame : !endOfFrame && c.frame < Time.frameCount && Time.time >= c.until && !(c.wait is CustomYieldInstruction y && y.keepWaiting);
                if (ready && _routines.Contains(c))
                {
                    Step(c);
                }
            }
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                Send(behaviour, "OnApplicationQuit");
            }
            quitRequested = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float until;
        internal int frame;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
        public static float time;
        public static int frameCount;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();

        public static bool GetKeyUp(KeyCode key) => _keysUp.Contains(key);
    }

    public enum RuntimePlatform { Android, WebGLPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// The Engine frame loop never reads this, so frames keep the fixed FrameTime whatever is
        /// set, unlike Unity, which paces its frames to it.
        /// </summary>
        public static int targetFrameRate = -1;

        /// <summary>
        /// A setting: the host points it at its data folder.
        /// </summary>
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "data");

        /// <summary>
        /// This is fixed at Android here, while Unity reports the platform the game is actually
        /// running on.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;

        /// <summary>
        /// This is read once, when the class is first used, so later network changes go unseen,
        /// unlike Unity, which checks each time it is read.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        /// <summary>
        /// This only writes the address to the console, while Unity opens it in the device's
        /// browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL " + url);

        /// <summary>
        /// This writes to the console, sends OnApplicationQuit and sets quitRequested, but it does
        /// not end the process, unlike a Unity player, which closes.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Engine.Quit();
        }
    }

    public static class Screen
    {
        public static int width;
        public static int height;
        public static float dpi;

        /// <summary>
        /// The fullscreen argument is ignored here, unlike Unity, which also switches the display
        /// mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This is the memory the .NET runtime reports as available to its collector, in megabytes,
        /// rather than the installed device memory that Unity reports.
        /// </summary>
        public static int systemMemorySize = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);

        public static string operatingSystem = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>
    /// Kept in PlayerPrefs.json under persistentDataPath.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _file;

        private static Dictionary<string, string> Values()
        {
            string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (file != _file)
            {
                _file = file;
                _values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
            }
            return _values;
        }

        public static void SetString(string key, string value) => Values()[key] = value;

        public static string GetString(string key, string defaultValue) => Values().TryGetValue(key, out string value) ? value : defaultValue;

        /// <summary>
        /// Only this call writes the file, while Unity also writes the preferences on its own when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            string json = JsonSerializer.Serialize(Values());
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(_file, json);
        }
    }

    /// <summary>
    /// Loads a file under the Resources folder beside the program, found by its name without the
    /// extension; null when there is none.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Nothing is read from the matching file: a match gives a new object that carries only the
        /// name, unlike Unity, which loads the asset's content.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            bool found = Directory.Exists(folder) && Directory.EnumerateFiles(folder, Path.GetFileName(path) + ".*").Any();
            return found ? new T { name = Path.GetFileName(path) } : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads at the end of the frame: the objects not kept by DontDestroyOnLoad go, and the
        /// scene's registered builder makes the new ones.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
