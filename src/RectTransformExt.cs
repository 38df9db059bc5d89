/*
 * Computes an axis-aligned Bounds for a RectTransform from its four world corners, expressed
 * either in a parent's local space or in world space. The min and max of the corners on each axis
 * give the center and size.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// For calculating bounding rects for UGUI system.
/// </summary>
public static class RectTransformExt
{
    public static Bounds GetBounds( this RectTransform rectTransform, RectTransform parent = null )
    {
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners );

        for( int i = 0, l = corners.Length; i < l; i++ )
        {
            // Moves each corner into the given parent's space, or into the transform's own parent
            // when none is given, so the box is in local rather than world coordinates.
            corners[i] = parent ? parent.InverseTransformPoint(corners[i]) : rectTransform.parent.InverseTransformPoint(corners[i]);
        }

        Vector3 min = new Vector3( Mathf.Min( corners.Select( gc => gc.x ).ToArray() ),
                                   Mathf.Min( corners.Select( gc => gc.y ).ToArray() ),
                                   Mathf.Min( corners.Select( gc => gc.z ).ToArray() ) );
			
        Vector3 max = new Vector3( Mathf.Max( corners.Select( gc => gc.x ).ToArray() ),
                                   Mathf.Max( corners.Select( gc => gc.y ).ToArray() ),
                                   Mathf.Max( corners.Select( gc => gc.z ).ToArray() ) );

        // The center is the midpoint of the extremes; e.g. x from -50 to 150 gives center 50 and
        // size 200.
        Vector3 center = (min + max) * 0.5f;
        Vector3 size = max - min;

        return new Bounds( center, size );
    }

    /// <summary>
    /// Uses the same min/max reduction as GetBounds but keeps the raw world corners, so the result
    /// is in world coordinates.
    /// </summary>
    public static Bounds GetGlobalBounds( this RectTransform rectTransform, RectTransform parent = null )
    {
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);

        Vector3 min = new Vector3(Mathf.Min(corners.Select(gc => gc.x).ToArray()),
                                    Mathf.Min(corners.Select(gc => gc.y).ToArray()),
                                    Mathf.Min(corners.Select(gc => gc.z).ToArray()));
		
        Vector3 max = new Vector3(Mathf.Max(corners.Select(gc => gc.x).ToArray()),
                                    Mathf.Max(corners.Select(gc => gc.y).ToArray()),
                                    Mathf.Max(corners.Select(gc => gc.z).ToArray()));

        Vector3 center = (min + max) * 0.5f;
        Vector3 size = max - min;

        return new Bounds( center, size );
    }
}
