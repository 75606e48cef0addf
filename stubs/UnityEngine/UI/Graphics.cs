// Stands in for Unity's UnityEngine.UI graphics (Graphic, MaskableGraphic, Text, Image): they hold what is set
// and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private RectTransform m_RectTransform;

        public virtual Color color { get; set; } = Color.white;

        public virtual bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get
            {
                if (m_RectTransform == null) // a Graphic requires a RectTransform, as Unity adds it with the component
                    m_RectTransform = GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
                return m_RectTransform;
            }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Image : MaskableGraphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}
