/*
 * Requests the current game fests and caches them. The cache is cleared before each request, so it
 * stays null while waiting and after an error, and the callback then receives null.
 */
using IXDETIX.Network;
using UnityEngine.Networking;

public class GameFestsData : StaticData<GameFestsData, StaticDataResponse>
{    
    private GameFestItem[] currentGameFests;
    public GameFestItem[] CurrentGameFests { get { return currentGameFests; } }

    public void GetGameFest(System.Action<GameFestItem[]> onFinished)
    {
        currentGameFests = null;
        RestAPICore.GetGameFestData(this, (response, error) => 
        {
            if (error == null)
            {
                currentGameFests = response.gameFestsConfig;
            }
            onFinished.SafeInvoke(currentGameFests);
        });
    }
} 
