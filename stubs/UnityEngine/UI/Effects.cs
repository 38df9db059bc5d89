// Stand-in for Unity UI's Shadow and Outline (a coloured effect on a graphic) and Mask (clips its children to its rect);
// nothing is drawn.
namespace UnityEngine.UI
{
    public class Shadow : EventSystems.UIBehaviour
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
    }

    public class Outline : Shadow { }

    [RequireComponent(typeof(RectTransform))]
    public class Mask : EventSystems.UIBehaviour
    {
        public RectTransform rectTransform => transform as RectTransform;
    }
}
