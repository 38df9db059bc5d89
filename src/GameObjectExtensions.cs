using UnityEngine;

/// <summary>
/// Helpers for object hierarchies.
/// </summary>
public static class GameObjectExtensions
{
	// Puts the object and everything under it on the layer.
	public static void SetLayerRecursively(this GameObject gameObject, int layer)
	{
		if (gameObject == null)
		{
			return;
		}

		gameObject.layer = layer;
		foreach (Transform child in gameObject.transform)
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}
}
