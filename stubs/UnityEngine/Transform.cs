// Stand-in for the Unity engine, written for this project; not Unity's code.
// Transform and RectTransform: position and scale only, no rotation maths.
//
// Notes for the host:
// - position = parent.position + parent.lossyScale * localPosition (component-wise).
// - The parent setter and SetParent(p) keep the world position (the local scale is kept as is).
// - `new GameObject(name)` gets a plain Transform. It becomes a RectTransform when the object is
//   made with `new GameObject(name, typeof(RectTransform))`, or on `AddComponent<RectTransform>()`,
//   or when a Graphic (Image, Text, any MaskableGraphic) is added; the replacement keeps the
//   parent, children, local position and scale.
// - RectTransform.sizeDelta is its size; rect is centred on it (x = -w/2, y = -h/2, w, h).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue = Vector3.zero;
        internal Vector3 localScaleValue = Vector3.one;

        /// <summary>Stored only.</summary>
        public Vector3 localEulerAngles = Vector3.zero;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                if ((object)parentTransform == null)
                {
                    return localScaleValue;
                }
                return Vector3.Scale(parentTransform.lossyScale, localScaleValue);
            }
        }

        public Vector3 position
        {
            get
            {
                if ((object)parentTransform == null)
                {
                    return localPositionValue;
                }
                return parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPositionValue);
            }
            set
            {
                localPositionValue = WorldToLocal(parentTransform, value);
            }
        }

        /// <summary>A world point in p's local space (p null: the world itself).</summary>
        internal static Vector3 WorldToLocal(Transform p, Vector3 world)
        {
            if ((object)p == null)
            {
                return world;
            }
            Vector3 d = world - p.position;
            Vector3 s = p.lossyScale;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.parentTransform != null)
                {
                    t = t.parentTransform;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>The new child goes last. Objects that become active in hierarchy wake up.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            if ((object)parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = p;
            if ((object)p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                localPositionValue = WorldToLocal(p, world);
            }
            if (go.activeInHierarchy)
            {
                Engine.AwakeTree(go);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>Direct child of that name ("a/b" goes down a path), or null.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (child.go.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = Vector2.zero;

        internal RectTransform()
        {
        }

        /// <summary>Centred on the transform: (-w/2, -h/2, w, h).</summary>
        public Rect rect
        {
            get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
        }
    }
}
