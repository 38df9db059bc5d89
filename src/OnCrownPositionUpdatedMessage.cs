/*
 * Message payload carrying a crown position and whether the holder is king.
 */
using UnityEngine;

public struct OnCrownPositionUpdatedMessage
{
    public Vector3 crownPosition;
    public bool isKing;
}
