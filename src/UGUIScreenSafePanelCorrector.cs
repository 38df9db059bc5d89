/*
 * Shrinks a RectTransform to fit the device's safe area by converting the screen-pixel insets into
 * canvas reference-resolution units and applying them to each enabled side. When they are not
 * assigned, it finds the parent's CanvasScaler and its own RectTransform. The update runs once in
 * Awake, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UGUIScreenSafePanelCorrector : MonoBehaviour
{
    [SerializeField]
    protected CanvasScaler canvasScaler;
    [SerializeField]
    protected RectTransform targetRectTransform;

    [SerializeField]
    protected bool leftSide = true;
    [SerializeField]
    protected bool rightSide = true;
    [SerializeField]
    protected bool upSide = true;
    [SerializeField]
    protected bool bottomSide = true;

    private void Reset()
    {
        if( transform.parent )
        {
            canvasScaler = transform.parent.GetComponent<CanvasScaler>();
        }

        targetRectTransform = GetComponent<RectTransform>();
    }

    private void Awake()
    {
        UpdateSafeArea();
    }

    private void UpdateSafeArea()
    {
        if( !canvasScaler && transform.parent )
        {
            canvasScaler = transform.parent.GetComponent<CanvasScaler>();
        }

        if( !targetRectTransform )
        {
            targetRectTransform = GetComponent<RectTransform>();
        }

        if( !canvasScaler || !targetRectTransform )
            return;

        Rect safeAreaRect = GetScreenSafeArea();

        // The insets are computed as screen fractions; e.g. a screen width of 1000 with safe x 40
        // and width 920 gives left 0.04 and right (1000 - 920 - 40) / 1000 = 0.04.
        float leftOffset = safeAreaRect.x / Screen.width;
        float rightOffset = (Screen.width - safeAreaRect.width - safeAreaRect.x) / Screen.width;
        float topOffset = (Screen.height - safeAreaRect.height - safeAreaRect.y) / Screen.height;
        float bottomOffset = safeAreaRect.y / Screen.height;

        // Multiplying by the reference resolution turns the fractions into canvas units; 0.04 of
        // 1080 is 43.2.
        leftOffset *= canvasScaler.referenceResolution.x;
        rightOffset *= canvasScaler.referenceResolution.x;
        topOffset *= canvasScaler.referenceResolution.y;
        bottomOffset *= canvasScaler.referenceResolution.y;

        Vector2 minOffset = new Vector2( leftSide ? leftOffset : 0, bottomSide ? bottomOffset : 0 );
        // offsetMax is measured from the top-right anchors, so the right and top insets are
        // negated to pull those edges inward. A disabled side gets 0 and sits on its anchor.
        Vector2 maxOffset = new Vector2( rightSide ? -rightOffset : 0, upSide ? -topOffset : 0 );

        targetRectTransform.offsetMin = minOffset;
        targetRectTransform.offsetMax = maxOffset;
    }

    private Rect GetScreenSafeArea()
    {
        return Screen.safeArea;
    }
}
