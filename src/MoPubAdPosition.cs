/// <summary>
/// Seven placement values: three top, one centered, three bottom; TopLeft is zero.
/// </summary>
public enum MoPubAdPosition
{
    TopLeft,
    TopCenter,
    TopRight,
    Centered,
    BottomLeft,
    BottomCenter,
    BottomRight
}
