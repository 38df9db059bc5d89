/*
 * Static-data reply holding the game statistics configuration; ToString returns only a fixed name.
 */
using System;

namespace IXDETIX.Network
{
    [Serializable]
    public class GameStatisticsDataResponse : StaticDataResponse
    {
        public GameStatisticsItem[] gameStatisticsConfig;

        public override string ToString()
        {
            return "GameStatisticsDataResponse";
        }
    }
}
