// Stand-in for the Unity engine: the frame loop and the stand-in-only API that the start and the
// tests use (register scenes and prefabs, step frames, feed input, reset). Unity's order per
// frame: posted work, Start, FixedUpdate with the physics step, Update, coroutines and invokes,
// animators, LateUpdate, scene loads, OnGUI, end-of-frame coroutines, then destruction.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal const int DontDestroyScene = -1;

        private static readonly Dictionary<int, Tuple<string, Action>> _scenes = new Dictionary<int, Tuple<string, Action>>();
        private static readonly Dictionary<int, int> _sceneIndexByHandle = new Dictionary<int, int>();
        private static readonly List<GameObject> _roots = new List<GameObject>();
        private static readonly List<GameObject> _assets = new List<GameObject>();
        private static readonly List<Action> _nextFrame = new List<Action>();
        private static readonly List<Tuple<Object, float>> _destroyQueue = new List<Tuple<Object, float>>();
        private static readonly List<Tuple<int, LoadSceneMode>> _sceneLoads = new List<Tuple<int, LoadSceneMode>>();
        internal static int cloning;
        private static int _assetDepth;
        private static int _buildingScene;
        private static int _activeScene;
        private static int _nextHandle = 1;

        // Raised by Reset, so that other stand-ins can clear their own static state.
        public static event Action OnReset;

        // Exceptions thrown by the scripts' messages, logged as Unity logs them; tests read it.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            _scenes[buildIndex] = Tuple.Create(name, build);
        }

        // Builds a prefab or asset hierarchy: objects created inside take no part in the frame loop.
        public static GameObject Prefab(Func<GameObject> build)
        {
            _assetDepth++;
            try
            {
                return build();
            }
            finally
            {
                _assetDepth--;
            }
        }

        public static void NextFrame(Action action)
        {
            _nextFrame.Add(action);
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            List<Action> posted = _nextFrame.ToList();
            _nextFrame.Clear();
            foreach (Action action in posted)
            {
                Guard(action);
            }
            // The scripts active at the frame's start take part in its phases, as in Unity, where
            // what starts during a frame runs its first Update in the next one.
            List<Component> active = ActiveBehaviours<Component>();
            List<MonoBehaviour> behaviours = active.OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    object result = Messages.Call(mb, "Start", null, false);
                    if (result is System.Collections.IEnumerator routine)
                    {
                        Coroutines.Start(mb, routine, null);
                    }
                }
            }
            if (Time.timeScale > 0f)
            {
                // FixedUpdate and the physics step run exactly once per frame in this stub; Unity
                // runs them zero or more times a frame, as its fixed timestep requires.
                SendToAll(behaviours, "FixedUpdate");
                Physics.Step(active.OfType<Collider>());
            }
            SendToAll(behaviours, "Update");
            Coroutines.Tick(false);
            Invokes.Tick();
            foreach (Animator animator in active.OfType<Animator>())
            {
                animator.Tick();
            }
            SendToAll(behaviours, "LateUpdate");
            LoadPendingScenes();
            GUI.BeginFrame();
            // OnGUI gets one call per frame here, while Unity calls it several times a frame, once
            // for each GUI event such as layout and repaint.
            SendToAll(behaviours, "OnGUI");
            Coroutines.Tick(true);
            ProcessDestroyQueue();
            Input.EndFrame();
        }

        public static void Reset()
        {
            // Everything goes as at the application's end: OnDisable and OnDestroy run, so the
            // scripts let go of their static events.
            foreach (GameObject go in _roots.ToList())
            {
                if (!go.destroyed)
                {
                    // Unlike Unity at the application's end, OnApplicationQuit is not sent here
                    // before OnDisable and OnDestroy.
                    Guard(() => DestroyNow(go));
                }
            }
            _roots.Clear();
            _assets.Clear();
            _scenes.Clear();
            _sceneIndexByHandle.Clear();
            _nextFrame.Clear();
            _destroyQueue.Clear();
            _sceneLoads.Clear();
            _assetDepth = 0;
            _buildingScene = 0;
            _activeScene = 0;
            Exceptions.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Resources.Clear();
            Application.Reset();
            Random.InitState(1);
            OnReset?.Invoke();
        }

        // Sends OnApplicationPause(paused) to every active script, as the device does when the app
        // goes to the background and comes back.
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in ActiveBehaviours<MonoBehaviour>())
            {
                Messages.Send(mb, "OnApplicationPause", paused);
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void LogException(Exception e)
        {
            while (e is System.Reflection.TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ----- objects and scenes -----

        internal static void OnCreated(GameObject go)
        {
            if (_assetDepth > 0)
            {
                go.isAsset = true;
                _assets.Add(go);
                return;
            }
            go.sceneHandle = _buildingScene != 0 ? _buildingScene : _activeScene;
            go.pending = _buildingScene != 0 || cloning > 0;
            _roots.Add(go);
        }

        internal static void FinishClone(GameObject root)
        {
            if (root.isAsset || _buildingScene != 0)
            {
                return;
            }
            root.pending = false;
            if (root.live)
            {
                Serializer.FillReferences(root);
            }
            if (root.live && root.activeInHierarchy)
            {
                Activated(root);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            _roots.Remove(go);
            _assets.Remove(go);
        }

        internal static void AddRoot(GameObject go)
        {
            if (go.isAsset)
            {
                _assets.Add(go);
            }
            else
            {
                if (go.sceneHandle == 0)
                {
                    go.sceneHandle = _activeScene;
                }
                _roots.Add(go);
            }
        }

        internal static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (Transform child in go.transform.children)
            {
                MarkAsset(child.gameObject);
            }
        }

        internal static int SceneIndex(int handle) => _sceneIndexByHandle.TryGetValue(handle, out int index) ? index : -1;

        internal static string SceneName(int handle) =>
            _scenes.TryGetValue(SceneIndex(handle), out Tuple<string, Action> scene) ? scene.Item1 : (handle == DontDestroyScene ? "DontDestroyOnLoad" : "");

        internal static Scene ActiveScene => new Scene(_activeScene);

        internal static void QueueSceneLoad(int buildIndex, LoadSceneMode mode)
        {
            if (!_scenes.ContainsKey(buildIndex))
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings");
                return;
            }
            _sceneLoads.Add(Tuple.Create(buildIndex, mode));
        }

        internal static int SceneIndexByName(string name) =>
            _scenes.Where(s => s.Value.Item1 == name).Select(s => s.Key).DefaultIfEmpty(-1).First();

        private static void LoadPendingScenes()
        {
            while (_sceneLoads.Count > 0)
            {
                Tuple<int, LoadSceneMode> load = _sceneLoads[0];
                _sceneLoads.RemoveAt(0);
                if (load.Item2 == LoadSceneMode.Single)
                {
                    foreach (GameObject go in _roots.Where(r => r.sceneHandle != DontDestroyScene).ToList())
                    {
                        DestroyNow(go);
                    }
                }
                int handle = _nextHandle++;
                _sceneIndexByHandle[handle] = load.Item1;
                if (load.Item2 == LoadSceneMode.Single || _activeScene == 0)
                {
                    _activeScene = handle;
                }
                int previous = _buildingScene;
                _buildingScene = handle;
                try
                {
                    _scenes[load.Item1].Item2();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
                finally
                {
                    _buildingScene = previous;
                }
                List<GameObject> built = _roots.Where(r => r.pending).ToList();
                foreach (GameObject go in built)
                {
                    go.pending = false;
                }
                foreach (GameObject go in built)
                {
                    Serializer.FillReferences(go);
                }
                foreach (GameObject go in built)
                {
                    if (go.activeInHierarchy && !go.destroyed)
                    {
                        Activated(go);
                    }
                }
                SceneManager.RaiseSceneLoaded(new Scene(handle), load.Item2);
            }
        }

        internal static IEnumerable<GameObject> AllLive()
        {
            foreach (GameObject root in _roots.ToList())
            {
                if (!root.pending && !root.destroyed)
                {
                    foreach (GameObject go in Subtree(root, false))
                    {
                        yield return go;
                    }
                }
            }
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go, bool activeOnly)
        {
            if (activeOnly && !go.activeSelf)
            {
                yield break;
            }
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
            {
                foreach (GameObject sub in Subtree(child.gameObjectRaw, activeOnly))
                {
                    yield return sub;
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in AllLive())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToList())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static List<T> ActiveBehaviours<T>() where T : Component
        {
            List<T> result = new List<T>();
            Stack<Transform> stack = new Stack<Transform>();
            for (int r = _roots.Count - 1; r >= 0; r--)
            {
                GameObject root = _roots[r];
                if (!root.pending && !root.destroyed && root.activeSelf)
                {
                    stack.Push(root.transform);
                }
            }
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop().gameObjectRaw;
                foreach (Component c in go.components)
                {
                    if (c is T t && !c.destroyed && c.awoken)
                    {
                        result.Add(t);
                    }
                }
                List<Transform> children = go.transform.children;
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    if (children[i].gameObjectRaw.activeSelf)
                    {
                        stack.Push(children[i]);
                    }
                }
            }
            return result;
        }

        private static void SendToAll(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour mb in behaviours)
            {
                if (Messages.Find(mb.GetType(), message).Length > 0 && !mb.destroyed && (message == "OnGUI" || mb.started) && mb.isActiveAndEnabled)
                {
                    Messages.Send(mb, message, null);
                }
            }
        }

        // ----- lifecycle -----

        internal static void Activated(GameObject root)
        {
            foreach (GameObject go in Subtree(root, true).ToList())
            {
                foreach (Component c in go.components.ToList())
                {
                    if (!go.activeInHierarchy || go.destroyed)
                    {
                        break;
                    }
                    if (c.destroyed)
                    {
                        continue;
                    }
                    if (!c.awoken)
                    {
                        AwakeComponent(c);
                    }
                    else if (c is Behaviour b && b.enabled && !b.enabledCalled)
                    {
                        EnableComponent(b);
                    }
                }
            }
        }

        internal static void Deactivated(GameObject root)
        {
            // The root itself may already be inactive (SetActive(false)); its active children follow.
            foreach (GameObject go in new[] { root }.Concat(root.transform.children.SelectMany(child => Subtree(child.gameObjectRaw, true))).ToList())
            {
                foreach (Component c in go.components.ToList())
                {
                    if (c is Behaviour b && b.enabledCalled)
                    {
                        DisableComponent(b);
                    }
                    if (c is MonoBehaviour mb)
                    {
                        Coroutines.StopAll(mb);
                    }
                }
            }
        }

        internal static void AwakeComponent(Component c)
        {
            c.awoken = true;
            Serializer.FillReferences(c);
            if (c is MonoBehaviour mb)
            {
                Messages.Send(mb, "Awake", null);
            }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObjectRaw.activeInHierarchy && !b.enabledCalled)
            {
                EnableComponent(b);
            }
        }

        internal static void EnableComponent(Behaviour b)
        {
            b.enabledCalled = true;
            if (b is MonoBehaviour mb)
            {
                Messages.Send(mb, "OnEnable", null);
            }
            else if (b is Animator animator)
            {
                animator.OnEngineEnable();
            }
        }

        internal static void DisableComponent(Behaviour b)
        {
            b.enabledCalled = false;
            if (b is MonoBehaviour mb)
            {
                Messages.Send(mb, "OnDisable", null);
            }
        }

        // ----- destruction -----

        internal static void QueueDestroy(Object obj, float delay)
        {
            _destroyQueue.Add(Tuple.Create(obj, Time.time + delay));
        }

        private static void ProcessDestroyQueue()
        {
            List<Tuple<Object, float>> due = _destroyQueue.Where(d => d.Item2 <= Time.time + 1e-4f).ToList();
            foreach (Tuple<Object, float> d in due)
            {
                _destroyQueue.Remove(d);
                if (Object.Alive(d.Item1))
                {
                    DestroyNow(d.Item1);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.live && go.activeInHierarchy)
                {
                    Deactivated(go);
                }
                foreach (GameObject sub in Subtree(go, false).ToList())
                {
                    foreach (Component c in sub.components.ToList())
                    {
                        if (c is MonoBehaviour mb && c.awoken && !c.destroyed && sub.live)
                        {
                            Messages.Send(mb, "OnDestroy", null);
                        }
                    }
                }
                Transform parent = go.transform.parentRaw;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                }
                else
                {
                    RemoveRoot(go);
                }
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabledCalled)
                {
                    DisableComponent(b);
                }
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                    if (c.awoken)
                    {
                        Messages.Send(mb, "OnDestroy", null);
                    }
                    Invokes.Cancel(mb, null);
                }
                c.gameObjectRaw.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (GameObject sub in Subtree(go, false).ToList())
            {
                foreach (Component c in sub.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        Coroutines.StopAll(mb);
                        Invokes.Cancel(mb, null);
                    }
                    c.destroyed = true;
                }
                sub.destroyed = true;
            }
        }
    }
}
