// Stand-in for UnityEngine.UI.Image: a UI picture; its sprite, colour, type and fill amount are kept.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public enum Type { Simple, Filled }

        public Type type;

        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}
