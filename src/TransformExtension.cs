/*
 * Destroys every child of a transform and returns the transform for chaining. Destruction is
 * deferred, so the children remain until the frame ends.
 */
using System;
using UnityEngine;

public static class TransformExtension
{
    public static Transform DestroyChildren(this Transform transform)
    {
        foreach (Transform child in transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }

        return transform;
    }
}
