/*
 * Payload holding Vector3 path points; copies of the struct share one list.
 */
using System.Collections.Generic;
using UnityEngine;

public struct OnMovingPathChangedMessage
{
    public List<Vector3> movingPath;
}
