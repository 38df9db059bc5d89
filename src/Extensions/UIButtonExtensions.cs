/*
 * Extension methods that measure an NGUI button's visual and lay out a label beside an optional
 * icon. Both methods act on the tween target's transform when one is set, and on the button's own
 * transform otherwise.
 */
using UnityEngine;

namespace Extensions
{
    public static class UIButtonExtensions
    {
        public static Vector2 GetSize(this UIButton button)
        {
            // Runs the button's one-time init before measuring, marking it done first so it is
            // never repeated.
            if (!button.mInitDone)
            {
                button.mInitDone = true;
                button.OnInit();
            }
            return NGUIMath.CalculateRelativeWidgetBounds(button.tweenTarget == null ? button.transform : button.tweenTarget.transform).size;
        }

        public static void AlignLabelWithIcon(this UIButton button, UILabel label, UIWidget icon, float offset, float scaleCoeff = 1f, float fillPercent = 0.8f)
        {
            var target = button.tweenTarget == null ? button.transform : button.tweenTarget.transform;
            var position = label.transform.localPosition;
            // The label's max width is the first child sprite's width (inactive sprites included),
            // times fillPercent, divided by scaleCoeff; e.g. width 200, fill 0.8 and coeff 1 give
            // 160.
            var labelMaxWidth = Mathf.RoundToInt(Mathf.Abs(target.GetComponentsInChildren<UISprite>(true)[0].width) * fillPercent / scaleCoeff);

            if (icon.gameObject.activeSelf)
            {
                // The icon's right edge shifts the label left by half and comes off its max width;
                // an icon at x 10 with width 30 gives 40, so x = offset - 20 and width 160 - 40 =
                // 120.
                var iconWidth = icon.transform.localPosition.x + icon.width;
                position.x = offset - iconWidth / 2;
                labelMaxWidth -= (int)(iconWidth / scaleCoeff);
            }
            else
            {
                position.x = offset;
            }

            label.width = labelMaxWidth;
            label.transform.localPosition = position;
        }
    }
}
