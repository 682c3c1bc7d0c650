// Stand-in for Unity's player loop: one static world that the host and the tests drive a frame at a time.
// A tick is a fixed 0.02 s: pending scene loads, Start, Update, trigger checks, due UniTask waits, then the
// continuations posted to the main-thread SynchronizationContext, then the deferred Destroy calls.
// Messages (Awake, OnEnable, Start, Update, OnTriggerEnter/Exit, OnDestroy) are found by name, private ones
// too; an exception in one is logged, not fatal, as in Unity.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private const int TickMilliseconds = 20;

        private static readonly List<Component> live = new List<Component>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<(long due, int frame, TaskCompletionSource<bool> done)> waits = new List<(long, int, TaskCompletionSource<bool>)>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation operation)> pendingLoads = new List<(string, LoadSceneMode, AsyncOperation)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<string> log = new List<string>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static MainThreadContext context = new MainThreadContext();
        private static bool building;

        internal static Scene activeScene = new Scene("Untitled");
        internal static Scene keptScene = new Scene("DontDestroyOnLoad");

        internal static long Milliseconds { get; private set; }
        internal static int Frame { get; private set; }

        /// <summary>Starts a new, empty world on the calling thread, which becomes the main thread.</summary>
        public static void Reset()
        {
            foreach (GameObject root in activeScene.roots.ToArray())
            {
                Forget(root);
            }
            foreach (GameObject root in keptScene.roots.ToArray())
            {
                Forget(root);
            }
            live.Clear();
            destroyQueue.Clear();
            waits.Clear();
            sceneBuilders.Clear();
            pendingLoads.Clear();
            touching.Clear();
            TakeLog();
            Milliseconds = 0;
            Frame = 0;
            Application.isQuitting = false;
            activeScene = new Scene("Untitled");
            keptScene = new Scene("DontDestroyOnLoad");
            context = new MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>Scenes are not written: the host registers, by name, the code that creates a scene's objects.</summary>
        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        public static void Tick()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Frame++;
            Milliseconds += TickMilliseconds;
            foreach (var load in pendingLoads.ToArray())
            {
                pendingLoads.Remove(load);
                LoadNow(load.name, load.mode);
                load.operation.done.TrySetResult(true);
            }
            foreach (Component behaviour in live.ToArray())
            {
                if (Runs(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (Component behaviour in live.ToArray())
            {
                if (Runs(behaviour) && behaviour.started)
                {
                    Send(behaviour, "Update");
                }
            }
            // Unity sends trigger messages in its physics step, which runs before Update; here
            // they come after Update in the same tick.
            CheckTriggers();
            Predicate<(long due, int frame, TaskCompletionSource<bool> done)> isDue = wait => wait.due <= Milliseconds && wait.frame <= Frame;
            var due = waits.FindAll(isDue);
            waits.RemoveAll(isDue);
            due.ForEach(wait => wait.done.TrySetResult(true));
            for (int count = context.posted.Count; count > 0 && context.posted.TryDequeue(out var work); count--)
            {
                try
                {
                    work.callback(work.state);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
            foreach (Object target in destroyQueue.ToArray())
            {
                DestroyNow(target);
            }
            destroyQueue.Clear();
        }

        public static void Run(double seconds)
        {
            for (long end = Milliseconds + (long)(seconds * 1000); Milliseconds < end;)
            {
                Tick();
            }
        }

        /// <summary>Ticks until done (for work off the main thread, such as a web request), at most a real timeout.</summary>
        public static bool RunUntil(Func<bool> done, double timeoutSeconds)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (!done() && DateTime.UtcNow < end)
            {
                Tick();
                Thread.Sleep(1);
            }
            return done();
        }

        public static List<string> TakeLog()
        {
            lock (log)
            {
                var taken = new List<string>(log);
                log.Clear();
                return taken;
            }
        }

        internal static void Log(string line)
        {
            lock (log)
            {
                log.Add(line);
            }
        }

        internal static Task Delay(int milliseconds) => Wait(Milliseconds + milliseconds, 0);
        internal static Task NextFrame() => Wait(0, Frame + 1);

        private static Task Wait(long due, int frame)
        {
            var done = new TaskCompletionSource<bool>();
            waits.Add((due, frame, done));
            return done.Task;
        }

        internal static AsyncOperation LoadScene(string name, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            pendingLoads.Add((name, mode, operation));
            return operation;
        }

        private static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in activeScene.roots.ToArray())
                {
                    DestroyNow(root);
                }
            }
            // An Additive load also makes the new scene active here, so the earlier scene's roots
            // drop out of trigger checks and new roots go to the loaded scene. Unity keeps the
            // current scene active after an additive load.
            activeScene = new Scene(name);
            building = true;
            try
            {
                // A name with no registered builder throws here and is only logged, and in Single
                // mode the old roots are already destroyed by then. Unity refuses to load a scene
                // it cannot find and keeps the current one.
                sceneBuilders[name]();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
            finally
            {
                building = false;
            }
            // As in Unity, every object of the scene exists before the first Awake runs.
            foreach (GameObject root in activeScene.roots.ToArray())
            {
                Activate(root);
            }
        }

        internal static void AddRoot(GameObject gameObject)
        {
            gameObject.scene = activeScene;
            activeScene.roots.Add(gameObject);
        }

        internal static void Detach(GameObject gameObject)
        {
            if (gameObject.transform.parent is null)
            {
                gameObject.scene?.roots.Remove(gameObject);
            }
            else
            {
                gameObject.transform.Unparent();
            }
        }

        internal static void KeepOnLoad(GameObject gameObject)
        {
            Detach(gameObject);
            gameObject.scene = keptScene;
            keptScene.roots.Add(gameObject);
        }

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour)
            {
                live.Add(component);
            }
            if (!building && component.gameObject.activeInHierarchy)
            {
                Awaken(component);
            }
        }

        /// <summary>Awake (and OnEnable) for each component not yet awoken, where the object is active in the hierarchy.</summary>
        internal static void Activate(GameObject gameObject)
        {
            if (building)
            {
                return;
            }
            foreach (Component component in gameObject.components.ToArray())
            {
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }
                Awaken(component);
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        private static void Awaken(Component component)
        {
            if (component.awoken || component.destroyed)
            {
                return;
            }
            component.awoken = true;
            if (component is MonoBehaviour behaviour)
            {
                Send(behaviour, "Awake");
                if (behaviour.enabled)
                {
                    Send(behaviour, "OnEnable");
                }
            }
        }

        private static bool Runs(Component component) =>
            !component.destroyed && component.awoken && ((Behaviour)component).enabled && component.gameObject.activeInHierarchy;

        internal static void Send(Component component, string message, params object[] args)
        {
            Type type = component.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type level = type; level != null && method == null; level = level.BaseType)
                {
                    method = Array.Find(level.GetMethods(flags), m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                messages[(type, message)] = method;
            }
            try
            {
                // A Start that returns IEnumerator is only invoked here, so its iterator is
                // dropped and its body never runs; Unity runs such a Start as a coroutine.
                method?.Invoke(component, args);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
        }

        /// <summary>Deep copy for Instantiate: fields are copied as Unity serializes them (public or [SerializeField]).</summary>
        internal static GameObject Copy(GameObject source, Transform parent)
        {
            var copy = new GameObject(source.name) { placeholder = source.placeholder };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                var clone = (Component)Activator.CreateInstance(component.GetType());
                for (Type level = component.GetType(); level != typeof(Component); level = level.BaseType)
                {
                    foreach (FieldInfo field in level.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            // References are copied as they are. A field that points into the
                            // source hierarchy still points at the source, and serialized lists or
                            // classes are shared. Unity instead remaps internal references to the
                            // copy and gives the copy its own serialized data.
                            field.SetValue(clone, field.GetValue(component));
                        }
                    }
                }
                clone.gameObject = copy;
                copy.components.Add(clone);
                if (clone is MonoBehaviour)
                {
                    live.Add(clone);
                }
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, copy.transform);
            }
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            return copy;
        }

        internal static void DestroyLater(Object target) => destroyQueue.Add(target);

        private static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is GameObject gameObject)
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    DestroyComponent(component);
                }
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                Detach(gameObject);
            }
            else if (target is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            target.destroyed = true;
        }

        private static void DestroyComponent(Component component)
        {
            if (component.awoken && component is MonoBehaviour)
            {
                // Only OnDestroy is sent here; Unity also sends OnDisable first to an enabled,
                // active behaviour that is destroyed.
                Send(component, "OnDestroy");
            }
            component.destroyed = true;
            live.Remove(component);
        }

        private static void Forget(GameObject gameObject)
        {
            gameObject.destroyed = true;
            gameObject.components.ForEach(component => component.destroyed = true);
            gameObject.transform.children.ForEach(child => Forget(child.gameObject));
        }

        /// <summary>
        /// Box overlap (position + center, size; no rotation) between colliders where one is a trigger and one
        /// object has a Rigidbody; OnTriggerEnter/OnTriggerExit(Collider other) go to both sides. Within a
        /// tick the enters go first, as when walking through overlapping areas.
        /// </summary>
        private static void CheckTriggers()
        {
            var colliders = new List<BoxCollider>();
            foreach (Component component in AllComponents())
            {
                // Only BoxCollider takes part, so sphere, capsule and mesh colliders never trigger
                // here, as they would in Unity.
                if (component is BoxCollider box && box.enabled && box.gameObject.activeInHierarchy)
                {
                    colliders.Add(box);
                }
            }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    bool body = a.gameObject.components.Exists(c => c is Rigidbody) || b.gameObject.components.Exists(c => c is Rigidbody);
                    if ((a.isTrigger || b.isTrigger) && body && Overlap(a, b))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var pair in now)
            {
                if (!touching.Contains(pair))
                {
                    Notify(pair, "OnTriggerEnter");
                }
            }
            foreach (var pair in touching)
            {
                if (!now.Contains(pair) && !pair.Item1.destroyed && !pair.Item2.destroyed)
                {
                    Notify(pair, "OnTriggerExit");
                }
            }
            touching = now;
        }

        private static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 d = a.transform.position + a.center - (b.transform.position + b.center);
            // The half-extents ignore the transform's scale, while Unity scales a box collider's
            // size with its object.
            return Math.Abs(d.x) < (a.size.x + b.size.x) / 2 && Math.Abs(d.y) < (a.size.y + b.size.y) / 2 && Math.Abs(d.z) < (a.size.z + b.size.z) / 2;
        }

        private static void Notify((Collider, Collider) pair, string message)
        {
            foreach (Component component in pair.Item1.gameObject.components.ToArray())
            {
                if (component is MonoBehaviour)
                {
                    Send(component, message, pair.Item2);
                }
            }
            foreach (Component component in pair.Item2.gameObject.components.ToArray())
            {
                if (component is MonoBehaviour)
                {
                    Send(component, message, pair.Item1);
                }
            }
        }

        private static IEnumerable<Component> AllComponents()
        {
            var roots = new List<GameObject>(activeScene.roots);
            roots.AddRange(keptScene.roots);
            foreach (GameObject root in roots)
            {
                foreach (Component component in root.GetComponentsInChildren<Component>(true))
                {
                    yield return component;
                }
            }
        }

        /// <summary>Unity's main-thread context: continuations posted here run in the next tick.</summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            internal readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback callback, object state) => posted.Enqueue((callback, state));
            /// <summary>
            /// The callback runs at once on the calling thread. Unity's context, when called off
            /// the main thread, queues the callback and blocks until the main thread has run it.
            /// </summary>
            public override void Send(SendOrPostCallback callback, object state) => callback(state);
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
