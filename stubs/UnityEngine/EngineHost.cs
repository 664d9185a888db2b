// Not part of Unity: the host's entry to the engine stand-in. It holds the world (objects, scripts, coroutines,
// pending destroys), runs the lifecycle and one frame per Step, and lets the host set input, platform and screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static RuntimePlatform platform;
        public static SystemLanguage systemLanguage;
        public static NetworkReachability internetReachability;
        public static int screenWidth, screenHeight;
        public static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>(); // what Resources.Load gives for a path the host stands in for

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        static EngineHost()
        {
            Reset(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game"));
        }

        /// <summary>
        /// Old objects are only flagged destroyed, with no OnDisable or OnDestroy run, so
        /// references that scripts still hold test false afterwards.
        /// </summary>
        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            doomed.Clear();
            prefabs.Clear();
            Time.Reset();
            Input.Reset();
            Application.persistentDataPath = persistentDataPath;
            Application.loadedLevelName = "";
            PlayerPrefs.Load();
            platform = RuntimePlatform.Android;
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.NotReachable;
            screenWidth = 720;
            screenHeight = 1280;
        }

        /// <summary>
        /// Runs one frame as Start, Update, coroutines, LateUpdate, then the destroys that are due;
        /// unlike Unity, no FixedUpdate, physics step or OnGUI runs.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.NextFrame();
            MonoBehaviour[] scripts = behaviours.ToArray();
            foreach (MonoBehaviour m in scripts)
                if (!m.started && !m.destroyed && m.isActiveAndEnabled)
                {
                    m.started = true;
                    Call(m, "OnApplicationPause", false, true);
                    Call(m, "Start");
                }
            foreach (MonoBehaviour m in scripts)
                if (m.started && !m.destroyed && m.isActiveAndEnabled) Call(m, "Update");
            foreach (Coroutine co in routines.ToArray())
                if (!co.done && co.frame < Time.frameCount && (co.waitFor != null ? co.waitFor.done : Time.time >= co.resumeAt))
                    Advance(co);
            routines.RemoveAll(co => co.done);
            foreach (MonoBehaviour m in scripts)
                if (m.started && !m.destroyed && m.isActiveAndEnabled) Call(m, "LateUpdate");
            for (int i = 0; i < doomed.Count; i++)
                if (doomed[i].Value <= Time.time)
                {
                    Object o = doomed[i].Key;
                    doomed.RemoveAt(i--);
                    DestroyNow(o);
                }
            behaviours.RemoveAll(m => m.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        public static void SetTouches(params Touch[] touches) { Input.touches = touches; }
        public static void SetMouse(Vector3 position, bool leftButtonDown) { Input.mousePosition = position; Input.mouseDown = leftButtonDown; }
        public static void SetKey(KeyCode key, bool down) { if (down) Input.held.Add(key); else Input.held.Remove(key); }

        // ---- object lifecycle ----

        internal static void Destroy(Object obj, float delay)
        {
            if (obj) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy) ActiveChanged(g, false, true);
                Tree(g, false, x => { foreach (Component c in x.components.ToArray()) if (!(c is Transform)) Remove(c); });
                Tree(g, false, x => x.destroyed = x.transform.destroyed = true);
                g.transform.Attach(null);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.isActiveAndEnabled) Guard(() => c.EngineEnable(false));
                Remove(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Remove(Component c)
        {
            Guard(c.EngineDestroy);
            c.destroyed = true;
            if (c is MonoBehaviour m) StopCoroutines(m, null);
        }

        internal static void Wake(Component c)
        {
            Guard(c.EngineAwake);
            if (c is Behaviour b && b.enabled && c.go.activeInHierarchy && !c.destroyed) Guard(() => c.EngineEnable(true));
        }

        internal static void Activate(GameObject root) { if (root.activeInHierarchy) ActiveChanged(root, true); }

        // the object and those beneath it that follow its active state now run Awake/OnEnable or OnDisable
        internal static void ActiveChanged(GameObject root, bool active, bool destroying = false)
        {
            Tree(root, true, g =>
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.destroyed || !destroying && g.activeInHierarchy != active) continue;
                    if (active) Wake(c);
                    else
                    {
                        if (c is Behaviour b && b.enabled) Guard(() => c.EngineEnable(false));
                        if (c is MonoBehaviour m) StopCoroutines(m, null);
                    }
                }
            });
        }

        static void Tree(GameObject g, bool onlyActiveSelf, Action<GameObject> action)
        {
            action(g);
            foreach (Transform child in g.transform)
                if (!onlyActiveSelf || child.gameObject.activeSelf) Tree(child.gameObject, onlyActiveSelf, action);
        }

        // ---- calls by name ----

        static MethodInfo Method(Type type, string name, object value, bool withValue)
        {
            if (!methodCache.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters));
                methodCache[(type, name)] = found = list.ToArray();
            }
            Func<MethodInfo, bool> takesValue = m => m.GetParameters().Length == 1 &&
                (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            return withValue ? found.FirstOrDefault(takesValue) ?? found.FirstOrDefault(m => m.GetParameters().Length == 0)
                             : found.FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        // calls a method of the script by name; a lifecycle method written as IEnumerator runs as a coroutine
        internal static void Call(MonoBehaviour target, string name, object value = null, bool withValue = false)
        {
            MethodInfo m = Method(target.GetType(), name, value, withValue);
            if (m != null && Invoke(target, m, value) is IEnumerator routine) StartCoroutine(target, routine, null);
        }

        internal static bool Send(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Method(target.GetType(), name, value, true);
            if (m != null) Invoke(target, m, value);
            return m != null;
        }

        internal static IEnumerator Routine(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Method(target.GetType(), name, value, value != null);
            if (m == null) Debug.LogError("Coroutine '" + name + "' couldn't be started!");
            return m == null ? null : Invoke(target, m, value) as IEnumerator;
        }

        static object Invoke(MonoBehaviour target, MethodInfo m, object value)
        {
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { value } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        static void Guard(Action action)
        {
            try { action(); } catch (Exception e) { Debug.LogException(e); }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, name = name };
            co.stack.Push(routine);
            routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in routines)
                if (co.owner == (object)owner && (name == null || co.name == name)) co.done = true;
        }

        // runs the coroutine up to its next yield and notes when it goes on
        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            co.resumeAt = 0f;
            co.frame = Time.frameCount;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); }
                if (co.done) return;
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                // Any yielded value other than a nested IEnumerator, a WaitForSeconds or an
                // unfinished Coroutine, null included, waits for the next frame's coroutine pass
                // after Update; Unity instead resumes WaitForEndOfFrame later in the same frame
                // and WaitForFixedUpdate after physics.
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                else if (y is Coroutine other && !other.done) co.waitFor = other;
                return;
            }
        }
    }
}
