using UnityEngine;

/// <summary>
/// The events of a player model's animations.
/// </summary>
public class PlayerAnimatorEventsManager : MonoBehaviour
{
}
