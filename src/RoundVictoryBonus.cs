/*
 * Plain data holder with a reward id, two win counts and a seconds countdown.
 */
using UnityEngine;

public class RoundVictoryBonus
{
    public int rewardId;
    public int currentWins;
    public int possibleWins;
    public int secondsTillNewVictoryBonus;
}
