/*
 * Serializable account payload from the server: ids, nickname, experience, level and the level
 * experience thresholds. ToString prints every field for logs.
 */
using System;
using IXDETIX.Network;

namespace TELBEVEX.Network
{
    [Serializable]
    public class AccountResponse : RestResponse
    {
        public int id;

        public string nickname = string.Empty;

        public string facebookId = string.Empty;

        public string deviceId = string.Empty;

        public int experience;

        public int level;

        /// <summary>
        /// Both thresholds start at -1 rather than 0.
        /// </summary>
        public int cur_lvl_exp = -1;

        public int next_lvl_exp = -1;

        public AccountResponse() : base()
        {
        }

        public override string ToString()
        {
            return string.Format("AccountResponse id:{0} level:{1} experience:{2} cur_lvl_exp:{3} next_lvl_exp:{4} nickname:{5} deviceId:{6} facebookId:{7}", id, level, experience, cur_lvl_exp, next_lvl_exp, nickname, deviceId, facebookId);
        }
    }
}
