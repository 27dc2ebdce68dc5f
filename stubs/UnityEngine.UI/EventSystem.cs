// Stand-in for Unity's event system (UnityEngine.EventSystems) with the work of its standalone
// input module folded in: UIBehaviour, EventSystem (the current one, the selected object, select
// and deselect events, and each frame the standard input turned into update-selected, move, submit
// and cancel events for the selected object), BaseEventData, AxisEventData, MoveDirection and the
// handler interfaces. Pointer events are not modelled: outside drivers click buttons directly.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public enum MoveDirection { Left, Up, Right, Down, None }

    public interface IEventSystemHandler { }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        private readonly EventSystem _eventSystem;

        public BaseEventData(EventSystem eventSystem) { _eventSystem = eventSystem; }

        public bool used { get; private set; }
        public void Use() => used = true;

        /// <summary>Reading gives the selected object; setting selects through the event system.</summary>
        public GameObject selectedObject
        {
            get => _eventSystem.currentSelectedGameObject;
            set => _eventSystem.SetSelectedGameObject(value, this);
        }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 moveVector { get; set; }
        public MoveDirection moveDir { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        private const float MoveThreshold = 0.5f;
        private const float RepeatDelay = 0.5f;
        private const float RepeatInterval = 0.1f;

        private static readonly List<EventSystem> Systems = new List<EventSystem>();

        private GameObject _currentSelected;
        private bool _selectionGuard;
        private bool _firstUpdateDone;
        private MoveDirection _heldDirection = MoveDirection.None;
        private float _nextMoveTime;

        /// <summary>
        /// The first enabled EventSystem; setting it moves that one to the front. Destroyed systems
        /// are dropped first.
        /// </summary>
        public static EventSystem current
        {
            get
            {
                Systems.RemoveAll(s => s == null);
                return Systems.Count > 0 ? Systems[0] : null;
            }
            set
            {
                if (value == null || !Systems.Remove(value)) return;
                Systems.Insert(0, value);
            }
        }

        public GameObject firstSelectedGameObject { get; set; }
        public bool sendNavigationEvents { get; set; } = true;
        public GameObject currentSelectedGameObject => _currentSelected;

        /// <summary>True while a selection change is sending its deselect and select events.</summary>
        public bool alreadySelecting => _selectionGuard;

        protected override void OnEnable()
        {
            base.OnEnable();
            Systems.Add(this);
        }

        protected override void OnDisable()
        {
            Systems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        /// <summary>
        /// Sends OnDeselect to the old object's handlers, then OnSelect to the new one's. A call made
        /// from inside those handlers is ignored, as Unity refuses to select while selecting.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (_selectionGuard) return;
            _selectionGuard = true;
            try
            {
                if (selected == _currentSelected) return;
                Execute<IDeselectHandler>(_currentSelected, h => h.OnDeselect(pointer));
                _currentSelected = selected;
                Execute<ISelectHandler>(_currentSelected, h => h.OnSelect(pointer));
            }
            finally
            {
                _selectionGuard = false;
            }
        }

        /// <summary>
        /// Calls the handlers of type T on an active object's components (skipping disabled
        /// behaviours); returns whether there were any.
        /// </summary>
        private static bool Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            var handlers = target.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
            foreach (var h in handlers) call(h);
            return handlers.Count > 0;
        }

        protected virtual void Update()
        {
            if (current != this) return;
            if (!_firstUpdateDone)
            {
                _firstUpdateDone = true;
                if (_currentSelected == null && firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject);
            }

            bool used = false;
            if (_currentSelected != null)
            {
                var data = new BaseEventData(this);
                Execute<IUpdateSelectedHandler>(_currentSelected, h => h.OnUpdateSelected(data));
                used = data.used;
            }
            if (!sendNavigationEvents) return;
            if (!used) used = SendMove();
            if (!used) SendSubmitAndCancel();
        }

        /// <summary>
        /// A move fires on the frame the Horizontal/Vertical axes pass 0.5 in a new direction and,
        /// while that direction is held, again after 0.5 s and then every 0.1 s.
        /// </summary>
        private bool SendMove()
        {
            var move = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
            var dir = Direction(move);
            if (dir == MoveDirection.None)
            {
                _heldDirection = MoveDirection.None;
                return false;
            }
            float now = Time.unscaledTime;
            if (dir == _heldDirection && now < _nextMoveTime) return false;
            _nextMoveTime = now + (dir == _heldDirection ? RepeatInterval : RepeatDelay);
            _heldDirection = dir;
            var data = new AxisEventData(this) { moveVector = move, moveDir = dir };
            Execute<IMoveHandler>(_currentSelected, h => h.OnMove(data));
            return data.used;
        }

        private static MoveDirection Direction(Vector2 move)
        {
            if (move.sqrMagnitude < MoveThreshold * MoveThreshold) return MoveDirection.None;
            if (Mathf.Abs(move.x) > Mathf.Abs(move.y)) return move.x > 0 ? MoveDirection.Right : MoveDirection.Left;
            return move.y > 0 ? MoveDirection.Up : MoveDirection.Down;
        }

        private void SendSubmitAndCancel()
        {
            if (_currentSelected == null) return;
            var data = new BaseEventData(this);
            if (Input.GetButtonDown("Submit")) Execute<ISubmitHandler>(_currentSelected, h => h.OnSubmit(data));
            if (Input.GetButtonDown("Cancel")) Execute<ICancelHandler>(_currentSelected, h => h.OnCancel(data));
        }
    }
}
