/*
 * Holds per-ability state bytes and an optional aim target for a player.
 */
using UnityEngine;

public class PlayerAbilitiesStates
{
    public bool hasTarget = false;
    public bool proccesed = false;
    public Vector3 target = new Vector3();

    //                        0              2              3             1

    //                   RW / Attack      Ability1       Ability2       Special
    public byte[] states = new byte[4]; // none, onCd, on, waitControl

    /// <summary>
    /// Copies values into this instance's own array and vector, so later changes to the source do
    /// not show here; proccesed is not copied.
    /// </summary>
    public void SetWithStates(PlayerAbilitiesStates states)
    {
        for (int i = 0; i < 4; i++)
        {
            this.states[i] = states.states[i];
        }
        hasTarget = states.hasTarget;
        target.Set(states.target.x, states.target.y, states.target.z);
    }
}
