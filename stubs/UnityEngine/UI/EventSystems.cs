// Stand-in for Unity (UnityEngine.EventSystems): the event system, its event data and the handler interfaces.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components: the lifetime messages are virtual so the UI types can override them.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public enum MoveDirection { Left, Up, Right, Down, None }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentEventSystem = eventSystem; }

        public EventSystem currentEventSystem { get; }
        public bool used { get; private set; }
        public GameObject selectedObject
        {
            get => currentEventSystem?.currentSelectedGameObject;
            set => currentEventSystem?.SetSelectedGameObject(value);
        }

        public void Use() => used = true;
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }

        public MoveDirection moveDir { get; set; } = MoveDirection.None;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }

    /// <summary>The event system: holds the selected object and tells the old and new one (OnDeselect, OnSelect); the last enabled one is current.</summary>
    public class EventSystem : UIBehaviour
    {
        private GameObject selected;

        public static EventSystem current { get; set; }

        public GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject => selected;
        public bool alreadySelecting { get; private set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this) current = null;
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (alreadySelecting || selected == this.selected) return;
            alreadySelecting = true;
            var data = new BaseEventData(this);
            var previous = this.selected;
            this.selected = selected;
            if (previous != null)
                foreach (var handler in previous.GetComponents<IDeselectHandler>()) Dispatch(() => handler.OnDeselect(data));
            if (selected != null)
                foreach (var handler in selected.GetComponents<ISelectHandler>()) Dispatch(() => handler.OnSelect(data));
            alreadySelecting = false;
        }

        // As Unity's event dispatch, a handler's exception is logged and the next handler is told.
        private static void Dispatch(Action handle)
        {
            try { handle(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>No pointer is ever over UI: nothing is drawn.</summary>
        public bool IsPointerOverGameObject() => false;
    }

    public abstract class BaseInputModule : UIBehaviour { }
    public class StandaloneInputModule : BaseInputModule { }
}
