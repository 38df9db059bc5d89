/*
 * Shows or hides a bonus cell's used marker according to Setup's flag.
 */
using UnityEngine;

public class UIGameModeBonusCell : CachedMonoBehaviour
{
	[SerializeField]
	protected UIWidget usedUIWidget;

	public void Setup(bool used)
	{
		NGUITools.SetActive(usedUIWidget.cachedGameObject, used);
	}
}
