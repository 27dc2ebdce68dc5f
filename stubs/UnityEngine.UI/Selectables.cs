// Stand-in for Unity UI's selectable controls: Navigation, Selectable, Button, InputField and
// Dropdown. Selection and move, submit and cancel events come from the EventSystem; nothing is
// drawn, so the highlight transitions Unity plays on select and deselect are not there.
//
// What an outside driver calls: a click is button.onClick.Invoke() after checking
// button.IsActive() && button.IsInteractable(); typing is field.ActivateInputField(),
// field.text = "...", field.DeactivateInputField() (which raises onEndEdit); selecting is
// EventSystem.current.SetSelectedGameObject(go).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        [Flags]
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }

        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler
    {
        private Navigation _navigation = Navigation.defaultNavigation;
        private bool _interactable = true;

        public Navigation navigation { get => _navigation; set => _navigation = value; }

        /// <summary>Turning it off while selected clears the selection, as in Unity.</summary>
        public bool interactable
        {
            get => _interactable;
            set
            {
                if (_interactable == value) return;
                _interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
            }
        }

        /// <summary>interactable, and no enabled CanvasGroup on this object or above it says otherwise.</summary>
        public virtual bool IsInteractable()
        {
            if (!_interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                if (t.GetComponents<CanvasGroup>().Any(g => g.enabled && !g.interactable)) return false;
            }
            return true;
        }

        public virtual Selectable FindSelectableOnLeft() => FindOn(_navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left);
        public virtual Selectable FindSelectableOnRight() => FindOn(_navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right);
        public virtual Selectable FindSelectableOnUp() => FindOn(_navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up);
        public virtual Selectable FindSelectableOnDown() => FindOn(_navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down);

        private Selectable FindOn(Selectable explicitTarget, Navigation.Mode axis, Vector3 direction)
        {
            if (_navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
            if ((_navigation.mode & axis) != 0) return FindSelectable(transform.rotation * direction);
            return null;
        }

        /// <summary>
        /// Automatic navigation: among the other active, interactable Selectables that navigate,
        /// the one whose rect centre lies in the direction from this rect's edge, scored by how far
        /// along the direction it lies over its squared distance (nearer and straighter wins).
        /// </summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            var localDir = Quaternion.Inverse(transform.rotation) * dir;
            var from = transform.TransformPoint(PointOnRectEdge(transform as RectTransform, localDir));
            float best = float.NegativeInfinity;
            Selectable found = null;
            foreach (var sel in FindObjectsOfType<Selectable>())
            {
                if (sel == this || !sel.isActiveAndEnabled || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None)
                    continue;
                var rt = sel.transform as RectTransform;
                var centre = rt != null ? (Vector3)rt.rect.center : Vector3.zero;
                var toward = sel.transform.TransformPoint(centre) - from;
                float dot = Vector3.Dot(dir, toward);
                if (dot <= 0) continue;
                float score = dot / toward.sqrMagnitude;
                if (score > best)
                {
                    best = score;
                    found = sel;
                }
            }
            return found;
        }

        private static Vector3 PointOnRectEdge(RectTransform rt, Vector2 dir)
        {
            if (rt == null) return Vector3.zero;
            if (dir != Vector2.zero) dir /= Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
            var r = rt.rect;
            return r.center + Vector2.Scale(r.size, dir * 0.5f);
        }

        /// <summary>Moves the selection to the neighbour in the event's direction, if there is one.</summary>
        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
            }
        }

        private static void Navigate(AxisEventData eventData, Selectable sel)
        {
            if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject;
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => _onClick; set => _onClick = value; }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }

        /// <summary>Submit while selected clicks the button if it is active and interactable.</summary>
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class InputField : Selectable, IUpdateSelectedHandler, ISubmitHandler
    {
        public enum ContentType
        {
            Standard, IntegerNumber, DecimalNumber, Alphanumeric, Password, Pin
        }

        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        private string _text = "";
        private bool _allowInput;
        private bool _wasCanceled;
        private string _originalText = "";

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public Text textComponent { get; set; }
        /// <summary>0 means no limit.</summary>
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; } = ContentType.Standard;

        /// <summary>True between ActivateInputField and DeactivateInputField.</summary>
        public bool isFocused => _allowInput;

        /// <summary>
        /// Setting it drops line breaks, checks each character against the content type (whole
        /// numbers: digits and a leading '-'; decimals also one '.'; alphanumeric: letters and
        /// digits; other types take any character) up to the character limit, shows the result in
        /// textComponent and raises onValueChanged when it changed.
        /// </summary>
        public string text
        {
            get => _text;
            set
            {
                value = (value ?? "").Replace("\0", "").Replace("\n", "").Replace("\r", "").Replace("\t", "");
                int count = characterLimit > 0 ? Math.Min(characterLimit, value.Length) : value.Length;
                var result = new System.Text.StringBuilder();
                for (int i = 0; i < count; i++)
                {
                    if (Accepts(result.ToString(), value[i])) result.Append(value[i]);
                }
                if (result.ToString() == _text) return;
                _text = result.ToString();
                onValueChanged.Invoke(_text);
                UpdateLabel();
            }
        }

        private bool Accepts(string sofar, char c)
        {
            switch (contentType)
            {
                case ContentType.IntegerNumber:
                case ContentType.Pin:
                    return char.IsDigit(c) && c < 128 || c == '-' && sofar.Length == 0;
                case ContentType.DecimalNumber:
                    return char.IsDigit(c) && c < 128 || c == '-' && sofar.Length == 0 || c == '.' && !sofar.Contains('.');
                case ContentType.Alphanumeric:
                    return c < 128 && char.IsLetterOrDigit(c);
                default:
                    return true;
            }
        }

        private void UpdateLabel()
        {
            if (textComponent == null) return;
            bool hidden = contentType == ContentType.Password || contentType == ContentType.Pin;
            textComponent.text = hidden ? new string('*', _text.Length) : _text;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        /// <summary>Starts editing: selects the field and focuses it. Inactive or non-interactable fields ignore it.</summary>
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable() || _allowInput) return;
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject)
                EventSystem.current.SetSelectedGameObject(gameObject);
            if (_allowInput) return;
            _allowInput = true;
            _wasCanceled = false;
            _originalText = _text;
        }

        /// <summary>Ends editing and raises onEndEdit with the text (put back first if the edit was cancelled).</summary>
        public void DeactivateInputField()
        {
            if (!_allowInput) return;
            _allowInput = false;
            if (!IsInteractable()) return;
            if (_wasCanceled) text = _originalText;
            _wasCanceled = false;
            onEndEdit.Invoke(_text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        /// <summary>
        /// While focused the field keeps the keyboard: Return ends the edit, Escape cancels it, and
        /// the event is used so the EventSystem sends no move or submit that frame.
        /// </summary>
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            if (!isFocused) return;
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                _wasCanceled = true;
                DeactivateInputField();
            }
            else if (Input.GetKeyDown(KeyCode.Return))
            {
                DeactivateInputField();
            }
            eventData.Use();
        }

        /// <summary>Submit on an unfocused field starts editing it.</summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || isFocused) return;
            ActivateInputField();
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }
        }

        public RectTransform template { get; set; }
        public List<OptionData> options { get; set; } = new List<OptionData>();
    }
}
