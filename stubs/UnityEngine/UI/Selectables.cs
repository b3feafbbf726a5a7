// Stand-in for UnityEngine.UI Selectable, ColorBlock, Button, Toggle, InputField, Slider and ScrollRect: plain holders.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color disabledColor;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
    }

    /// <summary>
    /// A host clicks it by invoking onClick, as the engine's event system would.
    /// </summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }

    public class Slider : Selectable
    {
        public float value;
    }

    /// <summary>
    /// Takes the drags passed on to it; nothing scrolls.
    /// </summary>
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
