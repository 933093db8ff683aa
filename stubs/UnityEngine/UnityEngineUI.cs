using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum FontStyle { }
    public sealed class Font : Object { }
}
namespace UnityEngine.EventSystems
{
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
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get { return default(Color); } set { } }
        public RectTransform rectTransform { get { return null; } }
        public virtual Material defaultMaterial { get { return null; } }
        public virtual Material material { get { return null; } set { } }
        public virtual void SetNativeSize() { }
    }
    public abstract class MaskableGraphic : Graphic
    {
    }
    public class Text : MaskableGraphic
    {
        public Font font { get { return null; } set { } }
        public virtual string text { get { return null; } set { } }
        public int fontSize { get { return 0; } set { } }
        public FontStyle fontStyle { get { return default(FontStyle); } set { } }
        public virtual float preferredWidth { get { return 0; } }
        public virtual float preferredHeight { get { return 0; } }
    }
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get { return null; } set { } }
        public float fillAmount { get { return 0; } set { } }
        public virtual float preferredWidth { get { return 0; } }
    }
    public class Selectable : UIBehaviour
    {
        public bool interactable { get { return false; } set { } }
    }
    public class Button : Selectable
    {
    }
    public class Toggle : Selectable
    {
        public bool isOn { get { return false; } set { } }
    }
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get { return null; } set { } }
        public Vector2 normalizedPosition { get { return default(Vector2); } set { } }
        public float horizontalNormalizedPosition { get { return 0; } set { } }
        public float verticalNormalizedPosition { get { return 0; } set { } }
    }
    public class InputField : Selectable
    {
        public string text { get { return null; } set { } }
    }
    public class Mask : UIBehaviour
    {
    }
}
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished = 2 }
}
