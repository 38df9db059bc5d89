/*
 * Swaps the sprite shown by the attached UISprite by name, then resizes it to that sprite's native
 * pixel size.
 */
using UnityEngine;

[RequireComponent (typeof(UISprite))]
public class ChangeSprite : MonoBehaviour 
{
    private UISprite sprite;

    public void Change(string spriteName)
    {
        if (sprite == null)
        {
            sprite = gameObject.GetComponent<UISprite>();
        }

        if (sprite != null)
        {
            sprite.spriteName = spriteName;
            sprite.MakePixelPerfect();
        }
    }
}
