// Stand-in for Unity's UnityEngine.UI.MaskableGraphic: a Graphic that a Mask may clip (maskable flag only).
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] private bool m_Maskable = true;

        public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }

        public virtual void RecalculateMasking() { }
        public virtual void RecalculateClipping() { }
    }
}
