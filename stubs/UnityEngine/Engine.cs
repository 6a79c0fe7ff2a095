// Stand-in for the Unity player loop, which cannot be had here: object registry, scenes, the
// Awake/Start/Update life cycle, coroutines, Invoke, deferred Destroy, Instantiate and a main-thread
// synchronization context. The host drives it frame by frame through Step.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal class SceneData
    {
        public string name;
        public bool loaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal object waitFor;
        internal float resumeAt;
        internal int waitFrame;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal SceneData scene;
        internal LoadSceneMode mode;
        internal bool unload;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>Runs posted continuations on the frame loop, as Unity's synchronization context does.</summary>
    public sealed class FrameSynchronizationContext : SynchronizationContext
    {
        internal readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        internal readonly AutoResetEvent posted = new AutoResetEvent(false);
        internal int pendingOperations;

        public override void Post(SendOrPostCallback d, object state) { queue.Enqueue((d, state)); posted.Set(); }
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public override void OperationStarted() => Interlocked.Increment(ref pendingOperations);
        public override void OperationCompleted() => Interlocked.Decrement(ref pendingOperations);
        public override SynchronizationContext CreateCopy() => this;

        internal void Drain()
        {
            // An async void method still running off the loop (file reads) is waited for, so a frame
            // sees its continuation as soon as it is ready and runs stay repeatable.
            if (queue.IsEmpty && pendingOperations > 0) posted.WaitOne(2000);
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
                Engine.Guard(() => item.Item1(item.Item2));
        }
    }

    public static class Engine
    {
        /// <summary>Seconds of game time that one frame lasts at a time scale of 1.</summary>
        public static float FixedStep = 0.05f;
        public static bool QuitRequested;
        public static readonly List<string> Log = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly Dictionary<string, Action> registry = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static readonly List<(MonoBehaviour owner, MethodInfo method, float time)> invokes = new List<(MonoBehaviour, MethodInfo, float)>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static SceneData activeScene, building, dontDestroyScene;
        static int frame;
        static bool inEndOfFrame;
        /// <summary>A fresh one on each Reset, so work left running by an earlier start never comes back.</summary>
        public static FrameSynchronizationContext Context = new FrameSynchronizationContext();

        /// <summary>Forgets every object, scene, coroutine and setting, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in objects) MarkDestroyed(go);
            objects.Clear(); scenes.Clear(); coroutines.Clear(); pendingDestroy.Clear(); invokes.Clear(); operations.Clear();
            Context = new FrameSynchronizationContext();
            activeScene = building = dontDestroyScene = null;
            frame = 0;
            QuitRequested = false;
            Log.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            DG.Tweening.DOTween.Clear();
            SynchronizationContext.SetSynchronizationContext(Context);
        }

        public static void RegisterScene(string name, Action build) => registry[name] = build;

        /// <summary>Loads a scene at once as the only scene, as the player does with its first scene.</summary>
        public static void LoadScene(string name)
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            var op = new AsyncOperation { scene = new SceneData { name = name }, mode = LoadSceneMode.Single };
            Integrate(op);
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            var scene = building ?? activeScene;
            if (scene == null)
            {
                scene = new SceneData { name = "Untitled", loaded = true };
                scenes.Add(scene);
                activeScene = scene;
            }
            go.sceneData = scene;
            scene.roots.Add(go);
        }

        /// <summary>Every active object of the loaded scenes, depth first from the roots, scene by scene.</summary>
        public static IEnumerable<GameObject> ActiveObjects() =>
            scenes.Where(s => s.loaded).SelectMany(s => s.roots.ToList()).Where(g => !g.destroyed && g.activeSelf).SelectMany(ActiveTree);

        static IEnumerable<GameObject> ActiveTree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().Where(c => c.gameObject.activeSelf).SelectMany(c => ActiveTree(c.gameObject)));

        // ---------- scenes ----------

        internal static Scene GetActiveScene() => new Scene(activeScene);

        internal static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name && s.loaded));

        internal static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid()) return false;
            activeScene = scene.data;
            return true;
        }

        internal static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            if (!registry.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation { scene = new SceneData { name = name }, mode = mode };
            operations.Add(op);
            return op;
        }

        internal static AsyncOperation UnloadSceneAsync(string name)
        {
            // Any loaded scene can be unloaded here, even the last one, which Unity refuses to
            // unload.
            var scene = scenes.FirstOrDefault(s => s.name == name && s.loaded);
            if (scene == null) return null;
            var op = new AsyncOperation { scene = scene, unload = true };
            operations.Add(op);
            return op;
        }

        static void AdvanceOperations()
        {
            foreach (var op in operations.ToList())
            {
                if (op.unload)
                {
                    Unload(op.scene);
                    op.progress = 1f; op.isDone = true;
                    operations.Remove(op);
                    continue;
                }
                // The scene's data is read in one frame; its objects are built once activation is allowed.
                if (op.progress < 0.9f) { op.progress = 0.9f; continue; }
                if (!op.allowSceneActivation) continue;
                operations.Remove(op);
                Integrate(op);
            }
        }

        static void Integrate(AsyncOperation op)
        {
            if (op.mode == LoadSceneMode.Single)
                foreach (var s in scenes.Where(s => s != dontDestroyScene).ToList()) Unload(s);
            var scene = op.scene;
            scene.loaded = true;
            scenes.Add(scene);
            if (op.mode == LoadSceneMode.Single || activeScene == null) activeScene = scene;
            building = scene;
            try { registry[scene.name](); }
            finally { building = null; }
            foreach (var go in scene.roots.ToList()) AwakeTree(go);
            op.progress = 1f;
            op.isDone = true;
        }

        static void Unload(SceneData scene)
        {
            foreach (var go in scene.roots.ToList()) DestroyNow(go);
            scene.loaded = false;
            scenes.Remove(scene);
            if (activeScene == scene) activeScene = scenes.FirstOrDefault(s => s != dontDestroyScene);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null) return;
            go = go.transform.root.gameObject;
            if (dontDestroyScene == null)
            {
                dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", loaded = true };
                scenes.Add(dontDestroyScene);
            }
            go.sceneData.roots.Remove(go);
            go.sceneData = dontDestroyScene;
            dontDestroyScene.roots.Add(go);
        }

        // ---------- hierarchy ----------

        internal static void SetParent(Transform t, Transform newParent)
        {
            var go = t.gameObject;
            bool was = go.activeInHierarchy;
            if (t.parentTransform != null) t.parentTransform.children.Remove(t);
            else go.sceneData?.roots.Remove(go);
            t.parentTransform = newParent;
            if (newParent != null) newParent.children.Add(t);
            else
            {
                go.sceneData = building ?? activeScene ?? go.sceneData;
                go.sceneData.roots.Add(go);
            }
            bool now = go.activeInHierarchy;
            if (!was && now) OnActivated(go);
            else if (was && !now) OnDeactivated(go);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Tree(child.gameObject)) yield return g;
        }

        internal static void OnActivated(GameObject go)
        {
            if (building == null) AwakeTree(go);
        }

        internal static void OnDeactivated(GameObject go)
        {
            // Unity stops every coroutine of a deactivated object and its children.
            var owners = new HashSet<GameObject>(Tree(go));
            foreach (var c in coroutines.Where(c => owners.Contains(c.owner.gameObject)).ToList()) StopCoroutine(c);
        }

        static void AwakeTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.OfType<MonoBehaviour>().ToList()) AwakeComponent(c);
            foreach (var child in go.transform.children.ToList()) AwakeTree(child.gameObject);
        }

        static void AwakeComponent(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            Serialization.FillNulls(c);
            go.components.Add(c);
            if (building == null && c is MonoBehaviour mb) AwakeComponent(mb);
            return c;
        }

        internal static IEnumerable<T> FindObjects<T>() where T : Object
        {
            foreach (var go in objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy || go.sceneData == null || !go.sceneData.loaded) continue;
                if (go is T g) { yield return g; continue; }
                foreach (var c in go.components.ToList())
                    if (c is T t && !c.destroyed) yield return t;
            }
        }

        // ---------- Instantiate ----------

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var sourceRoot = original is Component comp ? comp.gameObject : original as GameObject;
            if (sourceRoot == null) throw new ArgumentException("Instantiate takes a GameObject or a Component");
            var map = new Dictionary<Object, Object>();
            var saved = building;
            building = new SceneData { name = "clone" };
            GameObject copyRoot;
            try { copyRoot = CopyTree(sourceRoot, map); }
            finally { building = saved; }
            copyRoot.name = sourceRoot.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform))
                    Serialization.CopySerialized(src, (Component)pair.Value, map);
            var copyTransform = copyRoot.transform;
            copyTransform.parentTransform = parent;
            if (parent != null) parent.children.Add(copyTransform);
            else
            {
                copyRoot.sceneData = activeScene;
                activeScene.roots.Add(copyRoot);
            }
            foreach (var g in Tree(copyRoot)) g.sceneData = copyRoot.transform.root.gameObject.sceneData;
            if (building == null) AwakeTree(copyRoot);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.activeSelfFlag = source.activeSelfFlag;
            map[source] = copy;
            // Only localPosition, localScale, localEulerAngles and sizeDelta of the transform are
            // copied in this stub; Unity's Instantiate copies all of its serialized state, such as
            // anchors and pivot.
            var st = (RectTransform)source.transform;
            var ct = (RectTransform)copy.transform;
            ct.localPosition = st.localPosition; ct.localScale = st.localScale; ct.localEulerAngles = st.localEulerAngles; ct.sizeDelta = st.sizeDelta;
            map[st] = ct;
            foreach (var c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                building.roots.Remove(childCopy);
                childCopy.transform.parentTransform = ct;
                ct.children.Add(childCopy.transform);
            }
            building.roots.Remove(copy);
            return copy;
        }

        // ---------- destroy ----------

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            pendingDestroy.Add((obj, Time.time + t));
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = Tree(go).ToList();
                var t = go.transform;
                if (t.parentTransform != null) t.parentTransform.children.Remove(t);
                else go.sceneData?.roots.Remove(go);
                MarkDestroyed(go);
                foreach (var g in tree) objects.Remove(g);
                coroutines.RemoveAll(c => c.owner.destroyed && Stop(c));
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                coroutines.RemoveAll(co => co.owner == (object)c && Stop(co));
            }
            else obj.destroyed = true;
        }

        static bool Stop(Coroutine c) { c.done = true; return true; }

        // ---------- coroutines and Invoke ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null) return;
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList()) StopCoroutine(c);
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (c.done) return;
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            c.waitFor = c.routine.Current;
            c.waitFrame = frame;
            if (c.waitFor is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            if (c.waitFor is WaitForEndOfFrame && inEndOfFrame) c.waitFrame = frame + 1;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case null: return c.waitFrame < frame;
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case WaitForEndOfFrame _: return false;
                // Any other yielded value, including an AsyncOperation or another Coroutine,
                // resumes after one frame in this stub; Unity waits until the operation is done or
                // the other coroutine has finished.
                default: return c.waitFrame < frame;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            var method = FindMethod(owner.GetType(), methodName);
            if (method == null) { Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{methodName} couldn't be called."); return; }
            invokes.Add((owner, method, Time.time + time));
        }

        // ---------- the frame ----------

        /// <summary>Runs one frame: Start and Update, tweens, coroutines, async continuations, end of frame.</summary>
        public static void Step()
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            frame++;
            Time.Advance(FixedStep);
            Input.BeginFrame();
            AdvanceOperations();

            var behaviours = objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in behaviours)
                if (mb.awoken && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            // Only Awake, Start and Update are ever called by this stub; Unity's player loop also
            // calls OnEnable, FixedUpdate, LateUpdate, OnDisable and OnDestroy.
            foreach (var mb in behaviours)
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");

            DG.Tweening.DOTween.Tick(Time.deltaTime);

            foreach (var c in coroutines.ToList())
                if (!c.done && !(c.waitFor is WaitForEndOfFrame) && Ready(c)) Advance(c);

            foreach (var inv in invokes.ToList())
            {
                if (inv.time > Time.time) continue;
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Guard(() => inv.method.Invoke(inv.owner, null));
            }

            Context.Drain();

            inEndOfFrame = true;
            foreach (var c in coroutines.ToList())
                if (!c.done && c.waitFor is WaitForEndOfFrame && c.waitFrame <= frame) Advance(c);
            inEndOfFrame = false;

            foreach (var d in pendingDestroy.ToList())
            {
                if (d.time > Time.time) continue;
                pendingDestroy.Remove(d);
                DestroyNow(d.obj);
            }
        }

        /// <summary>Runs frames for that many seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FixedStep);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        // ---------- helpers ----------

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methodCache[(type, name)] = m;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m != null) Guard(() => m.Invoke(mb, null));
        }

        /// <summary>Runs game code; an exception is logged as an error and the frame goes on, as in Unity.</summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { LogException(e); }
        }

        static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            // Only the first line of the stack trace is logged here; Unity's console keeps the
            // whole trace.
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }
    }
}
