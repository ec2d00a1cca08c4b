// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, the serialization attributes and coroutine yields),
// written from the callers in src/ and Unity's public API docs. The lifecycle itself runs in Host.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here; in Unity the attribute keeps it in its header field so
        /// the Inspector can show it.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped here, so adding a component never adds the components it requires;
        /// in Unity, AddComponent adds them first.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    /// <summary>
    /// Base of everything the engine owns. A destroyed object equals null and is false in a test, as in
    /// Unity.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Host.Clone(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Host.Clone(original, null, (position, rotation));

        public static void Destroy(Object obj) => Host.Destroy(obj, 0f);

        public static void Destroy(Object obj, float t) => Host.Destroy(obj, t);

        /// <summary>
        /// Only components are tested in FindObjectsOfType, so asking for GameObject finds nothing
        /// here, unlike Unity.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>Components of active objects of the loaded scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (Component component in Host.Live())
            {
                if (component is T match && component.gameObject.activeInHierarchy)
                {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => obj != null;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Gives the bare name; Unity appends the type in parentheses, as "Player
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfState = true;
        [NonSerialized] internal bool isAsset;

        public GameObject() : this("New Game Object") { }

        /// <summary>Passing typeof(RectTransform) gives the object a RectTransform, as for UI.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            this.components.Add(rect ? new RectTransform() : new Transform());
            this.components[0].gameObject = this;
            Host.Register(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => activeSelfState;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelfState)
                    {
                        return false;
                    }
                }
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfState == value)
            {
                return;
            }
            activeSelfState = value;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = Host.NewComponent(this, type);
            Host.Refresh(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T match && !component.destroyed)
                {
                    return match;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T match && !component.destroyed)
                {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default;
        }

        /// <summary>This object and its active descendants, depth first, as in Unity.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in t.gameObject.components)
            {
                if (component is T match && !component.destroyed)
                {
                    found.Add(match);
                }
            }
            foreach (Transform child in t.children)
            {
                Collect(child, found);
            }
        }

        /// <summary>An active object of the loaded scene with this name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.LiveObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool enabledState;
        [NonSerialized] internal bool started;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform => owner.transform;

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                Host.Refresh(owner);
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float resumeAt;
        internal bool realtime;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield, then once a frame as it asks.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(coroutine);
            Host.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in Host.coroutines)
            {
                if (coroutine.owner == this)
                {
                    coroutine.done = true;
                }
            }
        }

        /// <summary>Calls the method of that name after the given seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add((this, methodName, Time.time + time));
        }

        /// <summary>Drops this behaviour's pending calls of the method of that name.</summary>
        public void CancelInvoke(string methodName)
        {
            Host.invokes.RemoveAll(call => call.owner == this && call.method == methodName);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Position is the parent's position plus the local position; rotation and scale compose with the
    /// parent's.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // Only the parent's position is added here; in Unity the parent's rotation and scale
            // also turn and stretch the local position.
            get { return parentTransform == null ? m_LocalPosition : parentTransform.position + m_LocalPosition; }
            set { m_LocalPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation; }
            set
            {
                if (parentTransform == null)
                {
                    m_LocalRotation = value;
                    return;
                }
                Quaternion p = parentTransform.rotation;
                m_LocalRotation = new Quaternion(-p.x, -p.y, -p.z, p.w) * value;
            }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 lossyScale =>
            parentTransform == null ? m_LocalScale : Vector3.Scale(parentTransform.lossyScale, m_LocalScale);

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            // Only the world position is kept here; in Unity, worldPositionStays also keeps the
            // world rotation and scale.
            if (worldPositionStays)
            {
                position = world;
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                Host.Refresh(gameObject);
            }
        }

        /// <summary>A child by name, or a path of names split by '/'; inactive children too.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current.children.Find(child => child.name == part && !child.destroyed);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        /// <summary>
        /// A root always gives 0 here; in Unity it gives its place among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // A root object is left as it is here; in Unity this reorders it among the scene's
            // root objects.
            if (parentTransform == null)
            {
                return;
            }
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(Math.Min(Math.Max(index, 0), siblings.Count), this);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    /// <summary>A UI rectangle in screen pixels around its position (pivot in the middle).</summary>
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>Bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // Rotation and anchors are ignored, so the corners always form an axis-aligned box; in
            // Unity the corners turn with the rectangle.
            Vector3 c = position;
            Vector3 s = lossyScale;
            float w = m_SizeDelta.x * s.x / 2;
            float h = m_SizeDelta.y * s.y / 2;
            fourCornersArray[0] = new Vector3(c.x - w, c.y - h, c.z);
            fourCornersArray[1] = new Vector3(c.x - w, c.y + h, c.z);
            fourCornersArray[2] = new Vector3(c.x + w, c.y + h, c.z);
            fourCornersArray[3] = new Vector3(c.x + w, c.y - h, c.z);
        }
    }
}
