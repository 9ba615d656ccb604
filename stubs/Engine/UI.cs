// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and the
// UPersian right-to-left Text plugin: the components keep their values; a Button's click runs its
// listeners only while it is active and interactable, as a finger's tap would.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy(Func<object, object> map);
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
        internal override UnityEventBase Copy(Func<object, object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            copy.calls = calls.ConvertAll(c => (UnityAction)map(c));
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg); }
        internal override UnityEventBase Copy(Func<object, object> map)
        {
            var copy = (UnityEvent<T0>)Activator.CreateInstance(GetType());
            copy.calls = calls.ConvertAll(c => (UnityAction<T0>)map(c));
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// eventData is ignored here. Unity's Button also does nothing unless the click came from
        /// the left pointer button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !interactable) return;
            onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f, maxValue = 1f;
        float valueField;
        public float value
        {
            get => valueField;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == valueField) return;
                valueField = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        /// <summary>
        /// This is a plain field here. In Unity, setting Scrollbar.value clamps it to 0-1 and
        /// raises onValueChanged, an event this stub does not have.
        /// </summary>
        public float value;
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public bool inertia = true;
        public Vector2 velocity;
    }

    public class Dropdown : Selectable
    {
        /// <summary>
        /// These are plain strings here, but in Unity options is a list of Dropdown.OptionData,
        /// each with text and an image.
        /// </summary>
        public List<string> options = new List<string>();
        public void ClearOptions() => options.Clear();
    }
}

namespace UPersian.Components
{
    public class RtlText : UnityEngine.UI.Text { }
}
