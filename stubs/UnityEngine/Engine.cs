// Stand-in for Unity's player loop, and the non-Unity control API that the host and the tests use (Engine.*): frames are
// stepped with virtual time. Each Step: pending scene load, Start, Update, LateUpdate, coroutines, Invoke timers,
// tweens, WaitForEndOfFrame, end-of-frame destroys, then one-frame input is cleared. Messages are sent by reflection and
// an exception in one is logged, as Unity does. No real-time clock, rendering, physics or audio output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Sirenix.OdinInspector;

namespace UnityEngine
{
    public static class Engine
    {
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static double now;
        internal static int frame;
        internal static Scene activeScene = new Scene("", -1);
        static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
        static string pendingScene;
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object owner, double due, string name, Action act)> timers = new List<(Object, double, string, Action)>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        #region control API
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            scenes.Clear();
            pendingScene = null;
            activeScene = new Scene("", -1);
            routines.Clear();
            timers.Clear();
            pendingDestroy.Clear();
            DG.Tweening.DOTween.Clear();
            Input.Clear();
            PlayerPrefs.Clear();
            Resources.ClearCache();
            SceneManager.ClearHandlers();
            now = 0;
            frame = 0;
            QuitRequested = false;
        }

        public static void RegisterScene(string name, int buildIndex, Action build) => scenes[name] = (buildIndex, build);

        public static void Step(float dt = 0.025f)
        {
            frame++;
            now += dt;
            Input.BeginFrame();
            if (pendingScene != null) LoadPendingScene();

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started || !mb.enabledCalled) continue;
                mb.started = true;
                Send(mb, "Start");
            }
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enabledCalled) Send(mb, "Update");
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enabledCalled) Send(mb, "LateUpdate");

            // Coroutines waiting on null or WaitForSeconds resume here, after LateUpdate. In Unity
            // they resume after Update and before LateUpdate, so code that depends on that order
            // behaves differently here.
            foreach (Coroutine c in routines.ToArray())
                if (!c.endOfFrame && frame > c.yieldFrame && (c.wait == null || c.wait())) Resume(c);
            RunTimers();
            DG.Tweening.DOTween.Update(dt);
            foreach (Coroutine c in routines.ToArray())
                if (c.endOfFrame) { c.endOfFrame = false; Resume(c); }

            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            Input.EndFrame();
        }

        public static void Run(float seconds, float dt = 0.025f)
        {
            int n = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < n; i++) Step(dt);
        }

        public static bool RunUntil(Func<bool> cond, float maxSeconds = 60f)
        {
            double end = now + maxSeconds;
            while (!cond() && now < end) Step();
            return cond();
        }

        public static void PressKey(KeyCode k) => Input.pendingKeys.Add(k);
        public static void PressMouse(int button) => Input.pendingMouse.Add(button);
        #endregion

        #region lifecycle
        internal static bool Live(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return false;
            Transform t = go.transform;
            while (!(t.parent is null)) t = t.parent;
            return !t.gameObject.isAsset;
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb && !c.destroyed) list.Add(mb);
            return list;
        }

        // While a scene's builder makes its objects, Awake and OnEnable wait until the whole scene is there, as in Unity.
        static bool loading;

        internal static void Refresh(Component c)
        {
            if (loading || c.destroyed || c is Transform) return;
            GameObject go = c.gameObject;
            if (!c.awoken && Live(go))
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            bool live = Live(go);
            bool enable = c.awoken && !c.destroyed && live && (!(c is Behaviour b) || b.enabled);
            if (enable != c.enabledCalled)
            {
                c.enabledCalled = enable;
                Send(c, enable ? "OnEnable" : "OnDisable");
            }
            if (!live && c is MonoBehaviour mb) StopAllCoroutines(mb);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static bool Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(c, null);
                // Any message method that returns an IEnumerator is run as a coroutine here,
                // Update and Awake included. Unity runs only some messages, such as Start, as
                // coroutines and reports an error for Update.
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
        #endregion

        #region scenes
        internal static void RequestLoad(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingScene = name;
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent is null && !go.persistent) DestroyNow(go);
            activeScene = new Scene(name, scenes[name].index);
            int first = objects.Count;
            loading = true;
            try { scenes[name].build?.Invoke(); }
            finally { loading = false; }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
                if (go.transform.parent is null) RefreshTree(go);
            SceneManager.RaiseLoaded(activeScene, LoadSceneMode.Single);
        }
        #endregion

        #region destroy and clone
        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            if (t > 0f) timers.Add((null, now + t, null, () => Destroy(obj, 0f)));
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // Destroying a Transform is ignored silently here. Unity refuses as well, but logs an
            // error asking for the GameObject to be destroyed instead.
            if (obj is Transform) return;
            if (obj is GameObject go)
            {
                var all = new List<Component>();
                var gos = new List<GameObject>();
                CollectTree(go, gos, all);
                foreach (Component c in all)
                    if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
                foreach (Component c in all)
                    if (c.awoken && !(c is Transform)) Send(c, "OnDestroy");
                go.transform.parentRef?.children.Remove(go.transform);
                go.transform.parentRef = null;
                foreach (Component c in all) c.destroyed = true;
                foreach (GameObject g in gos)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
                if (c.awoken) Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void CollectTree(GameObject go, List<GameObject> gos, List<Component> comps)
        {
            gos.Add(go);
            comps.AddRange(go.components);
            foreach (Transform child in go.transform.children) CollectTree(child.gameObject, gos, comps);
        }

        internal static Object Clone(Object original, Transform parent, bool withParent)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Material m) return new Material(m) { name = m.name + "(Clone)" };
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            GameObject root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
            if (withParent && !(parent is null))
            {
                root.transform.parentRef = parent;
                parent.children.Add(root.transform);
            }
            else root.transform.m_LocalPosition = src.transform.position;
            RefreshTree(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name) { activeSelfFlag = src.activeSelfFlag };
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.m_LocalPosition = src.transform.m_LocalPosition;
            dst.transform.m_LocalScale = src.transform.m_LocalScale;
            dst.transform.m_LocalRotation = src.transform.m_LocalRotation;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectRef = dst;
                dst.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                Transform t = CloneTree(child.gameObject, map).transform;
                t.parentRef = dst.transform;
                dst.transform.children.Add(t);
            }
            return dst;
        }

        // Unity's serializer rule for user fields (public or [SerializeField], of a serializable type; Odin: any type);
        // the stand-ins' own fields are copied as they are, except UnityEvents (runtime listeners are not copied).
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            bool odin = src is SerializedMonoBehaviour;
            for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly) continue;
                    object v = f.GetValue(src);
                    if (stub)
                    {
                        if (!typeof(UnityEventBase).IsAssignableFrom(f.FieldType)) f.SetValue(dst, v is Object o && map.TryGetValue(o, out Object r) ? r : v);
                    }
                    else if (Serial.IsSerialized(f) && (odin || Serial.IsUnityType(f.FieldType)))
                        f.SetValue(dst, CopyValue(v, map, depth, odin));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool odin)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object r) ? r : o;
                case string _: return v;
                case ValueType _: return v;
                case Delegate _: return v;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth, odin), i);
                    return arr;
                case IList list:
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in list) l.Add(CopyValue(e, map, depth, odin));
                    return l;
                case IDictionary dict:
                    var d = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in dict) d[e.Key] = CopyValue(e.Value, map, depth, odin);
                    return d;
            }
            if (depth >= 10 || !(odin || Serial.IsUnityType(v.GetType()))) return v;
            object copy = Serial.New(v.GetType());
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
        #endregion

        #region coroutines and timers
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            routines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            if (c.done) return;
            if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); return; }
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) Finish(c);
                    continue;
                }
                c.yieldFrame = frame;
                c.wait = null;
                switch (top.Current)
                {
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    case WaitForSeconds w: double until = now + w.seconds - 1e-6; c.wait = () => now >= until; break;
                    case WaitForEndOfFrame _: c.endOfFrame = true; break;
                    case Coroutine other: c.wait = () => other.done; break;
                    case AsyncOperation op: c.wait = () => op.isDone; break;
                }
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            routines.Remove(c);
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c != null) Finish(c);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in routines.ToArray())
                if (ReferenceEquals(c.owner, owner) && c.stack.ToArray()[c.stack.Count - 1] == routine) Finish(c);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in routines.ToArray())
                if (ReferenceEquals(c.owner, owner)) Finish(c);
        }

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        {
            timers.Add((owner, now + time - 1e-6, name, () =>
            {
                if (!Send(owner, name)) Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{name} couldn't be called.");
            }));
        }

        internal static void Schedule(Object owner, float delay, Action act) => timers.Add((owner, now + delay - 1e-6, null, act));

        static void RunTimers()
        {
            var due = timers.FindAll(t => t.due <= now);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (var t in due)
            {
                if (!timers.Remove(t)) continue;
                if (!(t.owner is null) && !t.owner) continue;
                try { t.act(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
        #endregion
    }
}
