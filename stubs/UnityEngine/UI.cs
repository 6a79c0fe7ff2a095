// Stand-in for UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI (Unity's uGUI package),
// which cannot be had here: events, pointer handlers dispatched as the EventSystem does, and the UI
// components that src/ uses, with no layout or drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] protected readonly List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners() => calls.Clear();

        /// <summary>Listeners run in the order added, over a snapshot taken when the event fires.</summary>
        protected void InvokeAll(Action<Delegate> call)
        {
            foreach (var d in calls.ToList()) call(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => InvokeAll(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => InvokeAll(d => ((UnityAction<T0>)d)(arg0));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => calls.Add(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(d => ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2));
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerEnter;
        public GameObject pointerClick;
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerClick }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.ToList())
                if (entry.eventID == id) entry.callback.Invoke(eventData);
        }

        public void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
    }

    /// <summary>
    /// Sends pointer events as Unity's EventSystem does: a click goes to the nearest object up the
    /// parent chain that handles clicks; enter and exit go to the object and each of its parents.
    /// An exception from a handler is logged and the frame goes on.
    /// </summary>
    public static class EventSystem
    {
        static List<T> Handlers<T>(GameObject go) =>
            go.components.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();

        public static void Click(GameObject target)
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = Handlers<IPointerClickHandler>(t.gameObject);
                if (handlers.Count == 0) continue;
                var data = new PointerEventData { pointerClick = t.gameObject, pointerEnter = target };
                foreach (var h in handlers) Engine.Guard(() => h.OnPointerClick(data));
                return;
            }
        }

        public static void Enter(GameObject target) => SendUpwards<IPointerEnterHandler>(target, (h, data) => h.OnPointerEnter(data));

        public static void Exit(GameObject target) => SendUpwards<IPointerExitHandler>(target, (h, data) => h.OnPointerExit(data));

        static void SendUpwards<T>(GameObject target, Action<T, PointerEventData> send)
        {
            var data = new PointerEventData { pointerEnter = target };
            for (var t = target.transform; t != null; t = t.parent)
                foreach (var h in Handlers<T>(t.gameObject)) Engine.Guard(() => send(h, data));
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        /// <summary>
        /// A plain field, so a value outside 0 to 1 stays as set, unlike Unity, whose fillAmount
        /// setter clamps it.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        /// <summary>False when this or a parent CanvasGroup is not interactable, as in Unity.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            // Every CanvasGroup up to the root counts, since this CanvasGroup has no
            // ignoreParentGroups, which in Unity stops the walk at that group.
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable) return false;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // No mouse-button check is made, unlike Unity's Button, which reacts only to the left
            // button.
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        public float minValue = 0f;
        public float maxValue = 1f;
        [SerializeField] float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get => m_Value;
            set
            {
                // Math.Clamp throws when minValue exceeds maxValue, unlike Unity's Slider, whose
                // clamp does not throw; there is also no wholeNumbers rounding here.
                var v = Math.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get => m_Value;
            set
            {
                var v = Math.Clamp(value, 0f, 1f);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public void SetValueWithoutNotify(float input) => m_Value = Math.Clamp(input, 0f, 1f);
    }

    /// <summary>No layout is computed here, so a rebuild does nothing.</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
