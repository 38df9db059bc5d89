/*
 * Gives each glare image its own material copy carrying the sprite's atlas bounds and a random
 * delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlareSpriteAtlas : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        Image _image = gameObject.GetComponent<Image>();
        Sprite _sprite = _image.sprite;
        Material _imageMaterial = new Material(_image.material);
        // The sprite rect edges are divided by the texture size and packed into a Color as left,
        // right, top, bottom; a left edge at 256 in a 1024-wide atlas becomes 0.25.
        _imageMaterial.SetColor("_UVInAtlas", new Color(_sprite.textureRect.left / _sprite.texture.width,
                                                _sprite.textureRect.right / _sprite.texture.width,
                                                _sprite.textureRect.top / _sprite.texture.height,
                                                _sprite.textureRect.bottom / _sprite.texture.height));
        _imageMaterial.SetFloat("_Delay", Random.value);
        _image.material = _imageMaterial;
    }
}
