// Stand-in for the Unity engine: objects, game objects, components, transforms and the MonoBehaviour
// messages, coroutines and invokes, with Unity's lifetime rules (deferred Destroy, destroyed objects
// equal to null and throwing MissingReferenceException when a script, sound or body is used, prefabs
// outside the scene).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    public enum Space { World, Self }

    public class Object
    {
        [NonSerialized] string objectName;
        [NonSerialized] internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override string ToString() => name + " (" + GetType().Name + ")";

        internal void ThrowIfDestroyed()
        {
            if (destroyed)
            {
                throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
            }
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                Engine.QueueDestroy(obj, t);
            }
        }

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Engine.Clone(original, parent, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T t)
                {
                    found.Add(t);
                }
                foreach (Component c in go.components)
                {
                    if (c is T tc)
                    {
                        found.Add(tc);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfField = true;
        [NonSerialized] internal bool activeCache;
        [NonSerialized] internal bool isPrefab;
        [NonSerialized] readonly Transform transformField;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, null) { }

        internal GameObject(string name, bool prefab, Transform parent)
        {
            this.name = name;
            isPrefab = prefab;
            transformField = new Transform();
            transformField.Attach(this);
            components.Add(transformField);
            Engine.Register(this);
            if (parent != null)
            {
                transformField.SetParent(parent, false);
            }
            Engine.Refresh(this);
        }

        public Transform transform => transformField;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !destroyed && !isPrefab && activeSelfField && (transformField.parent == null || transformField.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            activeSelfField = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string tagName) => tag == tagName;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (activeCache)
            {
                c.Activate();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    T found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        /// <summary>
        /// Calls the named method on every MonoBehaviour of this object; the host delivers trigger
        /// and collision messages through it, as Unity's physics does.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Engine.Call(mb, methodName, value);
                }
            }
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.name != path[0] || !go.activeInHierarchy)
                {
                    continue;
                }
                if (path.Length == 1)
                {
                    return go;
                }
                Transform child = go.transform.Find(string.Join("/", path, 1, path.Length - 1));
                if (child != null && child.gameObject.activeInHierarchy)
                {
                    return child.gameObject;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;

        internal void Attach(GameObject go) { owner = go; }

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }

        public bool CompareTag(string tagName) => owner.CompareTag(tagName);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();

        internal virtual void Activate() { }
        internal virtual void Deactivate() { }
        internal virtual void Tick() { }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                if (gameObject.activeCache)
                {
                    if (value)
                    {
                        OnEnabled();
                    }
                    else
                    {
                        OnDisabled();
                    }
                }
            }
        }

        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        internal override void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Call(this, "Awake", null);
            }
            if (enabledField && !destroyed)
            {
                Engine.Call(this, "OnEnable", null);
            }
        }

        internal override void Deactivate()
        {
            if (enabledField && awoken)
            {
                Engine.Call(this, "OnDisable", null);
            }
            Engine.StopCoroutines(this, null);
        }

        internal override void OnEnabled() => Engine.Call(this, "OnEnable", null);
        internal override void OnDisabled() => Engine.Call(this, "OnDisable", null);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            ThrowIfDestroyed();
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            ThrowIfDestroyed();
            MethodInfo method = Engine.FindMethod(GetType(), methodName, value != null);
            object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
            return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, args), methodName);
        }

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal float resumeAt;
        internal int lastStepFrame;
        internal bool done;
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 localPositionField;
        Quaternion localRotationField = Quaternion.identity;
        Vector3 localScaleField = Vector3.one;
        [NonSerialized] Transform parentField;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPositionField; set => localPositionField = value; }
        public Quaternion localRotation { get => localRotationField; set => localRotationField = value; }
        public Vector3 localScale { get => localScaleField; set => localScaleField = value; }

        public Vector3 position
        {
            get => parentField == null ? localPositionField : parentField.TransformPoint(localPositionField);
            set => localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField == null ? localRotationField : parentField.rotation * localRotationField;
            set => localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField);

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        static float Divide(float value, float scale) => scale == 0f ? 0f : value / scale;

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            parentField?.children.Remove(this);
            parentField = newParent;
            newParent?.children.Add(this);
            if (newParent != null && newParent.gameObject.isPrefab)
            {
                Engine.MarkPrefab(gameObject);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Engine.Refresh(gameObject);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part && !child.destroyed)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            rotation = relativeTo == Space.Self ? rotation * turn : turn * rotation;
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(eulers);
            rotation = relativeTo == Space.Self ? rotation * turn : turn * rotation;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
