/*
 * A player controller that adds nothing to PlayerController.
 */
using UnityEngine;

public class MinionController : PlayerController
{

}
