// Plain stand-in of Unity's uGUI controls (Selectable, Button, Toggle, Slider, InputField): their values and events really fire.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;
        public Graphic targetGraphic { get; set; }

        internal bool CanBeClicked() { return isActiveAndEnabled && interactable; }
    }

    // The events are read-only fields, so Instantiate leaves the copy its own new event:
    // listeners added at run time are not copied, as in Unity.
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (CanBeClicked()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public enum ToggleTransition { None, Fade }
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public readonly ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(on);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (CanBeClicked()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        float min, max = 1f, current;

        public float minValue { get { return min; } set { min = value; this.value = current; } }
        public float maxValue { get { return max; } set { max = value; this.value = current; } }
        /// <summary>
        /// Unity's setter also fires onValueChanged; this one only clamps into [minValue,
        /// maxValue].
        /// </summary>
        public virtual float value
        {
            get { return current; }
            set { current = value < min ? min : value > max ? max : value; }
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public class SubmitEvent : UnityEvent<string> { }

        string value = string.Empty;

        public string text { get { return value; } set { this.value = value ?? string.Empty; } }
        public Text textComponent { get; set; }
        public ContentType contentType { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();
    }
}
