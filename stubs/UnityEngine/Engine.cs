// A stand-in for the Unity engine: the frame loop, scene loading, time, input, cursor, application
// and console. Engine, SceneManager.AddScene and Input.SetFrame are for the host, which builds the
// scenes, feeds the input and runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loaded, building;
        /// <summary>0 between frames, 1 while a frame runs, 2 at its end.</summary>
        internal static int phase;
        internal static int frame;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<Behaviour> Behaviours(bool started) =>
            objects.ToList().SelectMany(go => go.components.ToList()).OfType<Behaviour>().Where(b => b.awakened && b.started == started);

        /// <summary>Calls a message method of the engine's on one behaviour, as the engine does: its
        /// exception is written out and the frame goes on.</summary>
        internal static void Send(Behaviour b, string message, object argument = null)
        {
            if (!methods.TryGetValue((b.GetType(), message), out MethodInfo m))
                methods[(b.GetType(), message)] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void Awake(List<GameObject> wakers)
        {
            foreach (Behaviour b in wakers.Where(go => go.activeInHierarchy).SelectMany(go => go.components.ToList()).OfType<Behaviour>())
                if (!b.awakened && !b.destroyed)
                {
                    b.awakened = true;
                    Send(b, "Awake");
                }
        }

        static void Each(string message, bool started = true)
        {
            foreach (Behaviour b in Behaviours(started))
                if (b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, message);
                }
        }

        static void Resume(bool atEndOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.stopped || !coroutines.Contains(c))
                    continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                    c.owner.StopCoroutine(c);
                else if (c.atEndOfFrame == atEndOfFrame && frame >= c.resumeFrame && Time.time >= c.resumeTime)
                    c.Step();
            }
        }

        /// <summary>One frame: Start where due, FixedUpdate, physics, Update, coroutines, LateUpdate,
        /// end-of-frame coroutines.</summary>
        public static void RunFrame()
        {
            frame++;
            phase = 1;
            Each("Start", false);
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            Resume(false);
            Each("LateUpdate");
            phase = 2;
            Resume(true);
            phase = 0;
        }

        /// <summary>Destroys the scene's objects, builds the new ones and awakes them in the order made.</summary>
        internal static void Load(Action build)
        {
            foreach (GameObject go in objects.ToList())
                Object.Destroy(go);
            coroutines.Clear();
            loaded = building = Application.isPlaying = true;
            build();
            building = false;
            Awake(objects.ToList());
        }
    }

    public static class Time
    {
        /// <summary>An eighth of a second, which sums without rounding.</summary>
        public static float deltaTime => 0.125f;
        public static float time => Engine.frame * deltaTime;
    }

    public enum KeyCode { A, D, E, S, W, LeftShift }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        static bool mouseHeld, mousePressed;
        static float mouseX, mouseY;

        /// <summary>Where the locked cursor sits: the middle of the screen.</summary>
        public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        /// <summary>The host's input for the next frame.</summary>
        public static void SetFrame(IEnumerable<KeyCode> keysHeld, IEnumerable<KeyCode> keysPressed, bool mouseButtonHeld, bool mouseButtonPressed, float mouseXMove, float mouseYMove)
        {
            held = new HashSet<KeyCode>(keysHeld);
            pressed = new HashSet<KeyCode>(keysPressed);
            mouseHeld = mouseButtonHeld;
            mousePressed = mouseButtonPressed;
            mouseX = mouseXMove;
            mouseY = mouseYMove;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mousePressed;

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0);
                case "Mouse X": return mouseX;
                case "Mouse Y": return mouseY;
                default: return 0;
            }
        }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        /// <summary>Loading a scene starts a run.</summary>
        public static bool isPlaying { get; internal set; }

        /// <summary>OnApplicationQuit runs on every live behaviour, then the run ends.</summary>
        public static void Quit()
        {
            foreach (Behaviour b in Engine.Behaviours(true).Concat(Engine.Behaviours(false)).ToList())
                Engine.Send(b, "OnApplicationQuit");
            isPlaying = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        /// <summary>Lines are drawn in the editor only; there is none here.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Scene active;

        /// <summary>The host registers how a scene is built.</summary>
        public static void AddScene(string name, Action build) => scenes[name] = build;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            active = new Scene { name = sceneName };
            Engine.Load(scenes[sceneName]);
        }
    }
}
