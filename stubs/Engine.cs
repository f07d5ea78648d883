// Stand-in for Unity's player loop, the part of the host that runs the game's scripts: not Unity.
// Scenes are built by the host in code; Engine wires their lifecycle as Unity does (Awake and OnEnable
// once the scene is complete, Start before the first Update, FixedUpdate every 0.02 s of scaled time,
// coroutines, invokes), and hands trigger and collision messages on when the host says two things touch.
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
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        static int frame;
        static double now, fixedAccumulator;
        internal static string pendingScene;

        /// <summary>Builds the named scene's objects; the host sets it.</summary>
        public static Action<string> sceneBuilder;
        public static string sceneName { get; private set; }
        /// <summary>How many scenes have loaded, so the host sees a scene load again.</summary>
        public static int sceneLoads { get; private set; }
        /// <summary>Names of the clips that AudioSources started, for the host to read and clear.</summary>
        public static readonly List<string> soundsStarted = new List<string>();
        public static IReadOnlyList<GameObject> Objects => objects;

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return messages[(type, name)] = m;
        }

        /// <summary>Calls a message by name; an exception is logged, as Unity does, and the loop goes on.</summary>
        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            var m = FindMessage(mb.GetType(), message);
            if (m == null) return;
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        static void SendAll(GameObject go, string message, object arg)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) Send(mb, message, arg);
        }

        /// <summary>Awake once, then OnEnable; a scene's pass skips what a SetActive during it has woken already.</summary>
        internal static void Awaken(List<GameObject> list, Component only = null, bool newOnly = false)
        {
            if (building) return;
            foreach (var go in list)
                foreach (var mb in go.components.OfType<MonoBehaviour>().Where(c => only == null || c == only).ToList())
                {
                    if (!go.activeInHierarchy || mb.destroyed || newOnly && mb.awoken) continue;
                    if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
                    if (mb.enabled && go.activeInHierarchy && !mb.destroyed) Send(mb, "OnEnable");
                }
        }

        /// <summary>OnDisable, and the coroutines of objects going inactive end.</summary>
        internal static void Disable(List<GameObject> list)
        {
            foreach (var go in list)
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    coroutines.RemoveAll(c => c.owner == mb);
                    if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                }
        }

        /// <summary>
        /// No OnDestroy is sent to any component of the destroyed objects in this stub, unlike
        /// Unity, which sends OnDestroy to each component that was awake.
        /// </summary>
        internal static void Destroy(GameObject go)
        {
            if (go.destroyed) return;
            var all = go.transform.Subtree().ToList();
            var active = all.Where(o => o.activeInHierarchy).ToList();
            foreach (var o in all) o.destroyed = true;
            Disable(active);
            go.transform.parent?.children.Remove(go.transform);
            foreach (var o in all)
            {
                foreach (var c in o.components) c.destroyed = true;
                objects.Remove(o);
            }
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        internal static void Destroy(Component c)
        {
            // Removing a single component also sends no OnDestroy here, unlike Unity.
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                coroutines.RemoveAll(k => k.owner == mb);
                if (mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        /// <summary>Copies the object with its children and components; references into the copy point at the copies.</summary>
        internal static GameObject Clone(GameObject original, Vector3? position = null, Quaternion? rotation = null)
        {
            var map = new Dictionary<Object, Object>();
            bool was = building;
            building = true;
            var copy = CloneTree(original, map, null);
            building = was;
            copy.name = original.name + "(Clone)";
            if (position.HasValue) (copy.transform.position, copy.transform.rotation) = (position.Value, rotation.Value);
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform))) Remap(c, map);
            Awaken(copy.transform.Subtree().ToList(), newOnly: true);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, Transform parent)
        {
            var dst = new GameObject(src.name) { tag = src.tag, active = src.activeSelf };
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            dst.transform.Attach(parent);
            foreach (var c in src.components.Where(c => !(c is Transform)))
            {
                var k = (Component)c.CloneRaw();
                k.gameObject = dst;
                if (k is MonoBehaviour mb) mb.awoken = mb.started = false;
                dst.components.Add(k);
                map[c] = k;
            }
            for (int i = 0; i < src.transform.childCount; i++) CloneTree(src.transform.GetChild(i).gameObject, map, dst.transform);
            return dst;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(c, n);
                    else if (v is Object[] arr && arr.Any(x => x is object && map.ContainsKey(x)))
                    {
                        var copy = (Object[])arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy[i] is object && map.TryGetValue(copy[i], out var m)) copy[i] = m;
                        f.SetValue(c, copy);
                    }
                }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) { coroutines.Remove(co); return; }
            co.waiting = co.routine.Current;
            co.frame = frame;
            if (co.waiting is WaitForSeconds w) co.until = Time.time + w.seconds;
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var co in coroutines.Where(ready).ToList())
                if (coroutines.Contains(co)) Step(co);
        }

        /// <summary>Update or FixedUpdate to every started, enabled behaviour on an active object.</summary>
        static void ForEach(string message)
        {
            foreach (var go in objects.ToList())
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                    if (FindMessage(mb.GetType(), message) != null && go.activeInHierarchy && !mb.destroyed && mb.enabled && mb.started)
                        Send(mb, message);
        }

        /// <summary>Start once, before the component's first Update or FixedUpdate.</summary>
        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var go in objects.ToList())
                    foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                        if (mb.awoken && !mb.started && mb.enabled && go.activeInHierarchy && !mb.destroyed)
                        {
                            mb.started = any = true;
                            Send(mb, "Start");
                        }
            }
        }

        /// <summary>One frame of dt seconds: fixed steps on scaled time, Update, coroutines, invokes, then a pending scene load.</summary>
        public static void Frame(float dt)
        {
            frame++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            now += Time.deltaTime;
            Time.time = (float)now;
            fixedAccumulator += Time.deltaTime;
            // Here a long dt runs every fixed step it spans, e.g. dt 1 s gives 50 FixedUpdate
            // calls in one frame. Unity caps the time one frame may add with
            // Time.maximumDeltaTime, so it runs fewer.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                float scaled = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                RunStarts();
                ForEach("FixedUpdate");
                Resume(c => c.waiting is WaitForFixedUpdate);
                Time.deltaTime = scaled;
            }
            RunStarts();
            ForEach("Update");
            Resume(c => c.waiting == null && c.frame < frame || c.waiting is WaitForSeconds && Time.time + 1e-4 >= c.until);
            foreach (var call in invokes.Where(i => Time.time + 1e-4 >= i.at).ToList())
            {
                invokes.Remove(call);
                if (!call.owner.destroyed) Send(call.owner, call.method);
            }
            if (pendingScene != null) LoadScene(pendingScene);
        }

        /// <summary>Runs frames at 60 a second for that long.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++) Frame(1f / 60);
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, builds the scene, then wakes it.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) Destroy(go);
            sceneName = name;
            sceneLoads++;
            int first = objects.Count;
            building = true;
            try { sceneBuilder(name); }
            finally { building = false; }
            Awaken(objects.Skip(first).ToList(), newOnly: true);
        }

        /// <summary>Trigger message ("Enter", "Stay", "Exit") to both sides, between enabled colliders on active objects.</summary>
        public static bool Trigger(string phase, Collider a, Collider b)
        {
            // Only enabled colliders on active objects are checked here. Unity sends trigger
            // messages only when at least one collider is a trigger and a Rigidbody is involved;
            // this stub sends them for any two colliders the host names.
            if (!Touching(a, b)) return false;
            SendAll(a.gameObject, "OnTrigger" + phase, b);
            SendAll(b.gameObject, "OnTrigger" + phase, a);
            return true;
        }

        public static bool Collide(Collider a, Collider b, Vector3 relativeVelocity)
        {
            // Only OnCollisionEnter is sent here, with no Rigidbody check. Unity also needs a
            // Rigidbody, and sends OnCollisionStay and OnCollisionExit as contact goes on and
            // ends.
            if (!Touching(a, b)) return false;
            SendAll(a.gameObject, "OnCollisionEnter", new Collision(b, relativeVelocity));
            SendAll(b.gameObject, "OnCollisionEnter", new Collision(a, relativeVelocity));
            return true;
        }

        static bool Touching(Collider a, Collider b) =>
            a && b && a.enabled && b.enabled && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy;

        public static void Quit()
        {
            foreach (var go in objects.Where(o => o.activeInHierarchy).ToList()) SendAll(go, "OnApplicationQuit", null);
        }

        /// <summary>Destroys everything, kept objects too, and resets time: a new run in the same process.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) Destroy(go);
            coroutines.Clear();
            invokes.Clear();
            soundsStarted.Clear();
            pendingScene = null;
            Time.timeScale = 1;
            now = fixedAccumulator = 0;
            Time.time = 0;
        }
    }
}
