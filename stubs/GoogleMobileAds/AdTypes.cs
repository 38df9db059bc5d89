// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): the ad request and the event arguments that the game's
// ad client interfaces name.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}
