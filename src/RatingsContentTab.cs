/*
 * Links one rating type to its content controller and to its active and inactive tab headers and
 * titles.
 */
using System;
using UnityEngine;

[Serializable]
public class RatingsContentTab
{
    public ERatingType ratingType;
    public UIRatingsContentController uiRatingsContentController;
    public Transform activeTabTransform;
    public UILabel activeTabTitleUILabel;
    public Transform noActiveTabTransform;
    public UILabel noActiveTabTitleUILabel;
}
