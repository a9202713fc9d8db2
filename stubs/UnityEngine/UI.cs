// Stand-in for Unity's UI (UnityEngine.UI), UnityEvents and EventSystems: the widgets hold their
// values; the host clicks a button with onClick.Invoke() and drags through the drag handlers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>A copy for a clone, with each listener passed through rebind.</summary>
        internal UnityEventBase CloneFor(Func<Delegate, Delegate> rebind)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.listeners.AddRange(listeners.Select(rebind));
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToList()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// material has no default here and reads null until set, whereas Unity's Graphic returns
        /// its default material when none is assigned.
        /// </summary>
        public Material material { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        /// <summary>
        /// Does nothing here, whereas Unity's Image resizes its RectTransform to the sprite's
        /// native pixel size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class Toggle : Behaviour
    {
        public bool isOn { get; set; }
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Slider : Behaviour
    {
        private float sliderValue;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

        /// <summary>Kept between minValue and maxValue; a change is sent to onValueChanged.</summary>
        public float value
        {
            get { return sliderValue; }
            set
            {
                float v = Math.Clamp(value, minValue, Math.Max(minValue, maxValue));
                if (v == sliderValue) return;
                sliderValue = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}
