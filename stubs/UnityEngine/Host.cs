// Stand-in for the Unity engine's player loop: the host's calls (not Unity's) that register scenes
// and resources, name the prefs file, run frames and pause, resume or quit the application; and the
// lifecycle it drives (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy,
// coroutines, Invoke, deferred Destroy, scene loading, Instantiate's copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static List<GameObject> objects = new List<GameObject>();
        static List<Component> components = new List<Component>();
        static List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static List<(Object target, float at)> toDestroy = new List<(Object, float)>();
        static List<(Action action, int frame, float at)> later = new List<(Action, int, float)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static int pendingScene = -1;
        internal static int activeScene = -1;
        static float fixedTime;

        /// <summary>Every line written through Debug, in order.</summary>
        public static List<string> Logs = new List<string>();

        /// <summary>Sent each line written through Debug; the example prints them.</summary>
        public static event Action<string> OnLog;

        internal static void RaiseLog(string line) => OnLog?.Invoke(line);

        /// <summary>The build of a scene: it creates the scene's objects; their lifecycle starts after it.</summary>
        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>What Resources.Load finds under the path; the object becomes an asset.</summary>
        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = Asset(asset);
        }

        /// <summary>
        /// Takes an object out of the scene, as a prefab or other asset: it gets no lifecycle and survives
        /// scene loads.
        /// </summary>
        public static T Asset<T>(T asset) where T : Object
        {
            GameObject go = (asset as GameObject) ?? (asset as Component)?.gameObject;
            if (go != null)
            {
                foreach (Transform t in Hierarchy(go.transform))
                {
                    t.gameObject.isAsset = true;
                    objects.Remove(t.gameObject);
                    components.RemoveAll(c => c.gameObject == t.gameObject);
                }
            }
            return asset;
        }

        public static void SetPrefsFile(string path) => PlayerPrefs.Open(path);

        /// <summary>
        /// One frame: a pending scene load, the calls left for this frame, Start, fixed steps with
        /// physics, Update, coroutines and Invoke, tweens, LateUpdate, then the destroys.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = Math.Min(deltaTime, Time.maximumDeltaTime);
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += deltaTime;

            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                Load(index);
            }
            foreach (var call in later.ToArray())
            {
                if (call.frame < Time.frameCount && Time.time >= call.at)
                {
                    later.Remove(call);
                    call.action();
                }
            }
            RunStarts();

            fixedTime += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Send("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;

            Send("Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                float now = coroutine.realtime ? Time.realtimeSinceStartup : Time.time;
                if (!coroutine.done && coroutine.frame < Time.frameCount && now >= coroutine.resumeAt)
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var call in invokes.ToArray())
            {
                if (Time.time >= call.at)
                {
                    invokes.Remove(call);
                    if (call.owner)
                    {
                        Call(call.owner, call.method);
                    }
                }
            }
            DG.Tweening.DOTween.Update(Time.deltaTime);
            Send("LateUpdate");

            foreach (var entry in toDestroy.ToArray())
            {
                if (Time.time >= entry.at)
                {
                    toDestroy.Remove(entry);
                    DestroyNow(entry.target);
                }
            }
            Input.EndFrame();
        }

        public static void Pause() => SendAll("OnApplicationPause", true);

        public static void Resume() => SendAll("OnApplicationPause", false);

        public static void Quit()
        {
            SendAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Runs the action on a later frame: the next one, or once the game seconds have passed.</summary>
        internal static void Later(Action action, float seconds = 0f) =>
            later.Add((action, Time.frameCount, Time.time + seconds));

        internal static void RequestScene(int buildIndex) => pendingScene = buildIndex;

        internal static IEnumerable<Component> Live() => components.ToArray();

        internal static IEnumerable<GameObject> LiveObjects() => objects.ToArray();

        static void Load(int index)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            coroutines.Clear();
            invokes.Clear();
            toStart.Clear();
            toDestroy.RemoveAll(entry => entry.target.destroyed);
            activeScene = index;
            loading = true;
            try
            {
                scenes[index]();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    Refresh(go);
                }
            }
            SceneManager.RaiseLoaded(new Scene { buildIndex = index });
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            components.Add(go.transform);
        }

        internal static Component NewComponent(GameObject go, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Defaults(component, type, 0);
            component.gameObject = go;
            go.components.Add(component);
            if (!go.isAsset)
            {
                components.Add(component);
            }
            return component;
        }

        /// <summary>
        /// As Unity's serializer does, a serialized list, array, string or serializable class is never
        /// null: an empty one is made.
        /// </summary>
        static void Defaults(object target, Type type, int depth)
        {
            for (Type t = type; t != null && t != typeof(object) && depth < 7; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    Type ft = field.FieldType;
                    if (field.GetValue(target) != null || !Serialized(field) || !Copyable(ft) || typeof(Object).IsAssignableFrom(ft)
                        || ft.IsValueType || ft == typeof(object))
                    {
                        continue;
                    }
                    object value = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft, true);
                    if (!ft.IsArray && ft != typeof(string) && !typeof(IList).IsAssignableFrom(ft))
                    {
                        Defaults(value, ft, depth + 1);
                    }
                    field.SetValue(target, value);
                }
            }
        }

        static bool Serialized(FieldInfo field) =>
            (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly;

        /// <summary>
        /// Brings the lifecycle of the object and its children up to date with their active and
        /// enabled states: Awake and OnEnable for what became active, OnDisable for what stopped.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            if (loading || go.isAsset)
            {
                return;
            }
            foreach (Transform t in Hierarchy(go.transform))
            {
                foreach (Component component in t.gameObject.components.ToArray())
                {
                    if (component.destroyed)
                    {
                        continue;
                    }
                    bool active = t.gameObject.activeInHierarchy;
                    if (active && !component.awoken)
                    {
                        component.awoken = true;
                        Call(component, "Awake");
                        active = t.gameObject.activeInHierarchy;
                    }
                    bool on = active && component.awoken && (!(component is Behaviour b) || b.enabled);
                    if (on && !component.enabledState)
                    {
                        component.enabledState = true;
                        Call(component, "OnEnable");
                        if (component is MonoBehaviour mb && !mb.started && !toStart.Contains(mb))
                        {
                            toStart.Add(mb);
                        }
                    }
                    else if (!on && component.enabledState)
                    {
                        component.enabledState = false;
                        Call(component, "OnDisable");
                    }
                    if (!active && component is MonoBehaviour stopped)
                    {
                        stopped.StopAllCoroutines();
                    }
                }
            }
        }

        static List<Transform> Hierarchy(Transform root)
        {
            var all = new List<Transform> { root };
            for (int i = 0; i < all.Count; i++)
            {
                all.AddRange(all[i].children);
            }
            return all;
        }

        static void RunStarts()
        {
            while (toStart.Count > 0)
            {
                MonoBehaviour mb = toStart[0];
                toStart.RemoveAt(0);
                if (!mb.started && mb.enabledState && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        static void Send(string message)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour mb && mb.started && mb.enabledState && !mb.destroyed)
                {
                    Call(mb, message);
                }
            }
        }

        static void SendAll(string message, params object[] args)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour mb && mb.awoken && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, message, args);
                }
            }
        }

        /// <summary>Sends a message to every script of the object, enabled or not (as collisions are).</summary>
        internal static void SendMessage(GameObject go, string message, object arg)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour mb && !mb.destroyed && mb.awoken)
                {
                    Call(mb, message, arg);
                }
            }
        }

        /// <summary>Calls the method of that name, private ones and base classes' too; errors are logged.</summary>
        internal static void Call(Component target, string name, params object[] args)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                }
                methods[(type, name)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            coroutine.frame = Time.frameCount;
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                coroutine.done = true;
                return;
            }
            switch (coroutine.routine.Current)
            {
                case WaitForSeconds wait:
                    coroutine.realtime = false;
                    coroutine.resumeAt = Time.time + wait.seconds;
                    break;
                case WaitForSecondsRealtime wait:
                    coroutine.realtime = true;
                    coroutine.resumeAt = Time.realtimeSinceStartup + wait.seconds;
                    break;
                // Any other yielded value, such as a nested coroutine, an IEnumerator or a
                // WaitUntil, resumes on the next frame in this stub, while Unity waits for the
                // nested routine to finish or for the condition to hold.
                default:
                    coroutine.realtime = false;
                    coroutine.resumeAt = 0;
                    break;
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                toDestroy.Add((obj, Time.time + t));
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is Component component && !(obj is Transform))
            {
                Remove(component);
                component.gameObject.components.Remove(component);
                return;
            }
            GameObject go = (obj as GameObject) ?? ((Component)obj).gameObject;
            List<Transform> all = Hierarchy(go.transform);
            foreach (Transform t in all)
            {
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    Remove(c);
                }
            }
            go.transform.parentTransform?.children.Remove(go.transform);
            foreach (Transform t in all)
            {
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
            }
        }

        static void Remove(Component component)
        {
            if (component.destroyed)
            {
                return;
            }
            if (component.enabledState)
            {
                component.enabledState = false;
                Call(component, "OnDisable");
            }
            if (component.awoken)
            {
                Call(component, "OnDestroy");
            }
            if (component is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                invokes.RemoveAll(call => call.owner == mb);
            }
            component.destroyed = true;
            components.Remove(component);
        }

        /// <summary>
        /// Instantiate: copies the object's hierarchy and each component's public and [SerializeField]
        /// fields (serializable classes, lists and arrays deep; delegates not at all); references to
        /// objects inside the copied hierarchy point at their copies.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, (Vector3 position, Quaternion rotation)? place) where T : Object
        {
            GameObject source = (original as GameObject) ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, pair.Value, from.GetType(), map);
                }
            }
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            if (place.HasValue)
            {
                copy.transform.position = place.Value.position;
                copy.transform.rotation = place.Value.rotation;
            }
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.activeSelfState = source.activeSelfState;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                if (!(component is Transform) && !component.destroyed)
                {
                    map[component] = NewComponent(copy, component.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (Serialized(field) && Copyable(field.FieldType))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), map));
                    }
                }
            }
        }

        static bool Copyable(Type type)
        {
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            if (type.IsArray)
            {
                return Copyable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Copyable(type.GetGenericArguments()[0]);
            }
            // Any struct and any field typed object count as copyable in this stub, while Unity
            // serializes a custom struct only when it is marked Serializable and never serializes
            // a field typed object, so Unity's Instantiate leaves such fields at their defaults.
            return type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string) || type == typeof(object)
                || typeof(Object).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out object mapped) ? mapped : obj;
                case string _:
                    return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(CopyValue(item, map));
                    }
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }
            object copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, type, map);
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// Only the build index is kept in this stub, while Unity's Scene also carries a name, a
        /// path and other data.
        /// </summary>
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode
    {
        /// <summary>
        /// Only Single exists here, while Unity also has Additive, which keeps the scenes already
        /// loaded.
        /// </summary>
        Single
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The scene that the host registered under the index replaces this one next frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.RequestScene(sceneBuildIndex);

        public static Scene GetActiveScene() => new Scene { buildIndex = Host.activeScene };

        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}
