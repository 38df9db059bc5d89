/*
 * An alert that resizes its scroll area after showing. The area starts at minHeight, and after
 * waitTimer seconds it takes targetRect's height limited to the range minHeight to maxHeight.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UGUIAlertScrolledText : UGUIAlertBase
{
	[Header("Scroll parameters")]
	[SerializeField]
	private RectTransform targetRect;
	[SerializeField]
	private RectTransform scrollRect;
	[SerializeField]
	private float minHeight = 30f;
	[SerializeField]
	private float maxHeight = 200f;
	[SerializeField]
	[Range(0.1f, 1f)]
	private float waitTimer = 0.2f;

	public override void ShowAlert()
	{
		base.ShowAlert();
		base.StartCoroutine(this.SetupScrollRect());
	}

	private IEnumerator SetupScrollRect()
	{
		Vector2 size = new Vector2(this.scrollRect.sizeDelta.x, this.minHeight);
		this.scrollRect.sizeDelta = size;
		yield return new WaitForSeconds(this.waitTimer);
		// Both branches amount to a clamp: a target of 350 gives 200, 10 gives 30, and 120 stays
		// 120 with the default limits.
		size = new Vector2(this.scrollRect.sizeDelta.x, (this.targetRect.sizeDelta.y <= this.maxHeight) ? Mathf.Clamp(this.targetRect.sizeDelta.y, this.minHeight, this.maxHeight) : this.maxHeight);
		this.scrollRect.sizeDelta = size;
		yield break;
	}
}
