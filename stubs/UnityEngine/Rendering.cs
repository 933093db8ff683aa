using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    // ---------------- rendering ----------------
    public class Texture : Object
    {
        public virtual int width { get { return 0; } set { } }
        public virtual int height { get { return 0; } set { } }
    }
    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) { }
        public void SetPixels32(Color32[] colors) { }
        public void Apply() { }
    }
    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return null; }
        public Bounds bounds { get { return default(Bounds); } }
        public Rect textureRect { get { return default(Rect); } }
    }
    public class Material : Object
    {
        public Vector2 mainTextureScale { get { return default(Vector2); } set { } }
    }
    public class Renderer : Component
    {
        public bool enabled { get { return false; } set { } }
        public Material material { get { return null; } set { } }
        public string sortingLayerName { get { return null; } set { } }
        public int sortingOrder { get { return 0; } set { } }
    }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get { return null; } set { } }
        public Color color { get { return default(Color); } set { } }
    }
}
