// Stand-in for Unity, which is not rebuilt: the player that runs the frames, reads typed commands
// for input and prints what a player would see or hear, with time, input, scenes and quitting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        internal const float FrameStep = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int sceneToLoad = -1;
        internal static bool building;
        internal static float realTime;
        internal static Vector3 mouse;
        internal static bool mouseDown;
        internal static KeyCode? keyDown;
        private static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool quitting;

        /// <summary>
        /// Loads a pending scene, then runs one command a line until the input ends or the game
        /// quits.
        /// </summary>
        public static void Run(TextReader input)
        {
            quitting = false;
            LoadPending();
            string line;
            while (!quitting && (line = input.ReadLine()) != null)
            {
                Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
        }

        private static void Command(string[] words)
        {
            if (words.Length == 0)
            {
                return;
            }
            string argument = string.Join(" ", words.Skip(1));
            float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
            switch (words[0])
            {
                case "wait" when numbers.Length == 1 && !float.IsNaN(numbers[0]):
                    for (int i = Math.Max(1, (int)Math.Round(numbers[0] / FrameStep)); i > 0 && !quitting; i--)
                    {
                        Frame();
                    }
                    break;
                case "click":
                    GameObject.Find(argument)?.GetComponent<Button>()?.OnPointerClick(new PointerEventData());
                    Frame();
                    break;
                case "hover":
                    GameObject.Find(argument)?.components.OfType<IPointerEnterHandler>().ToList().ForEach(h => h.OnPointerEnter(new PointerEventData()));
                    Frame();
                    break;
                case "leave":
                    GameObject.Find(argument)?.components.OfType<IPointerExitHandler>().ToList().ForEach(h => h.OnPointerExit(new PointerEventData()));
                    Frame();
                    break;
                case "key" when Enum.TryParse(argument, true, out KeyCode key):
                    keyDown = key;
                    Frame();
                    break;
                case "mouse" when numbers.Length == 2 && !numbers.Any(float.IsNaN):
                    mouse = new Vector3(numbers[0], numbers[1], 0);
                    Frame();
                    break;
                case "press":
                    mouseDown = true;
                    Frame();
                    break;
                case "look":
                    Frame();
                    foreach (GameObject o in objects.Where(o => o.activeInHierarchy))
                    {
                        Console.WriteLine($"{o.name} at {o.transform.position} turned {o.transform.rotation} scaled {o.transform.localScale}");
                    }
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("unknown command: " + string.Join(" ", words));
                    break;
            }
        }

        /// <summary>
        /// One frame in Unity's order: pending Starts, trigger events, Updates, coroutines; a
        /// scene asked for in the frame loads at its end.
        /// </summary>
        private static void Frame()
        {
            realTime += FrameStep;
            for (int i = 0; i < pendingStarts.Count; i++)
            {
                MonoBehaviour m = pendingStarts[i];
                if (m.destroyed || (m.enabled && m.gameObject.activeInHierarchy))
                {
                    pendingStarts.RemoveAt(i--);
                    m.started = !m.destroyed;
                    if (m.started)
                    {
                        Send(m, "Start");
                    }
                }
            }
            Triggers();
            foreach (MonoBehaviour m in objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                if (m.started && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy)
                {
                    // In Unity an exception thrown from Update is logged and the other scripts
                    // still run; this stub passes the exception on uncaught (DoNotWrapExceptions),
                    // which ends the frame.
                    Send(m, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                coroutine.done |= coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy;
                coroutine.wait -= Time.deltaTime;
                if (!coroutine.done && coroutine.wait <= 0.0001f)
                {
                    coroutine.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
            mouseDown = false;
            keyDown = null;
            LoadPending();
        }

        /// <summary>
        /// A scene asked for is built at once and its first frame runs.
        /// </summary>
        private static void LoadPending()
        {
            if (sceneToLoad < 0)
            {
                return;
            }
            int index = sceneToLoad;
            sceneToLoad = -1;
            foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList())
            {
                Object.Destroy(o);
            }
            pendingStarts.Clear();
            coroutines.Clear();
            touching.Clear();
            building = true;
            scenes[index]();
            building = false;
            foreach (GameObject o in objects.Where(o => o.activeInHierarchy).ToList())
            {
                Activate(o, true);
            }
            Print($"scene {index} loaded");
            Frame();
        }

        internal static IEnumerable<Collider> Colliders() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled);

        /// <summary>
        /// Pairs of colliders whose bounds overlap get OnTriggerEnter once, then OnTriggerStay each
        /// frame, then OnTriggerExit when they part.
        /// </summary>
        private static void Triggers()
        {
            List<Collider> colliders = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    // Unity raises trigger messages only when a collider is a trigger and a
                    // Rigidbody is involved; this stub fires them for any two overlapping boxes on
                    // different objects.
                    if (colliders[i].gameObject != colliders[j].gameObject && colliders[i].bounds.Intersects(colliders[j].bounds))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var pair in now)
            {
                Touch(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            foreach (var pair in touching.Where(p => !now.Contains(p) && colliders.Contains(p.Item1) && colliders.Contains(p.Item2)))
            {
                Touch(pair, "OnTriggerExit");
            }
            touching = now;
        }

        private static void Touch((Collider a, Collider b) pair, string message)
        {
            foreach (MonoBehaviour m in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Send(m, message, pair.b);
            }
            foreach (MonoBehaviour m in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Send(m, message, pair.a);
            }
        }

        internal static void Activate(GameObject o, bool active)
        {
            if (building)
            {
                return;
            }
            foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToList())
            {
                if (active)
                {
                    Enable(m);
                }
                else if (m.awoken && m.enabled)
                {
                    Send(m, "OnDisable");
                }
            }
        }

        internal static void Enable(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Send(m, "Awake");
            }
            if (m.enabled)
            {
                Send(m, "OnEnable");
            }
            if (!m.started && !pendingStarts.Contains(m))
            {
                pendingStarts.Add(m);
            }
        }

        /// <summary>
        /// Calls the script's method of that name, private or not, as Unity does.
        /// </summary>
        internal static void Send(MonoBehaviour m, string message, params object[] arguments)
        {
            if (!messages.TryGetValue((m.GetType(), message), out MethodInfo method))
            {
                method = m.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(m.GetType(), message)] = method;
            }
            method?.Invoke(m, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutine.Step();
            if (!coroutine.done)
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        /// <summary>
        /// Prints a change that a player sees or hears; nothing while a scene is being built.
        /// </summary>
        internal static void Print(string line)
        {
            if (!building)
            {
                Console.WriteLine(line);
            }
        }

        internal static void SetText(Component label, ref string current, string value)
        {
            if (value != current)
            {
                Print($"{label.name}: {value?.Replace('\n', ' ')}");
            }
            current = value;
        }

        internal static string Format(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

        internal static void Quit()
        {
            Print("quit");
            quitting = true;
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;

        /// <summary>
        /// deltaTime here is always 0.02 times the time scale; in Unity it is the measured length
        /// of the last frame.
        /// </summary>
        public static float deltaTime => Player.FrameStep * timeScale;
    }

    /// <summary>
    /// Only Space is defined, so any other key name is rejected by the key command; Unity's KeyCode
    /// lists every key.
    /// </summary>
    public enum KeyCode
    {
        Space = 32,
    }

    /// <summary>
    /// A key or button press is down for the one frame after it.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition => Player.mouse;

        public static bool GetKeyDown(KeyCode key) => Player.keyDown == key;

        /// <summary>
        /// Only button 0 can ever read as down; in Unity buttons 1 and 2 work as well.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Player.mouseDown;
    }

    public static class Application
    {
        public static void Quit() => Player.Quit();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The build settings' list: the host registers the code that builds each scene.
        /// </summary>
        public static void AddScene(int buildIndex, System.Action build) => Player.scenes[buildIndex] = build;

        /// <summary>
        /// At the end of the frame, destroys the scene's objects and builds that scene again.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Player.sceneToLoad = sceneBuildIndex;
    }
}
