// Stand-in for Unity UI's controls: Selectable (interactable, its image), Button (a click runs onClick while the button
// is active and interactable), Slider (a value from 0 to 1) and InputField (its text; a change fires onValueChanged, the
// end of an edit onEndEdit).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // The control's graphic; a control the scene leaves without one gets an Image, as the prefab would have it.
        public Image image => GetComponent<Image>() ?? gameObject.AddComponent<Image>();

        public bool IsInteractable() => m_Interactable;

        // A child object with the component, for parts that the scene leaves unset.
        internal static T Part<T>(Component owner, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(owner.transform, false);
            return go.AddComponent<T>();
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_Value;

        public virtual float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private Graphic m_Placeholder;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        // The text shown while the field is empty; one the scene leaves unset is made as a child Text.
        public Graphic placeholder
        {
            get { return m_Placeholder != null ? m_Placeholder : (m_Placeholder = Part<Text>(this, "Placeholder")); }
            set { m_Placeholder = value; }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (v == m_Text) return;
                m_Text = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        // What typing and then leaving the field does.
        public void Type(string typed)
        {
            text = typed;
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}
