/*
 * Caches Animator parameter hashes for the damage text so callers never hash strings per call.
 */
using UnityEngine;

public static class DamageTextAnimatorKeys 
{
	public static readonly int show = Animator.StringToHash("show");
	public static readonly int hideForce = Animator.StringToHash("hideForce");

	public static readonly int index = Animator.StringToHash("index");
}
