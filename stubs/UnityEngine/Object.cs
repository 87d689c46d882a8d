// Stand-in for the Unity engine, written for this project; not Unity's code.
// Object (destroyed objects compare equal to null, Destroy, Instantiate, Find), GameObject,
// Component, Behaviour, MonoBehaviour and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";

        /// <summary>Set once the destroy has taken effect; from then on the object equals null.</summary>
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal static bool IsDead(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aDead = IsDead(a);
            bool bDead = IsDead(b);
            if (aDead || bDead)
            {
                return aDead && bDead;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsDead(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return destroyed;
            }
            Object o = other as Object;
            return (object)o != null && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Gives the bare name here, whereas Unity's Object.ToString also appends the type in
            // parentheses, as in "Cube (UnityEngine.GameObject)".
            return name;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Takes effect at the end of the first frame that is t seconds of game time later.</summary>
        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null)
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        /// <summary>Marks the root of obj's hierarchy as kept across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component c = target as Component;
            if ((object)c != null)
            {
                go = c.gameObject;
            }
            if ((object)go != null)
            {
                // A child's whole hierarchy is kept here by marking its root, whereas Unity
                // applies DontDestroyOnLoad only to root objects (or components on them) and logs
                // a warning for a child.
                go.transform.root.gameObject.persistent = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Clone(original, null, true);
        }

        /// <summary>The clone is placed under parent with the original's local position.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Clone(original, parent, false);
        }

        /// <summary>First active object of type T (subclasses included), or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            // Only components are walked, so with T as GameObject this finds nothing (null here,
            // an empty array below), while Unity's FindObjectOfType also returns GameObjects.
            foreach (Component c in Engine.LiveComponents())
            {
                if (c is T && c.gameObject.activeInHierarchy)
                {
                    return (T)(object)c;
                }
            }
            return null;
        }

        /// <summary>Every active object of type T (subclasses included), in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component c in Engine.LiveComponents())
            {
                if (c is T && c.gameObject.activeInHierarchy)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal Transform transformComponent;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        /// <summary>Root marked by DontDestroyOnLoad.</summary>
        internal bool persistent;

        /// <summary>
        /// Any string is accepted here, including one never defined; Unity throws when a tag that
        /// is not defined in the project is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        /// <summary>Passing typeof(RectTransform) gives the object a RectTransform.</summary>
        public GameObject(string name, params Type[] components)
            : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform))
                {
                    AddComponent(t);
                }
            }
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            Transform tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            transformComponent = tr;
            components.Add(tr);
            Engine.Register(this);
            Engine.Register(tr);
        }

        public Transform transform
        {
            get { return transformComponent; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transformComponent.parentTransform;
                return active && ((object)p == null || p.go.activeInHierarchy);
            }
        }

        /// <summary>Activating wakes (Awake) the components below that never woke, unless a scene is being built.</summary>
        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            if (value && activeInHierarchy)
            {
                Engine.AwakeTree(this);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>This object and every descendant, depth first; inactive ones only if includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            foreach (Transform child in go.transformComponent.children)
            {
                CollectInChildren(child.go, includeInactive, found);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// A RectTransform (or any Graphic, which needs one) turns the object's Transform into a
        /// RectTransform. Awake runs at once if the object is active and no scene is being built.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform))
                {
                    MakeRectTransform();
                }
                return transformComponent;
            }
            if (typeof(UnityEngine.UI.Graphic).IsAssignableFrom(type))
            {
                MakeRectTransform();
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.Register(c);
            if (activeInHierarchy)
            {
                Engine.AwakeOne(c);
            }
            return c;
        }

        internal void MakeRectTransform()
        {
            Transform old = transformComponent;
            if (old is RectTransform)
            {
                return;
            }
            RectTransform rt = new RectTransform();
            rt.go = this;
            rt.localPositionValue = old.localPositionValue;
            rt.localScaleValue = old.localScaleValue;
            rt.localEulerAngles = old.localEulerAngles;
            rt.parentTransform = old.parentTransform;
            rt.children.AddRange(old.children);
            foreach (Transform child in rt.children)
            {
                child.parentTransform = rt;
            }
            if ((object)old.parentTransform != null)
            {
                List<Transform> siblings = old.parentTransform.children;
                siblings[siblings.IndexOf(old)] = rt;
            }
            components[components.IndexOf(old)] = rt;
            transformComponent = rt;
            old.destroyed = true;
            Engine.Register(rt);
        }

        /// <summary>Active objects whose tag is tag, in creation order.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                // A tag that is not defined simply matches nothing here and gives an empty array;
                // Unity throws for a tag that is not defined in the project.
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
        internal GameObject go;
        /// <summary>Set when Awake has run (or, for components with no Awake, would have).</summary>
        internal bool awoken;
        internal bool started;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }
}
