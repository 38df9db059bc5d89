/*
 * Serializable static-data response for a rating table, holding entries, reward bands, a countdown
 * and the last leader's nickname.
 */
using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
    [Serializable]
    public class RatingDataResponse : StaticDataResponse
    {		
		public List<RatingItem> ratingItems = new List<RatingItem>();		
		public List<RatingRewardData> ratingRewardsData = new List<RatingRewardData>();	
		/// <summary>
		/// Stays -1 unless the response sets it.
		/// </summary>
		public int countdownInSeconds = -1;
		public string lastLeaderNickname = string.Empty;
	
        public RatingDataResponse()
        {}

        public override string ToString()
        {
            return string.Format("RatingDataResponse content.Count:{0} countdownInSeconds:{1}", this.ratingItems.Count, this.countdownInSeconds);
        }
    }
}
