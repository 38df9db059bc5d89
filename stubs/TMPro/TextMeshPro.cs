// Stand-in for TextMeshPro's UI text (TMPro.TMP_Text, TextMeshProUGUI): a graphic that holds its text (nothing is drawn).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = string.Empty;

        public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
