/*
 * Animator parameter hashes for showing and hiding an effect stats cell.
 */
using UnityEngine;

public static class EffectStatsCellAnimatorKeys
{
    public static int show = Animator.StringToHash("show");
    public static int hide = Animator.StringToHash("hide");
}
