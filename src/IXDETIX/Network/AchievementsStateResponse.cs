/*
 * Serializable REST response that holds achievement states in a list starting empty, and whose
 * ToString returns a fixed label.
 */
using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
    [Serializable]
    public class AchievementsStateResponse : RestResponse
    {
        public List<AchievementState> states = new List<AchievementState>();

        public AchievementsStateResponse()
        {
        }

        public override string ToString()
        {
            return "AchievmentsStateResponse";
        }
    }
}
