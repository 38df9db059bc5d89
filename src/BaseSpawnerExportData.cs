/*
 * Adds spawn groups to the base export. Each group carries a probability in whole percent and two
 * parallel arrays: prefab ids and counts.
 */
using System.Collections.Generic;
using SyvaNix.Common;
using UnityEngine;

// BaseSpawnerExportData is common class for spawner objects, which export their spawn groups to json 
public class BaseSpawnerExportData : BaseExportData
{
    public List<SpawnProbabilityGroup> spawnProbabilityGroups = new List<SpawnProbabilityGroup>();

    #region JSon

    public override JSONObject GetJsonObject()
    {
        var result = base.GetJsonObject();

        // An empty list is only logged; the loop below then writes an empty spawnGroups array.
        if (spawnProbabilityGroups == null || spawnProbabilityGroups.Count == 0)
        {
            LogWraper.LogError("ERROR: BaseSpawnerExportData: spawnProbabilityGroups is null or empty in object: " + name);
        }

        var groupArr = new JSONObject(JSONObject.Type.ARRAY);

        foreach (var group in spawnProbabilityGroups)
        {
            var groupJSON = new JSONObject(JSONObject.Type.OBJECT);

            // Scales the fraction by 100 and rounds to an integer, for example 0.333 → 33.3 → 33.
            var probabilityPercent = Mathf.RoundToInt(group.probability * 100);

            groupJSON.AddField("probability", probabilityPercent);

            var itemIdJSON = new JSONObject(JSONObject.Type.ARRAY);
            var itemCountJSON = new JSONObject(JSONObject.Type.ARRAY);

            foreach (var groupItem in group.items)
            {
                // A null entry is skipped in both arrays at once, which keeps values and counts
                // aligned by index.
                if (groupItem == null)
                {
                    LogWraper.LogError("ERROR: BaseSpawnerExportData: item is null in object: " + name);
                    continue;
                }

                itemIdJSON.Add(new JSONObject(groupItem.item.prefabId));
                itemCountJSON.Add(new JSONObject(groupItem.count));
            }

            groupJSON.AddField("values", itemIdJSON);
            groupJSON.AddField("counts", itemCountJSON);
            
            groupArr.Add(groupJSON);
        }

        result.AddField("spawnGroups", groupArr);

        return result;
    }
    #endregion JSon
}
