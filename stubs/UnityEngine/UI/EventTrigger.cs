// Stand-in for Unity's EventTrigger: runs the callbacks of its entries for the pointer events it is sent.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4
    }

    /// <summary>
    /// Only pointer-up and click reach the entries here; entries of other types are kept but never
    /// run, unlike Unity's EventTrigger, which handles every type.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerUpHandler, IPointerClickHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        internal override void ResetState()
        {
            base.ResetState();
            triggers = triggers.ConvertAll(e => new Entry { eventID = e.eventID, callback = UnityEventBase.CopyForInstantiate(e.callback) });
        }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == id && entry.callback != null)
                    entry.callback.Invoke(eventData);
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerUp, eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerClick, eventData);
        }
    }
}
