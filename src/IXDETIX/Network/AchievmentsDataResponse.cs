/*
 * Serializable static-data response that holds achievement items in a list starting empty, and
 * whose ToString returns a fixed label.
 */
using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
    [Serializable]
    public class AchievmentsDataResponse : StaticDataResponse
    {
        public List<AchievementItem> achievements = new List<AchievementItem>();

        public AchievmentsDataResponse()
        {
        }

        public override string ToString()
        {
            return "AchievmentsDataResponse";
        }
    }
}
