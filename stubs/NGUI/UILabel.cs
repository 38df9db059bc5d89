// Stand-in for NGUI's UILabel (and the alignment enum of NGUIText): a widget that holds its text, colour, effect colour
// and alignment.
using UnityEngine;

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public class UILabel : UIWidget
{
    [SerializeField] private string mText = string.Empty;
    [SerializeField] private Color mEffectColor = Color.black;
    [SerializeField] private NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

    public string text { get { return mText; } set { mText = value ?? string.Empty; } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
    public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }
}
