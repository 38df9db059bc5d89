/*
 * Loads prefabs from a fixed list of Resources folders into a static lookup, then caches preloaded
 * audio clips. The static entry point creates a temporary GameObject that runs the load as a
 * coroutine and reports progress through a callback. When loading finishes, it destroys that
 * GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingPoolData : MonoBehaviour
{
    private static Dictionary<string, GameObject> worldResources = new Dictionary<string, GameObject>();
    public static Dictionary<string, GameObject> LoadedWorldResources
    {
        get { return worldResources; }
        private set { worldResources = value; }
    }

    private static LoadingPoolData loadingProcess;

    public static void ClearWorldResources()
    {
        // The dictionaries are replaced rather than cleared, so the old ones become unreferenced
        // and UnloadUnusedAssets can free their assets.
        LoadedWorldResources = new Dictionary<string, GameObject>();
        AudioManager.Instance.AudioClipCache = new Dictionary<string, AudioClip>();
        Resources.UnloadUnusedAssets();
    }

    public static void LoadWorldResources(Action<float> callback)
    {
        // Refuses a second load while one is running. The field reads as null again once the host
        // is destroyed.
        if (loadingProcess)
        {
            return;
        }

        // Entries from any earlier load are dropped before the new load starts.
        LoadedWorldResources = new Dictionary<string, GameObject>();
        string[] pathToLoad = new string[]
        {
            "Prefabs/GameWorldObjects/Shell/",
            "Prefabs/GameWorldObjects/Ability/",
            "Prefabs/GameWorldObjects/Pickup/Medkit/",
            "Prefabs/GameWorldObjects/Pickup/ShootTime/",
            "Prefabs/Weapons/",
            "Prefabs/GameWorldObjects/Player/",
            "Prefabs/GameWorldObjects/ControlPoint/",
            "Prefabs/GameWorldObjects/Pickup/Damage/",
            "Prefabs/GameWorldObjects/Pickup/Armor/",
        };

        GameObject host = new GameObject("Resources Loading");
        loadingProcess = host.AddComponent<LoadingPoolData>();
        loadingProcess.LoadWorldResources(pathToLoad, callback);
    }

    public void LoadWorldResources(string[] allPathToLoad, Action<float> progressCallback)
    {
        StartCoroutine(LoadWorldResourcesProcess(allPathToLoad, progressCallback));
    }

    IEnumerator LoadWorldResourcesProcess(string[] allPathToLoad, Action<float> callback)
    {
        int maxCount = allPathToLoad.Length;
        for (int counter = 0; counter < maxCount; counter++)
        {
            var loadObjects = Resources.LoadAll(allPathToLoad[counter], typeof(GameObject));
            foreach (GameObject prefab in loadObjects)
            {
                // The key is folder plus prefab name, e.g. "Prefabs/Weapons/" + name. A repeated
                // name overwrites the earlier entry.
                LoadedWorldResources[allPathToLoad[counter] + prefab.name] = prefab;
            }
            // With nine folders, progress reports 0 after the first and 1 after the last, in steps
            // of 1/8.
            callback.SafeInvoke(((float)counter) / (maxCount - 1));
            // One folder per step, with a 0.2 s pause between folders.
            yield return new WaitForSeconds(0.2f);
        }

        var preloadedSounds = Resources.Load("SFX/PreloadedAudioClips") as PreloadedAudioClipsData;
        if (preloadedSounds)
        {
            foreach (var clip in preloadedSounds.PreloadedClips)
            {
                // Clips are keyed as "SFX/" plus the clip name in the audio cache.
                AudioManager.Instance.AudioClipCache["SFX/" + clip.name] = clip;
            }
        }

        callback.SafeInvoke(1f);
        // Destroying the host frees the guard in the static loader.
        Destroy(gameObject);
    }
}
