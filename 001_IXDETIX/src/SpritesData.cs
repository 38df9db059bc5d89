using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sprites for Unity UI images, loaded from Resources by name and kept once loaded, and the
/// coloured and grey looks of an image (grey is the grayscale shader's material).
/// </summary>
public class SpritesData : GameObjectSingletone<SpritesData>
{
	private readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	private Material grayscaleMaterial;

	public Sprite GetSpriteByName(string spriteName)
	{
		Sprite sprite;
		if (string.IsNullOrEmpty(spriteName))
		{
			return null;
		}

		if (!sprites.TryGetValue(spriteName, out sprite) || sprite == null)
		{
			sprite = Resources.Load<Sprite>(spriteName);
			sprites[spriteName] = sprite;
		}

		return sprite;
	}

	// The image's own look, or the given material's.
	public void SetupColored(Image image, Material material = null)
	{
		if (image != null)
		{
			image.material = material;
		}
	}

	public void SetupGrayscale(Image image)
	{
		if (image == null)
		{
			return;
		}

		if (grayscaleMaterial == null)
		{
			grayscaleMaterial = new Material(ShaderWraper.Get(EShaderType.CustomGrayScale));
		}

		image.material = grayscaleMaterial;
	}
}
