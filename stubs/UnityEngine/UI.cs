// Stand-in for the Unity engine's UI and event system (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events): the state the scripts set and the host reads; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) { call(arg0); }
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        /// <summary>
        /// This is a plain field here, so setting it calls no listeners, unlike Unity's Slider,
        /// whose value setter raises onValueChanged.
        /// </summary>
        public float value;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public enum FillMethod
        {
            Horizontal,
            Radial360
        }

        public float fillAmount = 1f;
        public bool fillClockwise = true;
        public FillMethod fillMethod = FillMethod.Radial360;
        public Color color = Color.white;
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
    }

    public class Button : Behaviour
    {
        public ColorBlock colors;

        // the Image on the button's object
        public Image image { get { return GetComponent<Image>(); } }

        // marks it as the event system's selection, which only drawing would show
        public void Select()
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }

    public enum EventTriggerType
    {
        PointerClick,
        Drag,
        BeginDrag,
        EndDrag
    }

    // Runs the entries of each event's type.
    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Run(EventTriggerType id, BaseEventData data)
        {
            foreach (Entry e in triggers.ToArray())
            {
                if (e.eventID == id) { e.callback.Invoke(data); }
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Run(EventTriggerType.PointerClick, eventData); }

        public virtual void OnDrag(PointerEventData eventData) { Run(EventTriggerType.Drag, eventData); }

        public virtual void OnBeginDrag(PointerEventData eventData) { Run(EventTriggerType.BeginDrag, eventData); }

        public virtual void OnEndDrag(PointerEventData eventData) { Run(EventTriggerType.EndDrag, eventData); }
    }
}
