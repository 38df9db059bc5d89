/*
 * An NGUI sprite whose alpha setter scales every assigned value by the alpha it had at Awake, so
 * later changes stay proportional to that starting level.
 */
using  UnityEngine;

[ ExecuteInEditMode ]
[ AddComponentMenu( "NGUI/UI/NGUI Sprite with protected alpha" ) ]
public class UISpriteProtectedAlpha : UISprite
{
    private float alphaMultiplayer = 1.0f;

    private void Reset()
    {
        UISprite uiSprite = GetComponent<UISprite>();

        if( !uiSprite )
            return;

        alpha = uiSprite.alpha;
    }

    protected override void Awake()
    {
        base.Awake();
        alphaMultiplayer = alpha;
    }

    public override float alpha
    {
        get
        {
            return base.alpha;
        }
        set
        {
            // A starting alpha of 0.5 makes a later set of 0.8 store 0.4. Before Awake the
            // multiplier is 1.
            base.alpha = value * alphaMultiplayer;
        }
    }
}
