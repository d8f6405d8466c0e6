// Stand-in for Unity's UI components (UnityEngine.UI): Graphic, Image, Text, Selectable, Button, Toggle, Slider,
// InputField, Shadow and Outline as plain value holders. A pointer click (OnPointerClick, as the EventSystem would send
// it) works only on an active, enabled, interactable control that no CanvasGroup above makes non-interactable. No
// rendering, layout, fonts, raycasting or navigation.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        static Material s_DefaultMaterial;
        Color m_Color = Color.white;
        Material m_Material;

        public virtual Color color { get => m_Color; set => m_Color = value; }

        public virtual Material material
        {
            get => m_Material ?? (s_DefaultMaterial ??= new Material { name = "Default UI Material" });
            set => m_Material = value;
        }
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Selectable : MonoBehaviour
    {
        bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        internal bool IsInteractable()
        {
            if (!m_Interactable || !isActiveAndEnabled) return false;
            // Checks every CanvasGroup up to the root, unlike Unity, which stops at a group with
            // ignoreParentGroups set.
            for (Transform t = transform; !(t is null); t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The eventData argument is ignored, so a click with any pointer button invokes
            // onClick; Unity's Button reacts only to the left button.
            if (IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button flips the toggle here, while Unity's Toggle ignores clicks that
            // are not from the left button.
            if (IsInteractable()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public virtual float value
        {
            get => m_Value;
            set
            {
                // The range here is fixed at 0 to 1, unlike Unity's Slider, which clamps to its
                // minValue and maxValue.
                float v = Mathf.Clamp(value, 0f, 1f);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow { }
}
