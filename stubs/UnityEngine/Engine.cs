// Stand-in for the Unity engine's player loop: the host side of the engine stand-in. It keeps the
// loaded objects, builds the scenes the host registers, calls the lifecycle messages as the engine
// does (Awake/OnEnable at first activation, Start before the first Update, Update, coroutines,
// animators, OnGUI, end-of-frame destruction and scene loads), clones objects for Instantiate and
// sends the application focus and pause messages. Rendering is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static List<GameObject> s_objects = new List<GameObject>();
        static List<Coroutine> s_coroutines = new List<Coroutine>();
        static List<Object> s_toDestroy = new List<Object>();
        static List<Action> s_deferred = new List<Action>();
        static List<string> s_sceneNames = new List<string>();
        static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static string s_pendingScene;
        static int s_building;
        static bool s_makingPrefabs;

        /// Seconds of simulated time per frame.
        public static float deltaTime = 1f / 30f;

        /// Where every log line goes (Debug.Log, sounds, URLs, service stand-ins).
        public static Action<string> output = Console.WriteLine;

        public static string persistentDataPath = ".";
        public static string loadedSceneName { get; private set; }
        public static int loadedSceneIndex { get; private set; }
        public static bool quitRequested { get; internal set; }

        public static event Action onReset;
        public static event Action onLateUpdate;

        public static void Write(string line)
        {
            output(line);
        }

        /// Destroys every object (with its OnDestroy) and forgets scenes, time and input, so a new
        /// game can start in the same process.
        public static void Reset()
        {
            Quit();
            s_objects.Clear();
            s_coroutines.Clear();
            s_toDestroy.Clear();
            s_deferred.Clear();
            s_sceneNames.Clear();
            s_scenes.Clear();
            s_pendingScene = null;
            s_building = 0;
            s_makingPrefabs = false;
            loadedSceneName = null;
            loadedSceneIndex = -1;
            quitRequested = false;
            Time.Reset();
            Input.Clear();
            GUI.Reset();
            Random.InitState(0);
            if (onReset != null)
                onReset();
        }

        /// The application ends, as when the player quits: every loaded object is destroyed, with
        /// its OnDestroy.
        public static void Quit()
        {
            // Unlike Unity, no OnApplicationQuit message is sent before this; each loaded object
            // gets only OnDisable and OnDestroy. Prefabs are not in the loaded list, so they are
            // not destroyed here.
            foreach (GameObject go in s_objects.ToArray())
                DestroyNow(go);
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!s_scenes.ContainsKey(name))
                s_sceneNames.Add(name);
            s_scenes[name] = build;
        }

        /// Objects created inside build are prefabs: kept apart from every scene, never awake,
        /// never found, surviving scene loads; Instantiate makes live copies of them.
        public static T MakePrefab<T>(Func<T> build)
        {
            bool was = s_makingPrefabs;
            s_makingPrefabs = true;
            try
            {
                return build();
            }
            finally
            {
                s_makingPrefabs = was;
            }
        }

        /// Loads a scene at once (the host's first scene); the game itself uses Application.LoadLevel.
        public static void LoadScene(string name)
        {
            if (!s_scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered");
                return;
            }

            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.m_transform.m_parent == null && !go.m_persistent)
                    DestroyNow(go);
            }

            loadedSceneName = name;
            loadedSceneIndex = s_sceneNames.IndexOf(name);

            s_building++;
            try
            {
                s_scenes[name]();
            }
            finally
            {
                s_building--;
            }

            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.m_transform.m_parent == null && go.activeInHierarchy)
                    Activate(go);
            }

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.gameObject.activeInHierarchy)
                    Call(mb, "OnLevelWasLoaded", loadedSceneIndex);
            }
        }

        internal static void RequestLoad(string name)
        {
            s_pendingScene = name;
        }

        public static void Defer(Action action)
        {
            s_deferred.Add(action);
        }

        /// Runs one frame.
        public static void Step()
        {
            Time.Advance(deltaTime);

            List<Action> deferred = new List<Action>(s_deferred);
            s_deferred.Clear();
            foreach (Action action in deferred)
                action();

            RunStarts();

            // FixedUpdate is never sent; Update is the only per-frame script message, called in
            // the order of loaded objects and then of their components.
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed)
                    Call(mb, "Update");
            }

            ResumeCoroutines(false);

            foreach (Animator animator in Components<Animator>())
            {
                if (animator.isActiveAndEnabled)
                    animator.Advance(deltaTime);
            }

            // Unlike Unity, scripts' LateUpdate methods are never called; only handlers added to
            // onLateUpdate run at this point of the frame.
            if (onLateUpdate != null)
                onLateUpdate();

            GUI.BeginFrame();
            foreach (MonoBehaviour mb in Behaviours())
            {
                // OnGUI runs once per frame here, whereas Unity calls it at least for layout and
                // repaint and again for each input event.
                if (mb.isActiveAndEnabled && !mb.m_destroyed && mb.m_awake)
                    Call(mb, "OnGUI");
            }
            GUI.EndFrame();

            ResumeCoroutines(true);

            List<Object> doomed = new List<Object>(s_toDestroy);
            s_toDestroy.Clear();
            foreach (Object obj in doomed)
                DestroyNow(obj);

            Input.EndFrame();

            // Application.Quit takes effect at the end of the frame.
            if (quitRequested)
            {
                Quit();
                return;
            }

            if (s_pendingScene != null)
            {
                string name = s_pendingScene;
                s_pendingScene = null;
                LoadScene(name);
            }
        }

        /// Runs frames for the given simulated seconds (at least one frame).
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / deltaTime - 1e-4));
            for (int i = 0; i < frames; i++)
                Step();
        }

        /// The phone's app switcher: focus and pause messages to every active script.
        public static void SetFocus(bool focus)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.gameObject.activeInHierarchy && mb.m_awake)
                    Call(mb, "OnApplicationFocus", focus);
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.gameObject.activeInHierarchy && mb.m_awake)
                    Call(mb, "OnApplicationPause", !focus);
            }
        }

        // ------------------------------------------------------------------
        // Objects
        // ------------------------------------------------------------------

        internal static List<GameObject> LiveObjects()
        {
            List<GameObject> live = new List<GameObject>(s_objects.Count);
            foreach (GameObject go in s_objects)
            {
                if (go.isLive)
                    live.Add(go);
            }
            return live;
        }

        public static List<T> Components<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in LiveObjects())
            {
                foreach (Component c in go.m_components)
                {
                    if (c is T && !c.m_destroyed)
                        found.Add((T)c);
                }
            }
            return found;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Components<MonoBehaviour>();
        }

        internal static void Register(GameObject go)
        {
            if (s_makingPrefabs)
            {
                go.m_prefab = true;
                return;
            }
            s_objects.Add(go);
            if (s_building == 0 && go.activeInHierarchy)
                Activate(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (s_building == 0 && c is MonoBehaviour && c.m_gameObject.activeInHierarchy)
                ActivateBehaviour((MonoBehaviour)c);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (s_building > 0)
                return;
            if (active)
                Activate(go);
            else
                Deactivate(go);
        }

        internal static void Reparented(GameObject go, bool wasActive)
        {
            if (s_building > 0)
                return;
            bool active = go.activeInHierarchy;
            if (active != wasActive)
                ActiveChanged(go, active);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.m_awake || !mb.gameObject.activeInHierarchy || s_building > 0)
                return;
            if (mb.enabled && !mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = true;
                Call(mb, "OnEnable");
            }
            else if (!mb.enabled && mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_destroyed && go.activeInHierarchy)
                    ActivateBehaviour((MonoBehaviour)c);
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.activeInHierarchy)
                    Activate(child.m_gameObject);
            }
        }

        static void ActivateBehaviour(MonoBehaviour mb)
        {
            if (!mb.m_awake)
            {
                mb.m_awake = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.m_onEnableCalled && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_onEnableCalled)
                {
                    mb.m_onEnableCalled = false;
                    Call(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_activeSelf)
                    Deactivate(child.m_gameObject);
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<MonoBehaviour> pending = new List<MonoBehaviour>();
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (mb.m_awake && !mb.m_started && mb.isActiveAndEnabled)
                        pending.Add(mb);
                }
                if (pending.Count == 0)
                    return;
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.m_started || mb.m_destroyed || !mb.isActiveAndEnabled)
                        continue;
                    mb.m_started = true;
                    IEnumerator routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null)
                        StartCoroutine(mb, routine);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !s_toDestroy.Contains(obj))
                s_toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
                return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go == null && c == null)
            {
                // An asset, such as a texture made at run time.
                obj.m_destroyed = true;
                return;
            }
            if (go == null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                    DestroyBehaviour(mb);
                c.m_destroyed = true;
                c.m_gameObject.m_components.Remove(c);
                return;
            }

            if (go.activeInHierarchy)
                Deactivate(go);
            DestroyTree(go);
            if (go.m_transform.m_parent != null)
                go.m_transform.m_parent.m_children.Remove(go.m_transform);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                    DestroyBehaviour(mb);
                c.m_destroyed = true;
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
                DestroyTree(child.m_gameObject);
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        static void DestroyBehaviour(MonoBehaviour mb)
        {
            if (mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = false;
                Call(mb, "OnDisable");
            }
            if (mb.m_awake)
                Call(mb, "OnDestroy");
            StopCoroutines(mb);
        }

        // ------------------------------------------------------------------
        // Messages (private methods too, found through the class chain)
        // ------------------------------------------------------------------

        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo method = FindMethod(mb.GetType(), name);
            if (method == null)
                return null;
            object[] callArgs = method.GetParameters().Length == 0 ? null : args;
            if (callArgs != null && callArgs.Length != method.GetParameters().Length)
                return null;
            try
            {
                return method.Invoke(mb, callArgs);
            }
            catch (TargetInvocationException e)
            {
                // As in the engine, a script's exception is logged and the frame goes on.
                Write("[exception] " + e.InnerException);
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_methods.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                s_methods[type] = methods;
            }
            MethodInfo method;
            if (methods.TryGetValue(name, out method))
                return method;

            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        method = m;
                        break;
                    }
                }
                if (method != null)
                    break;
            }
            methods[name] = method;
            return method;
        }

        // ------------------------------------------------------------------
        // Coroutines
        // ------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.routine = routine;
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines)
            {
                if (co.owner == (object)owner)
                    co.done = true;
            }
            s_coroutines.RemoveAll(c => c.done);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.done)
                    continue;
                if (co.owner.m_destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (co.endOfFrame != endOfFrame)
                    continue;
                if (Time.frameCount < co.resumeFrame || Time.time + 1e-4f < co.resumeTime)
                    continue;
                co.endOfFrame = false;
                Advance(co);
            }
            s_coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine co)
        {
            // MoveNext is called directly rather than through Call, so an exception thrown inside
            // a coroutine is not caught and leaves Step. Unity would log it and stop only that
            // coroutine.
            if (!co.routine.MoveNext())
            {
                co.done = true;
                return;
            }

            object yielded = co.routine.Current;
            // Any yielded value other than WaitForSeconds and WaitForEndOfFrame waits one frame
            // only, including a Coroutine or IEnumerator; Unity would wait for a yielded coroutine
            // to finish.
            co.resumeFrame = Time.frameCount + 1;
            co.resumeTime = 0f;
            if (yielded is WaitForSeconds)
                co.resumeTime = Time.time + ((WaitForSeconds)yielded).seconds;
            else if (yielded is WaitForEndOfFrame)
            {
                co.endOfFrame = true;
                co.resumeFrame = Time.frameCount;
            }
        }

        // ------------------------------------------------------------------
        // Instantiate: clone a hierarchy with its serialized fields
        // ------------------------------------------------------------------

        internal static Object Clone(Object original)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";

            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            }

            if (s_makingPrefabs)
                copy.m_prefab = true;
            else
                Register(copy, map);
            return map[original];
        }

        static void Register(GameObject root, Dictionary<Object, Object> map)
        {
            foreach (Object obj in map.Values)
            {
                if (obj is GameObject)
                    s_objects.Add((GameObject)obj);
            }
            if (s_building == 0 && root.activeInHierarchy)
                Activate(root);
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.m_transform is RectTransform);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.m_activeSelf = source.m_activeSelf;
            map[source] = copy;
            map[source.m_transform] = copy.m_transform;

            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_gameObject = copy;
                copy.m_components.Add(cc);
                map[c] = cc;
            }

            foreach (Transform child in source.m_transform.m_children)
            {
                GameObject childCopy = CloneTree(child.m_gameObject, map);
                childCopy.m_transform.m_parent = copy.m_transform;
                copy.m_transform.m_children.Add(childCopy.m_transform);
            }
            return copy;
        }

        static readonly object Skip = new object();

        /// Engine types copy all their data; the game's scripts copy what the engine serializes:
        /// public fields, of serializable types.
        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    // On game scripts, private fields marked SerializeField are skipped, whereas
                    // Unity's Instantiate keeps them.
                    if (!engineType && !(field.IsPublic && !field.IsInitOnly))
                        continue;
                    if (!engineType && typeof(Delegate).IsAssignableFrom(field.FieldType))
                        continue;
                    object value = MapValue(field.GetValue(from), map, engineType);
                    if (value != Skip)
                        field.SetValue(to, value);
                }
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map, bool engineType)
        {
            // A null field stays null in the clone; Unity's serializer would give a serializable
            // class or array field a new empty instance instead.
            if (value == null)
                return null;
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string)
                return value;
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object element = MapValue(source.GetValue(i), map, engineType);
                    copy.SetValue(element == Skip ? null : element, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in source)
                {
                    object element = MapValue(item, map, engineType);
                    copy.Add(element == Skip ? null : element);
                }
                return copy;
            }
            if (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, map);
                return copy;
            }
            return engineType ? value : Skip;
        }
    }
}
