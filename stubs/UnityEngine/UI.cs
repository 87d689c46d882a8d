// Stand-in for the Unity engine, written for this project; not Unity's code.
// Sprites, SpriteRenderer, the UI graphics (Graphic, MaskableGraphic, Image, Text), VertexHelper
// and RectTransformUtility.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// <summary>Made by the host as a named placeholder.</summary>
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public sealed class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// child's rect, its corners taken to the world by child's position and lossy scale, then
        /// into root's local space (inverse of root's position and lossy scale).
        /// </summary>
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            RectTransform rt = child as RectTransform;
            Rect r = (object)rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f);
            Vector3 p = child.position;
            Vector3 s = child.lossyScale;
            Vector3 worldMin = new Vector3(p.x + r.x * s.x, p.y + r.y * s.y, p.z);
            Vector3 worldMax = new Vector3(p.x + (r.x + r.width) * s.x, p.y + (r.y + r.height) * s.y, p.z);
            Vector3 a = Transform.WorldToLocal(root, worldMin);
            Vector3 b = Transform.WorldToLocal(root, worldMax);
            Vector3 min = new Vector3(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Min(a.z, b.z));
            Vector3 max = new Vector3(System.Math.Max(a.x, b.x), System.Math.Max(a.y, b.y), System.Math.Max(a.z, b.z));
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Mesh data filled by a Graphic's OnPopulateMesh; its lists are readable by the host.</summary>
    public class VertexHelper
    {
        private readonly List<Vector3> positions = new List<Vector3>();
        private readonly List<Color> colors = new List<Color>();
        private readonly List<int> indices = new List<int>();

        public int currentVertCount
        {
            get { return positions.Count; }
        }

        /// <summary>Host: vertex positions in the order added.</summary>
        public IReadOnlyList<Vector3> Positions
        {
            get { return positions; }
        }

        /// <summary>Host: triangle indices, three a triangle.</summary>
        public IReadOnlyList<int> Indices
        {
            get { return indices; }
        }

        public void Clear()
        {
            positions.Clear();
            colors.Clear();
            indices.Clear();
        }

        public void AddVert(Vector3 position, Color color, Vector2 uv0)
        {
            positions.Add(position);
            colors.Add(color);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }
    }

    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        [System.NonSerialized]
        private VertexHelper mesh;

        /// <summary>The object's RectTransform (adding a Graphic gives the object one).</summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>Host: the mesh built by the last SetAllDirty, or null.</summary>
        public VertexHelper Mesh
        {
            get { return mesh; }
        }

        /// <summary>Rebuilds the mesh at once through OnPopulateMesh.</summary>
        public virtual void SetAllDirty()
        {
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            mesh = vh;
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }
}
