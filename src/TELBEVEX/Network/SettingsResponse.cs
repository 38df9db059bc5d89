/*
 * Serializable settings payload: a platform number and two Mixpanel off flags that default to
 * true. ToString is used for logging.
 */
using System;
using IXDETIX.Network;

namespace TELBEVEX.Network
{
    [Serializable]
    public class SettingsResponse : RestResponse
    {
        public int platform;

        public bool mixPanelOff = true;
        public bool mixPanelDevOff = true;

        public SettingsResponse() : base()
        {
        }

        public override string ToString()
        {
            return string.Format("SettingsResponse platform:{0} mixPanelOff:{1} mixPanelDevOff:{2} ", platform, mixPanelOff, mixPanelDevOff);
        }
    }
}
