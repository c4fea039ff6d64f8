// Stand-in for Unity's UI, events and event system: only what the game's scripts call. Nothing is
// drawn; the host reads what the components hold and presses buttons through the pointer handlers.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Image : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Sprite sprite;
        private float fill = 1f;

        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0f, 1f); }
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        /// <summary>
        /// Calls the listeners on every click, while Unity's Button ignores clicks when it is
        /// inactive or not interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();

        internal override Component Clone()
        {
            var clone = (Button)base.Clone();
            clone.onClick = new UnityEvent();
            return clone;
        }
    }
}
