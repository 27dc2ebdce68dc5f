// Stand-in for Unity's player loop: the live objects, MonoBehaviour messages by name, the frame
// (fixed steps with physics, Start, Update, Invoke timers, coroutines, LateUpdate, end of frame,
// destroys, scene loads), Instantiate's cloning and the scene manager. The example and the tests
// call Engine.Frame() in Unity's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float at)> Doomed = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> MethodCache = new Dictionary<(Type, string), MethodInfo>();
        private static int _building;
        private static string _pendingScene;
        private static int _sceneHandle;

        // Physics2D.Simulate, found by name so the loop does not depend on the physics file.
        private static readonly Action<float> PhysicsStep = typeof(Engine).Assembly.GetType("UnityEngine.Physics2D")
            ?.GetMethod("Simulate", new[] { typeof(float) }) is MethodInfo m ? step => m.Invoke(null, new object[] { step }) : null;

        internal static Scene ActiveScene = new Scene("", 0);
        internal static readonly Scene DontDestroyScene = new Scene("DontDestroyOnLoad", -1);
        internal static Scene SceneForNewObjects => ActiveScene;

        /// <summary>Scene builders by name: Unity's scene files, registered by whoever plays Unity's part.</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        internal class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
            public float Repeat;
        }

        /// <summary>Loads a scene at once (the first scene of a run); later loads go through SceneManager.</summary>
        public static void LoadFirstScene(string name)
        {
            _pendingScene = name;
            LoadPendingScene();
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            Time.BeginFrame();
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f)
            {
                Time.BeginFixedStep();
                foreach (var mb in Running()) Send(mb, "FixedUpdate", null);
                PhysicsStep?.Invoke(Time.fixedDeltaTime);
            }
            RunStarts();
            foreach (var mb in Running()) Send(mb, "Update", null);
            RunInvokes();
            RunCoroutines(false);
            foreach (var mb in Running()) Send(mb, "LateUpdate", null);
            RunCoroutines(true);
            RunDestroys();
            LoadPendingScene();
            Input.EndFrame();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        public static void Seconds(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-6f && !QuitRequested) Frame();
        }

        /// <summary>The player exits: every object is destroyed (OnDisable, OnDestroy), as Unity does on quitting.</summary>
        public static void Exit()
        {
            foreach (var go in Live.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
        }

        /// <summary>Sends a message to every running behaviour (OnApplicationFocus and the like).</summary>
        public static void Broadcast(string methodName, params object[] args)
        {
            foreach (var mb in Running()) Send(mb, methodName, args);
        }

        private static List<MonoBehaviour> Running() =>
            Behaviours.Where(mb => !mb.Destroyed && mb.Awoken && mb.isActiveAndEnabled).ToList();

        private static void RunStarts()
        {
            foreach (var mb in Running().Where(mb => !mb.Started))
            {
                if (mb.Started || !mb.isActiveAndEnabled) continue;
                mb.Started = true;
                Send(mb, "Start", null);
            }
        }

        private static void RunInvokes()
        {
            foreach (var entry in Invokes.Where(i => i.At <= Time.time + 1e-6f).ToList())
            {
                if (!Invokes.Contains(entry)) continue;
                if (entry.Owner.Destroyed) { Invokes.Remove(entry); continue; }
                if (entry.Repeat > 0) entry.At += entry.Repeat;
                else Invokes.Remove(entry);
                Send(entry.Owner, entry.Method, null);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            Invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + time, Repeat = repeat });

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { Owner = owner, Routine = routine };
            Coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            try
            {
                if (!c.Routine.MoveNext()) { c.Done = true; return; }
            }
            catch (Exception e)
            {
                Report(e);
                c.Done = true;
                return;
            }
            c.Waiting = c.Routine.Current;
            if (c.Waiting is IEnumerator nested) c.Waiting = StartCoroutine(c.Owner, nested);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in Coroutines.ToList())
            {
                if (c.Done || c.Owner.Destroyed || !c.Owner.gameObject.activeInHierarchy) { c.Done = true; continue; }
                bool ready = c.Waiting switch
                {
                    WaitForEndOfFrame _ => endOfFrame,
                    Coroutine inner => !endOfFrame && inner.Done,
                    _ => !endOfFrame
                };
                if (ready) Step(c);
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        internal static bool Send(MonoBehaviour mb, string name, object[] args, bool anyArity = false)
        {
            var type = mb.GetType();
            int count = args?.Length ?? 0;
            if (!MethodCache.TryGetValue((type, name + "/" + count), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && (m.GetParameters().Length == count || m.GetParameters().Length == 0))
                        .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                }
                MethodCache[(type, name + "/" + count)] = method;
            }
            if (method == null) return false;
            try
            {
                var result = method.Invoke(mb, method.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            return true;
        }

        // Unity logs what a script throws and goes on, and so does this loop.
        private static void Report(Exception e) => Console.Error.WriteLine($"Exception: {e}");

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            Behaviours.Add(mb);
            if (_building == 0 && c.gameObject.activeInHierarchy) Wake(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.Awoken)
            {
                mb.Awoken = true;
                Send(mb, "Awake", null);
            }
            if (!mb.Destroyed && mb.enabled && !mb.OnEnableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.OnEnableCalled = true;
                Send(mb, "OnEnable", null);
            }
        }

        private static void Sleep(MonoBehaviour mb)
        {
            if (!mb.OnEnableCalled) return;
            mb.OnEnableCalled = false;
            Send(mb, "OnDisable", null);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (_building > 0 || !mb.Awoken) return;
            if (mb.enabled && mb.gameObject.activeInHierarchy) Wake(mb);
            else if (!mb.enabled) Sleep(mb);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (_building > 0) return;
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true).ToList())
            {
                if (nowActive && mb.gameObject.activeInHierarchy) Wake(mb);
                if (!nowActive) Sleep(mb);
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            obj.DestroyPending = true;
            Doomed.Add((obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            foreach (var d in Doomed.Where(d => d.at <= Time.time + 1e-6f).ToList())
            {
                Doomed.Remove(d);
                DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.Destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (var c in go.Components.ToList()) DestroyComponent(c);
                go.transform.parent?.Children.Remove(go.transform);
                go.Destroyed = true;
                Live.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.Components.Remove(c);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Sleep(mb);
                if (mb.Awoken) Send(mb, "OnDestroy", null);
                Behaviours.Remove(mb);
                Invokes.RemoveAll(i => i.Owner == mb);
            }
            c.Destroyed = true;
        }

        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? place)
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("Instantiate needs a GameObject or Component");
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, worldStays);
            if (place.HasValue)
            {
                copy.transform.position = place.Value.pos;
                copy.transform.rotation = place.Value.rot;
            }
            if (_building == 0 && copy.activeInHierarchy) HierarchyActiveChanged(copy, true);
            return original is GameObject ? copy : map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, layer = source.layer };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.Components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                copy.AttachComponent(cc);
                if (cc is MonoBehaviour mb) Behaviours.Add(mb);
                map[c] = cc;
            }
            foreach (Transform child in source.transform)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
                childCopy.transform.localScale = child.localScale;
            }
            if (!source.activeSelf) copy.SetActive(false);
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == nameof(MonoBehaviour.Awoken) || f.Name == nameof(MonoBehaviour.Started) || f.Name == nameof(MonoBehaviour.OnEnableCalled)) continue;
                    if (t == typeof(Transform) && f.FieldType != typeof(Vector3) && f.FieldType != typeof(Quaternion)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when !(o is null) && map.TryGetValue(o, out var mapped):
                    return mapped;
                case Array array when typeof(Object).IsAssignableFrom(array.GetType().GetElementType()):
                    var a = (Array)array.Clone();
                    for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
                    return a;
                case IList list when list.GetType().IsGenericType && typeof(Object).IsAssignableFrom(list.GetType().GetGenericArguments()[0]):
                    var l = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) l.Add(Remap(item, map));
                    return l;
                default:
                    return value;
            }
        }

        internal static void RequestScene(string name) => _pendingScene = name;

        private static void LoadPendingScene()
        {
            if (_pendingScene == null) return;
            var name = _pendingScene;
            _pendingScene = null;
            if (!SceneBuilders.TryGetValue(name, out var builder))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var go in Live.Where(g => g.transform.parent == null && g.scene.name != DontDestroyScene.name).ToList())
            {
                DestroyNow(go);
            }
            Coroutines.RemoveAll(c => c.Owner.Destroyed);
            ActiveScene = new Scene(name, ++_sceneHandle);
            _building++;
            try { builder(); }
            finally { _building--; }
            foreach (var root in Live.Where(g => g.transform.parent == null && g.scene.name == name).ToList())
            {
                if (root.activeInHierarchy) HierarchyActiveChanged(root, true);
            }
            // What the new scene destroyed while waking (a second copy of a kept object) goes with
            // the load, before it would run a frame.
            RunDestroys();
            SceneManager.RaiseLoaded(ActiveScene);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; }
        public int handle { get; }
        public Scene(string name, int handle) { this.name = name; this.handle = handle; }
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => Engine.ActiveScene;
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}
