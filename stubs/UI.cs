// Stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems)
// and TextMesh Pro's text components: state only (colours, sprites, texts, slider values, button
// events, pointer data). The host plays the event system's part by calling the handlers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> persistent = new List<UnityAction>();
        readonly List<UnityAction> runtime = new List<UnityAction>();
        /// <summary>Host side: a listener wired in the inspector, which RemoveAllListeners keeps.</summary>
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveAllListeners() => runtime.Clear();
        public void Invoke()
        {
            foreach (var call in persistent.ToArray()) call();
            foreach (var call in runtime.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public GameObject pointerDrag;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        Material mat;
        public virtual Material material { get => mat ??= new Material((Shader)null) { name = "Default UI Material" }; set => mat = value; }
    }

    public class MaskableGraphic : Graphic
    {
        public virtual Material materialForRendering => material;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public class ButtonClickedEvent : UnityEvent { }
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// This is a plain field: setting it raises no onValueChanged and affects no toggle group,
        /// unlike Unity's Toggle.
        /// </summary>
        public bool isOn;
    }

    public class Slider : Selectable
    {
        float min, max = 1f, val;
        public RectTransform fillRect;
        public float minValue { get => min; set { min = value; val = Clamp(val); } }
        public float maxValue { get => max; set { max = value; val = Clamp(val); } }
        /// <summary>Kept within minValue and maxValue, as Unity's slider does.</summary>
        public float value { get => val; set => val = Clamp(value); }
        float Clamp(float v) => Mathf.Clamp(v, min, max);
    }
}

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36f;
        public TextAlignmentOptions alignment;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
