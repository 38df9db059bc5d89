/*
 * Holds per-ad-type reward settings fetched from the server. GetStaticData requests them through
 * RestAPICore and caches the list, which GetRewardChance then searches by ad type.
 */
using System.Collections.Generic;
using System.Linq;
using IXDETIX.Network;
using UnityEngine.Networking;

[System.Serializable]
public class AdsConfigDataResponse : StaticDataResponse
{

    public List<AdsConfig> adsConfig = new List<AdsConfig>();

    public override string ToString()
    {
        return string.Format("AdsConfigDataResponse adsConfig.Count:{0}", adsConfig.Count);
    }
}

[System.Serializable]
public class AdsConfig
{
    public int id;
    public int limit;
    public int chance;
    public EventRewardData[] rewards;
    
    public override string ToString()
    {
        return string.Format("[AdsState id={0} limit={1} chance={2}", id, limit, chance);
    }
}

public class AdsConfigData : StaticData<AdsConfigData, AdsConfigDataResponse>
{
    private List<AdsConfig> adsConfig;

    /// <summary>
    /// Picks configs whose id equals the enum's integer value and returns the first one's chance,
    /// or 0 when none match; adsConfig is only assigned once the GetStaticData callback has run.
    /// </summary>
    public int GetRewardChance(EAdType adType)
    {
        var config = adsConfig.Where(a => a.id == (int)adType).ToList();
        return config.Count > 0 ? config[0].chance : 0;
    }
    
    public override void GetStaticData(object target, System.Action<StaticDataResponse, ErrorResponse> callback)
    {
        RestAPICore.GetStaticData<AdsConfigDataResponse>(target, ERestMethodType.GetAdsData, (response, error) =>
        {
            adsConfig = response.adsConfig;
            callback?.Invoke(response, error);
        }, EHttpMethod.GET);
    }
}
