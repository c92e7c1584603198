// Stand-in for the Unity engine's player loop: not Unity's code. It keeps the live objects, sends the
// messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnMouseEnter, OnMouseExit), runs
// coroutines, InvokeRepeating, tweens, destructions and scene loads, one frame at a time, and holds the
// input that the player sets for a frame. The player (stubs/Player) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances time by this fixed step times Time.timeScale, while Unity measures
        /// how long each real frame took.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<(GameObject target, double at)> doomed = new List<(GameObject, double)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static List<GameObject> loadedObjects;
        static string pendingScene;
        static GameObject objectUnderMouse;

        internal static bool loading;
        internal static string activeScene = "";
        internal static double time;
        internal static float deltaTime;
        internal static int frameCount;

        /// <summary>Set by Application.Quit.</summary>
        public static bool Quitting { get; internal set; }

        // Input for the coming frame, set by the player.
        public static Vector3 mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
        public static bool mouseButtonDown;
        public static float scroll;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<KeyCode, int> keysHeld = new Dictionary<KeyCode, int>();

        /// <summary>Key down for the coming frame and held for that many frames.</summary>
        public static void PressKey(KeyCode key, int frames)
        {
            keysDown.Add(key);
            keysHeld[key] = Math.Max(1, frames);
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            loadedObjects?.Add(go);
        }

        public static void RunFrame()
        {
            frameCount++;
            deltaTime = FrameTime * Time.timeScale;
            time += deltaTime;

            UpdateMouseOver();
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Live(b))
                    Send(b, "Update");

            StepCoroutines();
            StepInvocations();
            DG.Tweening.DOTween.Step(deltaTime);
            DestroyDue();
            behaviours.RemoveAll(b => b.destroyed);

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                Load(scene);
            }

            mouseButtonDown = false;
            scroll = 0f;
            keysDown.Clear();
            foreach (KeyCode key in new List<KeyCode>(keysHeld.Keys))
                if (--keysHeld[key] <= 0)
                    keysHeld.Remove(key);
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

        // ---- messages ----

        /// <summary>Calls the parameterless method of that name, at any visibility, also in a base class.</summary>
        internal static void Send(object target, string message) => Call(target, FindMethod(target.GetType(), message));

        /// <summary>Calls the method, if any, logging what it throws.</summary>
        static void Call(object target, MethodInfo method)
        {
            if (method == null)
                return;
            try
            {
                // A message method that returns IEnumerator, such as a Start written as a
                // coroutine, only has its iterator built and dropped here, so its body never runs;
                // Unity runs such a Start as a coroutine.
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = found;
        }

        /// <summary>Awake once, then OnEnable when enabled.</summary>
        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                Send(b, "OnEnable");
        }

        /// <summary>The object has just become active in the hierarchy.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed && go.activeInHierarchy)
                    Wake(b);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf && go.activeInHierarchy)
                    Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && b.enabled)
                {
                    StopCoroutines(b);
                    Send(b, "OnDisable");
                }
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (loading || wasActive == go.activeInHierarchy)
                return;
            if (wasActive)
                Deactivate(go);
            else
                Activate(go);
        }

        static void UpdateMouseOver()
        {
            Camera camera = Camera.main;
            GameObject under = null;
            if (camera != null)
            {
                // Only a 2D collider lying on the mouse's world point counts here; Unity's mouse
                // messages also reach objects that have 3D colliders.
                Collider2D hit = Physics2D.OverlapCircle(camera.ScreenToWorldPoint(mousePosition), 0f);
                under = hit != null ? hit.gameObject : null;
            }
            if (ReferenceEquals(under, objectUnderMouse))
                return;
            if (objectUnderMouse != null && objectUnderMouse.activeInHierarchy)
                foreach (Component c in objectUnderMouse.components.ToArray())
                    Send(c, "OnMouseExit");
            objectUnderMouse = under;
            if (under != null)
                foreach (Component c in under.components.ToArray())
                    Send(c, "OnMouseEnter");
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Stops them all; one that is running now goes on to its next yield.</summary>
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, owner))
                    c.done = true;
        }

        static void Advance(Coroutine c)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (!more || c.done)
                {
                    c.done = true;
                    return;
                }
                c.waitingOn = c.routine.Current;
                c.yieldFrame = frameCount;
                if (c.waitingOn is WaitForSeconds wait)
                    c.resumeAt = time + wait.seconds;
                else if (c.waitingOn is IEnumerator nested)
                    c.waitingOn = StartCoroutine(c.owner, nested);
                if (!(c.waitingOn is Coroutine other && other.done))
                    return;
            }
        }

        static bool CanResume(Coroutine c)
        {
            if (frameCount <= c.yieldFrame)
                return false;
            switch (c.waitingOn)
            {
                case WaitForSeconds _:
                    return time + 1e-6 >= c.resumeAt;
                case WaitUntil until:
                    try
                    {
                        return until.predicate();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        c.done = true;
                        return false;
                    }
                case Coroutine other:
                    return other.done;
                default:
                    return true;
            }
        }

        static void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && CanResume(c))
                    Advance(c);
            coroutines.RemoveAll(c => c.done);
        }

        class Invocation
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public double next;
            public float rate;
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string name, float delay, float rate)
        {
            invocations.Add(new Invocation { owner = owner, method = FindMethod(owner.GetType(), name), next = time + delay, rate = rate });
        }

        static void StepInvocations()
        {
            // A name with no matching method is dropped here with no message, while Unity logs an
            // error that the method couldn't be called.
            invocations.RemoveAll(i => i.owner.destroyed || i.method == null);
            foreach (Invocation i in invocations.ToArray())
            {
                if (time + 1e-6 < i.next || i.owner.destroyed)
                    continue;
                i.next += i.rate;
                Call(i.owner, i.method);
            }
        }

        // ---- destruction and scenes ----

        internal static void Destroy(GameObject obj, float delay)
        {
            // Only GameObjects can be destroyed in this stub; Unity's Destroy also takes a single
            // component or an asset.
            if (!(obj is null))
                doomed.Add((obj, time + delay));
        }

        static void DestroyDue()
        {
            foreach ((GameObject target, double at) in doomed.ToArray())
            {
                if (time + 1e-6 < at)
                    continue;
                doomed.Remove((target, at));
                DestroyNow(target);
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
                return;
            DestroyTree(go, go.activeInHierarchy);
            go.transform.parent?.children.Remove(go.transform);
        }

        static void DestroyTree(GameObject go, bool active)
        {
            foreach (Transform child in go.transform)
                DestroyTree(child.gameObject, active && child.gameObject.activeSelf);
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                {
                    if (active && b.enabled)
                        Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
                c.destroyed = true;
                if (c is MonoBehaviour owner)
                    StopCoroutines(owner);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void LoadScene(string name)
        {
            if (scenes.ContainsKey(name))
                pendingScene = name;
            else
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been registered.");
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, builds the scene, then sends Awake and
        /// OnEnable to its active objects once every field is set.
        /// </summary>
        static void Load(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.persistent && !go.destroyed)
                    DestroyNow(go);
            doomed.RemoveAll(d => d.target.destroyed);

            activeScene = name;
            loadedObjects = new List<GameObject>();
            loading = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                loading = false;
            }
            List<GameObject> built = loadedObjects;
            loadedObjects = null;
            foreach (GameObject go in built)
                if (go.transform.parent == null && go.activeSelf && !go.destroyed)
                    Activate(go);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingOn;
        internal int yieldFrame;
        internal double resumeAt;
        internal bool done;
    }

    /// <summary>Resumes once that many seconds of scaled time have passed.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Resumes on the first frame on which the predicate is true.</summary>
    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}
