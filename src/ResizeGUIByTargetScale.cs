/*
 * Moves one edge of a RectTransform according to where a reference transform's scale falls between
 * minScale and maxScale. Start waits one frame and then updates once; the edge is not tracked
 * afterward.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ResizeGUIByTargetScale : MonoBehaviour
{
    #region Serialized

    [SerializeField]
    private RectTransform targetRectTransform;

    [SerializeField]
    private RectTransform referenceRectTransform;

    [SerializeField]
    private TargetBorder targetBorder;

    [SerializeField]
    private int minPosition;
    [SerializeField]
    private int maxPosition;
    
    [SerializeField]
    private float minScale;
    [SerializeField]
    private float maxScale;

    #endregion

    private IEnumerator Start()
    {
        yield return null;
        UpdateBorder();
    }

    private void UpdateBorder()
    {
        if (!targetRectTransform || !referenceRectTransform)
        {
            return;
        }

        // Left and Right read the x scale, Up and Bottom read y. The excess over minScale is
        // clamped and divided by the range. For example, minScale 1, maxScale 2, scale 1.5 and
        // positions 0 to 40 give 0.5 and an offset of 20.
        float borderPercent = 0;
        if (targetBorder == TargetBorder.Left || targetBorder == TargetBorder.Right)
        {
            borderPercent = Mathf.Clamp(referenceRectTransform.localScale.x - minScale, 0, maxScale - minScale);
        }
        else
        {
            borderPercent = Mathf.Clamp(referenceRectTransform.localScale.y - minScale, 0, maxScale - minScale);
        }

        borderPercent /= maxScale - minScale;
        var border = Mathf.Lerp(minPosition, maxPosition, borderPercent);

        var offsetMin = targetRectTransform.offsetMin;
        var offsetMax = targetRectTransform.offsetMax;

        // Left and Bottom write offsetMin, while Right and Up write offsetMax; all other
        // components keep their current values.
        switch (targetBorder)
        {
            case TargetBorder.Left:
                offsetMin.x = border;
                break;
            case TargetBorder.Right:
                offsetMax.x = border;
                break;
            case TargetBorder.Up:
                offsetMax.y = border;
                break;
            case TargetBorder.Bottom:
                offsetMin.y = border;
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

        targetRectTransform.offsetMin = offsetMin;
        targetRectTransform.offsetMax = offsetMax;
    }

    public enum TargetBorder
    {
        Left,
        Right,
        Up,
        Bottom
    }
}
