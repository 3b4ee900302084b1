// Stand-in for the Unity engine (not Unity itself): blank art, renderers with bounds, orthographic cameras and 2D hits.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ReflectionProbeUsage { Off, BlendProbes }
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }

    /// <summary>Missing art: every sprite is a blank one unit square named after its path.</summary>
    public class Sprite : Object
    {
        internal Vector2 size = new Vector2(1, 1);
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        [NonSerialized] internal Color[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        /// <summary>
        /// Apply does nothing here, while Unity uploads the changed pixels to the graphics card.
        /// </summary>
        public void Apply() { }

        /// <summary>Lays the textures side by side in rows no wider than maximumAtlasSize; returns their UV rectangles.</summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
        {
            // This texture's own size and pixels are left untouched, unlike Unity, which resizes
            // it and copies the textures in; the rectangles are scaled by maximumAtlasSize, so
            // with 64 as the maximum a 32 by 16 texture first in line gives x 0, y 0, width 0.5,
            // height 0.25.
            var rects = new Rect[textures.Length];
            int x = 0, y = 0, row = 0;
            for (int i = 0; i < textures.Length; i++)
            {
                Texture2D t = textures[i];
                int w = t == null ? 0 : t.width, h = t == null ? 0 : t.height;
                if (x + w > maximumAtlasSize) { x = 0; y += row + padding; row = 0; }
                rects[i] = new Rect(x / (float)maximumAtlasSize, y / (float)maximumAtlasSize, w / (float)maximumAtlasSize, h / (float)maximumAtlasSize);
                x += w + padding;
                row = Math.Max(row, h);
            }
            return rects;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get { return textures.TryGetValue("_MainTex", out var t) ? t : null; } set { textures["_MainTex"] = value; } }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        internal override Object CloneObject()
        {
            var m = new Material { name = name, color = color };
            foreach (var pair in textures) m.textures[pair.Key] = pair.Value;
            return m;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        /// <summary>
        /// Setting triangles leaves bounds unchanged until RecalculateBounds is called, while Unity
        /// recalculates the bounds when triangles are assigned.
        /// </summary>
        public int[] triangles { get; set; }
        public Vector2[] uv { get; set; }
        internal Bounds bounds;
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (var v in vertices)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh sharedMesh;
        /// <summary>
        /// The mesh property hands back the stored mesh itself, so edits reach every user of it;
        /// Unity's mesh property gives the filter its own copy on first use.
        /// </summary>
        public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material sharedMaterial;
        [NonSerialized] private bool ownMaterial;
        [SerializeField] private bool isEnabled = true;
        [SerializeField] private int order;
        [SerializeField] private string layerName = "Default";

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public int sortingOrder { get { return order; } set { order = value; } }
        public string sortingLayerName { get { return layerName; } set { layerName = value; } }

        /// <summary>The renderer's own instance of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial) { sharedMaterial = sharedMaterial == null ? new Material() : Instantiate(sharedMaterial); ownMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }

        internal virtual Vector3 LocalSize { get { return Vector3.zero; } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 s = Vector3.Scale(LocalSize, scale);
                return new Bounds(transform.position + Vector3.Scale(LocalCenter, scale), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite current;
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get { return current; } set { current = value; } }
        internal override Vector3 LocalSize { get { return current == null ? Vector3.zero : (Vector3)current.size; } }
    }

    public class MeshRenderer : Renderer
    {
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public bool receiveShadows { get; set; }
        public bool useLightProbes { get; set; }
        Mesh Mesh { get { MeshFilter f = GetComponent<MeshFilter>(); return f == null ? null : f.mesh; } }
        internal override Vector3 LocalSize { get { return Mesh == null ? Vector3.zero : Mesh.bounds.size; } }
        internal override Vector3 LocalCenter { get { return Mesh == null ? Vector3.zero : Mesh.bounds.center; } }
    }

    /// <summary>An orthographic camera over the whole screen.</summary>
    public class Camera : Behaviour
    {
        [SerializeField] private float size = 5;
        public float orthographicSize { get { return size; } set { size = value; } }
        public float aspect { get { return Screen.width / (float)Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * size * aspect, c.y + (p.y / Screen.height * 2 - 1) * size, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (size * aspect) + 1) / 2 * Screen.width, ((p.y - c.y) / size + 1) / 2 * Screen.height, p.z - c.z);
        }
    }

    /// <summary>Text drawn at its transform's position in viewport coordinates.</summary>
    public class GUIText : Behaviour
    {
        [SerializeField] private string content = "";
        [SerializeField] private int size = 16;
        public string text { get { return content; } set { content = value ?? ""; } }
        public Color color { get; set; } = Color.white;
        public int fontSize { get { return size; } set { size = value; } }
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public float lineSpacing { get; set; } = 1;

        /// <summary>Measured from the text: half the font size a character, the font size times the line spacing a line.</summary>
        public Rect GetScreenRect()
        {
            string[] lines = content.Split('\n');
            int longest = 0;
            foreach (var l in lines) longest = Math.Max(longest, l.Length);
            return new Rect(transform.position.x * Screen.width, transform.position.y * Screen.height, longest * size * 0.5f, lines.Length * size * lineSpacing);
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] internal Vector2 size = new Vector2(1, 1);

        internal override void OnAdded()
        {
            var r = GetComponent<SpriteRenderer>();
            if (r != null && r.sprite != null) size = r.sprite.size;
        }

        internal bool Holds(Vector2 point)
        {
            Vector3 scale = transform.lossyScale, c = transform.position;
            float hx = Math.Abs(size.x * scale.x) / 2, hy = Math.Abs(size.y * scale.y) / 2;
            return point.x >= c.x - hx && point.x <= c.x + hx && point.y >= c.y - hy && point.y <= c.y + hy;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// <summary>Looking along the camera's forward from a point: the active collider on a layer of
        /// the mask whose box holds the point, the one drawn on top where several do.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Direction and distance are never read: only the point at origin is tested, and
            // overlaps are ranked by sorting order, while Unity casts along the direction up to
            // the distance and returns the nearest collider on that path.
            BoxCollider2D best = null;
            int bestOrder = int.MinValue;
            foreach (var go in Engine.Objects)
            {
                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                var box = go.GetComponent<BoxCollider2D>();
                if (box == null || !box.Holds(origin)) continue;
                var r = go.GetComponent<Renderer>();
                int order = r == null ? 0 : r.sortingOrder;
                if (best == null || order > bestOrder) { best = box; bestOrder = order; }
            }
            return new RaycastHit2D { collider = best, point = origin };
        }
    }
}
