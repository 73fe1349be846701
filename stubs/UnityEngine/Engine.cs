// Stand-in for the Unity player loop: frames of simulated time, lifecycle calls (Awake, OnEnable, Start, Update,
// OnDisable, OnDestroy), Invoke, coroutines, deferred Destroy, scene loads and the boot that clears it all.
// Written from the calls in src/; nothing waits on the wall clock.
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
        internal static List<GameObject> gameObjects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static List<AsyncOperation> pendingOperations = new List<AsyncOperation>();
        static List<Routine> routines = new List<Routine>();
        static List<(Object target, double at)> destroys = new List<(Object, double)>();
        static List<Behaviour> wakeQueue;
        static int? pendingScene;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static double time;
        internal static float deltaTime;
        internal static int frameCount;
        internal static Vector3 mousePosition;
        internal static bool mouseHeld;
        internal static int mouseUpFrame = -1;

        /// <summary>Builds scene i; set by the player.</summary>
        public static Action<int> SceneBuilder;
        /// <summary>Every line Debug printed since the boot.</summary>
        public static List<string> Log = new List<string>();
        /// <summary>Exceptions thrown by the game's callbacks since the boot (logged, then play goes on).</summary>
        public static List<Exception> Exceptions = new List<Exception>();
        public static TextWriter Output = Console.Out;
        public static bool QuitRequested;

        /// <summary>
        /// Every frame advances simulated time by the same length, 1/60 s unless targetFrameRate is
        /// positive, while Unity's deltaTime follows the real clock.
        /// </summary>
        public static float FrameLength => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

        public static IEnumerable<GameObject> Roots => gameObjects.Where(g => g.transform.parent == null).ToList();
        public static IEnumerable<GameObject> AllObjects => gameObjects.ToList();

        /// <summary>Clears every object and the engine's own state, then builds the scene.</summary>
        public static void Boot(int scene)
        {
            foreach (var g in gameObjects) g.destroyed = true;
            foreach (var c in gameObjects.SelectMany(g => g.components)) c.destroyed = true;
            gameObjects.Clear();
            behaviours.Clear();
            invokes.Clear();
            routines.Clear();
            destroys.Clear();
            pendingOperations.Clear();
            DG.Tweening.TweenEngine.tweens.Clear();
            Log.Clear();
            Exceptions.Clear();
            pendingScene = null;
            time = 0;
            frameCount = 0;
            mouseHeld = false;
            mouseUpFrame = -1;
            mousePosition = Vector3.zero;
            QuitRequested = false;
            Application.targetFrameRate = -1;
            Cursor.visible = true;
            PlayerPrefs.Reload();
            Build(scene);
        }

        static void Build(int scene)
        {
            wakeQueue = new List<Behaviour>();
            try
            {
                SceneBuilder(scene);
            }
            finally
            {
                var queue = wakeQueue;
                wakeQueue = null;
                foreach (var b in queue)
                    if (b.gameObject.activeInHierarchy) Wake(b);
            }
        }

        public static void Frame()
        {
            frameCount++;
            deltaTime = FrameLength;
            time += deltaTime;
            foreach (var op in pendingOperations.ToList())
            {
                pendingOperations.Remove(op);
                Safe(op.Finish);
            }
            foreach (var b in behaviours.ToList())
                if (!b.started && b.awoken && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            if (mouseUpFrame == frameCount) EventSystems.EventSystem.Click(mousePosition);
            foreach (var b in behaviours.ToList())
                if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            foreach (var r in routines.ToList())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.Ready()) Step(r);
            }
            foreach (var e in invokes.ToList())
            {
                if (e.owner.destroyed) invokes.Remove(e);
                if (!invokes.Contains(e) || time < e.next - 1e-6) continue;
                if (e.rate < 0) invokes.Remove(e);
                else e.next += e.rate;
                Call(e.owner, e.method);
            }
            DG.Tweening.TweenEngine.Update(deltaTime);
            foreach (var grid in gameObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<UI.GridLayoutGroup>()).ToList())
                grid.Layout();
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            while (destroys.Any(d => d.at <= time + 1e-6))
            {
                var due = destroys.Where(d => d.at <= time + 1e-6).ToList();
                destroys.RemoveAll(d => d.at <= time + 1e-6);
                foreach (var d in due) DestroyNow(d.target);
            }
            if (pendingScene is int scene)
            {
                pendingScene = null;
                foreach (var root in Roots.Where(g => !g.dontDestroy)) DestroyNow(root);
                Build(scene);
            }
        }

        /// <summary>Runs frames for the given simulated seconds, or until the game quits.</summary>
        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameLength);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>A click: the button goes down for one frame and comes up on the next.</summary>
        public static void Click(Vector2 point)
        {
            mousePosition = point;
            mouseHeld = true;
            Frame();
            mouseHeld = false;
            mouseUpFrame = frameCount + 1;
            Frame();
        }

        internal static void LoadScene(int scene) => pendingScene = scene;

        /// <summary>Runs a callback; an exception is logged and play goes on, as in Unity.</summary>
        public static void Safe(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
                Exceptions.Add(e);
                Print("Exception: " + e);
            }
        }

        internal static void Print(string line)
        {
            Log.Add(line);
            Output.WriteLine(line);
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
                methods[key] = m;
            }
            return m;
        }

        static void Call(Behaviour b, string method)
        {
            var m = FindMethod(b.GetType(), method, 0);
            if (m != null) Safe(() => m.Invoke(b, null));
        }

        internal static void Wake(Behaviour b)
        {
            if (b.destroyed) return;
            if (wakeQueue != null)
            {
                if (!wakeQueue.Contains(b)) wakeQueue.Add(b);
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy && !b.onEnableSent)
            {
                b.onEnableSent = true;
                Call(b, "OnEnable");
            }
        }

        internal static void SendDisable(Behaviour b)
        {
            if (!b.onEnableSent) return;
            b.onEnableSent = false;
            Call(b, "OnDisable");
        }

        /// <summary>Sends Awake/OnEnable or OnDisable to what became active or inactive under g.</summary>
        internal static void RefreshActive(GameObject g)
        {
            foreach (var d in g.Descendants(true).ToList())
            {
                bool now = d.activeInHierarchy;
                if (now == d.wasActive) continue;
                d.wasActive = now;
                foreach (var b in d.components.OfType<Behaviour>().ToList())
                    if (now) Wake(b);
                    else SendDisable(b);
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj) destroys.Add((obj, delay > 0 ? time + delay : double.MinValue));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in g.components.ToList()) DestroyComponent(c);
                g.transform.parentTransform?.children.Remove(g.transform);
                g.destroyed = g.transform.destroyed = true;
                gameObjects.Remove(g);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                SendDisable(b);
                if (b.awoken) Call(b, "OnDestroy");
            }
            if (c is Transform) return;
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                invokes.RemoveAll(i => i.owner == mb);
                routines.RemoveAll(r => r.owner == mb);
            }
        }

        internal class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double next;
            public float rate;

            public InvokeEntry(MonoBehaviour owner, string method, float delay, float rate)
            {
                this.owner = owner;
                this.method = method;
                this.rate = rate;
                next = time + delay;
            }
        }

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public double until;
            public Coroutine handle = new Coroutine();

            /// <summary>
            /// Any yielded value other than WaitForSeconds, WaitUntil or an AsyncOperation counts
            /// as ready at once, so a yielded Coroutine does not wait for that coroutine to end as
            /// it does in Unity, and a routine started in Start or Update that yields null is
            /// stepped again in the same frame's coroutine pass instead of on the next frame.
            /// </summary>
            public bool Ready() => wait switch
            {
                WaitForSeconds _ => time >= until - 1e-6,
                WaitUntil w => w.predicate(),
                AsyncOperation op => op.isDone,
                _ => true
            };
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        static void Step(Routine r)
        {
            while (r.stack.Count > 0)
            {
                var top = r.stack.Peek();
                bool moved = false;
                Safe(() => moved = top.MoveNext());
                if (!moved)
                {
                    r.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.wait = top.Current;
                if (r.wait is WaitForSeconds w) r.until = time + w.seconds;
                return;
            }
            routines.Remove(r);
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>An operation that is done on the frame after it starts.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public event Action<AsyncOperation> completed;
        internal Action work;

        internal AsyncOperation(Action work)
        {
            this.work = work;
            Engine.pendingOperations.Add(this);
        }

        internal void Finish()
        {
            work?.Invoke();
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.deltaTime;
        public static int frameCount => Engine.frameCount;
        /// <summary>
        /// Simulated time is returned here, not the real clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.time;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mousePosition;
        /// <summary>
        /// Only button 0 is ever reported held; other buttons always give false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && Engine.mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.mouseUpFrame == Engine.frameCount;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable sizes here; Unity reports the real display through read-only properties.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>The folder that holds Resources/ (the player sets it to src/).</summary>
        public static string dataPath = "";
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "hog-player");
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Only a flag is set, which stops Wait from running further frames; Unity closes the
        /// player.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString() ?? "Null");
        public static void LogError(object message) => Engine.Print("Error: " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
    }
}
