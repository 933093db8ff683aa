// Stand-in for Unity's textures, sprites, materials and renderers: plain state, nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public class Texture : Object
    {
        private int _width, _height;
        public virtual int width { get { return _width; } set { _width = value; } }
        public virtual int height { get { return _height; } set { _height = value; } }
    }
    public sealed class Texture2D : Texture
    {
        private Color32[] _pixels;
        /// <summary>
        /// The format, mipmap and linear arguments are ignored and no pixel memory is made. Until
        /// SetPixels32 is called, GetPixels32 answers with a zeroed array of width times height.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) { this.width = width; this.height = height; }
        public void SetPixels32(Color32[] colors) { _pixels = (Color32[])colors.Clone(); }
        public Color32[] GetPixels32() { return _pixels ?? new Color32[width * height]; }
        public void Apply() { }
    }
    public sealed class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect = new Rect(0, 0, 100, 100);   // a blank placeholder sprite is 100 x 100 pixels
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private float _pixelsPerUnit = 100;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { _texture = texture, _rect = rect, _pivot = pivot, _pixelsPerUnit = pixelsPerUnit };
        }
        // Local bounds in world units; the pivot is normalized (0..1) as the scripts pass it.
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(_rect.width / _pixelsPerUnit, _rect.height / _pixelsPerUnit, 0.2f);
                Vector3 center = new Vector3((0.5f - _pivot.x) * size.x, (0.5f - _pivot.y) * size.y, 0);
                return new Bounds(center, size);
            }
        }
        public Rect textureRect { get { return _rect; } }
    }
    public class Material : Object
    {
        private Vector2 _mainTextureScale = Vector2.one;
        public Vector2 mainTextureScale { get { return _mainTextureScale; } set { _mainTextureScale = value; } }
    }
    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material _material;
        private string _sortingLayerName = "Default";
        private int _sortingOrder;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
        public string sortingLayerName { get { return _sortingLayerName; } set { _sortingLayerName = value; } }
        public int sortingOrder { get { return _sortingOrder; } set { _sortingOrder = value; } }
    }
    public sealed class SpriteRenderer : Renderer
    {
        private Sprite _sprite;
        private Color _color = Color.white;
        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
        public Color color { get { return _color; } set { _color = value; } }
    }
}
