// Stand-in of the Unity engine: sprites, textures, materials, cameras, lights, animators and
// assets. They hold data; nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        readonly Color[] pixels;
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
        }
        // Coordinates are clamped to the edge, as with a clamped texture.
        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        // In pixels from the rect's corner.
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        // pivot is given as a fraction of the rect, as in the engine.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        internal Material _material = new Material();
        public Material material { get => _material; set => _material = value; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal override void AfterCopy() => _material = new Material(_material);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Vector2 lo = -sprite.pivot / sprite.pixelsPerUnit, hi = (sprite.rect.size - sprite.pivot) / sprite.pixelsPerUnit;
                return Bounds.FromPoints(new[] { lo, hi, new Vector2(lo.x, hi.y), new Vector2(hi.x, lo.y) }
                    .Select(p => (Vector2)transform.TransformPoint(p)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>
    /// Both methods do nothing in this stub, while Unity's compute the normals and the bounding box
    /// from the vertices.
    /// </summary>
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        // The enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Host.Live())
                    if (g.tag == "MainCamera" && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
        float UnitsPerPixel => orthographicSize * 2 / Screen.height;
        /// <summary>
        /// Only an unrotated orthographic view is modelled here; Unity also applies the camera's
        /// rotation, and a perspective projection when one is set.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Light : Behaviour
    {
    }

    // Keeps what it is told, to be read.
    public class Animator : Behaviour
    {
        readonly System.Collections.Generic.Dictionary<string, bool> bools = new System.Collections.Generic.Dictionary<string, bool>();
        public string state { get; private set; } = "";
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        /// <summary>
        /// Play only records the name here, and bools start no transitions, while Unity's Animator
        /// plays the state and moves between states.
        /// </summary>
        public void Play(string stateName) => state = stateName;
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static readonly Font arial = new Font("Arial");
        public static Object GetBuiltinResource(Type type, string path) => type == typeof(Font) && path == "Arial.ttf" ? arial : null;
    }
}
