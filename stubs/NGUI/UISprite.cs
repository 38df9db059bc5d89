// Stand-in for NGUI's sprites: UIBasicSprite (fill amount), UISprite (a sprite named in an atlas), UITexture (a texture)
// and UIAtlas (the atlas, which holds no art here).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    [SerializeField] private float mFillAmount = 1f;

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] private UIAtlas mAtlas;
    [SerializeField] private string mSpriteName = string.Empty;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] private Texture mTexture;

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIAtlas : MonoBehaviour { }
