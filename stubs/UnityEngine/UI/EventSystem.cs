// Stand-in for Unity's UnityEngine.EventSystems: the event system, pointer data and handler interfaces.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;

        GameObject selected;

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        /// <summary>
        /// Only stores the object; Unity also sends deselect and select events to the old and new
        /// objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        // The host drives the game through typed commands, never a pointer over the UI.
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }

        protected override void OnEnable()
        {
            if (current == null)
                current = this;
        }

        protected override void OnDisable()
        {
            // Leaves current null even if another event system is enabled; Unity then makes that
            // other one current.
            if (current == this)
                current = null;
        }
    }

    public class BaseEventData
    {
        protected EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;
        public GameObject pointerDrag;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public interface IEventSystemHandler { }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}
