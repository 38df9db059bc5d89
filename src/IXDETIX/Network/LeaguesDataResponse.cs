/*
 * Serializable static-data response that holds league items in a list starting empty, and whose
 * ToString returns a fixed label.
 */
using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
    [Serializable]
    public class LeaguesDataResponse : StaticDataResponse
    {
        public List<LeagueItem> leagues = new List<LeagueItem>();

        public LeaguesDataResponse()
        {
        }

        public override string ToString()
        {
            return "LeaguesDataResponse";
        }
    }
}
