/*
 * Serializable record of one achievement's id, value and step progress; every field starts at -1.
 */
using System;

[Serializable]
public class AchievementState
{
    public int id = -1;
    public int value = -1;
    public int stepsCompleted = -1;
    public int stepsClaimed = -1;
}
