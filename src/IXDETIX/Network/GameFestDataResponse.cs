/*
 * REST reply carrying the game fest configuration items as an array.
 */
using System;

namespace IXDETIX.Network
{
    [Serializable]
    public class GameFestDataResponse : RestResponse
    {
        public GameFestItem[] gameFestsConfig;
    }
}
