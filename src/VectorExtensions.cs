using UnityEngine;

/// <summary>
/// Cached static copies of the built-in Vector2 and Vector3 constants. Because they are readonly
/// fields, a caller cannot reassign them.
/// </summary>
public static class VectorExtensions
{
    #region CONSTANTS

    // vector 2's
    public static readonly Vector2 vector2zero  = Vector2.zero;   //	shorthand for writing Vector2(0f, 0f)
    public static readonly Vector2 vector2one   = Vector2.one;    //	shorthand for writing Vector2(1f, 1f)
    public static readonly Vector2 vector2down  = Vector2.down;   //	shorthand for writing Vector2(0, -1)
    public static readonly Vector2 vector2left  = Vector2.left;   //	shorthand for writing Vector2(-1, 0)
    public static readonly Vector2 vector2right = Vector2.right;  //	shorthand for writing Vector2(1,0)
    public static readonly Vector2 vector2up    = Vector2.up;     //	shorthand for writing Vector2(0, 1)

    // vector 3's
    public static readonly Vector3 vector3zero    = Vector3.zero;    //	shorthand for writing Vector3(0, 0, 0)
    public static readonly Vector3 vector3one     = Vector3.one;     //	shorthand for writing Vector3(1, 1, 1)
    public static readonly Vector3 vector3up      = Vector3.up;      //	shorthand for writing Vector3(0, 1, 0)
    public static readonly Vector3 vector3right   = Vector3.right;   //	shorthand for writing Vector3(1, 0, 0)
    public static readonly Vector3 vector3forward = Vector3.forward; //	shorthand for writing Vector3(0, 0, 1)
    /// <summary>
    /// Shorthand for writing Vector3(-1, 0, 0).
    /// </summary>
    public static readonly Vector3 vector3left    = Vector3.left;
    /// <summary>
    /// Shorthand for writing Vector3(0, -1, 0).
    /// </summary>
    public static readonly Vector3 vector3down    = Vector3.down;
    #endregion END CONSTANTS
}
