/*
 * Message payload identifying a shooter by uid.
 */
using UnityEngine;

public struct OnShootMessage
{
    public int shooterUid;
}
