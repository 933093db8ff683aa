// Stand-in for Unity's UI modules: uGUI, the event system and Unity Ads' result type, plain state.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public sealed class Font : Object { }
}
namespace UnityEngine.EventSystems
{
    // Stand-in for Unity's event system types: plain state.
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public abstract class AbstractEventData { }
    public class BaseEventData : AbstractEventData
    {
    }
    public class PointerEventData : BaseEventData
    {
    }
}
namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;
    // Stand-in for uGUI: plain state, nothing is drawn (a scene would wire the buttons; here a tap names the handler).
    public abstract class Graphic : UIBehaviour
    {
        private static Material _defaultMaterial;
        private Color _color = Color.white;
        private Material _material;
        public virtual Color color { get { return _color; } set { _color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform ?? GetComponent<RectTransform>(); } }
        public virtual Material defaultMaterial { get { return _defaultMaterial ?? (_defaultMaterial = new Material()); } }
        public virtual Material material { get { return _material ?? defaultMaterial; } set { _material = value; } }
        public virtual void SetNativeSize() { }
    }
    public abstract class MaskableGraphic : Graphic
    {
    }
    public class Text : MaskableGraphic
    {
        private static Font _defaultFont;
        private Font _font;
        private string _text = "";
        private int _fontSize = 14;
        private FontStyle _fontStyle;
        public Font font { get { return _font ?? (_defaultFont ?? (_defaultFont = new Font())); } set { _font = value; } }
        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
        public int fontSize { get { return _fontSize; } set { _fontSize = value; } }
        public FontStyle fontStyle { get { return _fontStyle; } set { _fontStyle = value; } }
        // Estimates: half the font size a character, 1.2 font sizes a line.
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in _text.Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * _fontSize * 0.5f;
            }
        }
        public virtual float preferredHeight { get { return _text.Split('\n').Length * _fontSize * 1.2f; } }
    }
    public class Image : MaskableGraphic
    {
        private Sprite _sprite;
        private float _fillAmount = 1;
        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
        public virtual float preferredWidth { get { return _sprite == null ? 0 : _sprite.textureRect.width; } }
        public virtual float preferredHeight { get { return _sprite == null ? 0 : _sprite.textureRect.height; } }
        public override void SetNativeSize()
        {
            RectTransform rect = rectTransform;
            // Unity also snaps anchorMax to anchorMin here; this stub only sets sizeDelta.
            if (_sprite != null && rect != null) rect.sizeDelta = new Vector2(preferredWidth, preferredHeight);
        }
    }
    public class Selectable : UIBehaviour
    {
        private bool _interactable = true;
        public bool interactable { get { return _interactable; } set { _interactable = value; } }
    }
    public class Button : Selectable
    {
    }
    public class Toggle : Selectable
    {
        private bool _isOn;
        public bool isOn { get { return _isOn; } set { _isOn = value; } }
    }
    public class ScrollRect : UIBehaviour
    {
        private RectTransform _content;
        private Vector2 _normalizedPosition;
        // A scene sets the content; a blank ScrollRect gets an empty child "Content" on first use.
        public RectTransform content
        {
            get
            {
                if (_content != null) return _content;
                // Unity returns null for a content that was never set, whereas this stub builds
                // and parents a child on first read.
                var contentObject = new GameObject("Content", true);
                _content = contentObject.GetComponent<RectTransform>() ?? contentObject.AddComponent<RectTransform>();
                _content.SetParent(transform);
                return _content;
            }
            set { _content = value; }
        }
        /// <summary>
        /// These only store the vector; Unity derives them from content and viewport bounds and
        /// moves the content when they are set.
        /// </summary>
        public Vector2 normalizedPosition { get { return _normalizedPosition; } set { _normalizedPosition = value; } }
        public float horizontalNormalizedPosition { get { return _normalizedPosition.x; } set { _normalizedPosition.x = value; } }
        public float verticalNormalizedPosition { get { return _normalizedPosition.y; } set { _normalizedPosition.y = value; } }
    }
    public class InputField : Selectable
    {
        private string _text = "";
        public string text { get { return _text; } set { _text = value ?? ""; } }
    }
    public class Mask : UIBehaviour
    {
    }
}
namespace UnityEngine.Advertisements
{
    /// <summary>
    /// Unity Ads also defines Failed and Skipped before Finished; this stub keeps only Finished, so
    /// code compiled against it can only name the finished result.
    /// </summary>
    public enum ShowResult { Finished = 2 }
}
