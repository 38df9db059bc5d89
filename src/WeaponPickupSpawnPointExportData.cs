/*
 * Extends the base export JSON of a weapon pickup spawn point with its respawn time and its
 * weighted weapon groups. A non-positive time, an empty group list or an Undefined weapon is
 * logged as an error, and the data is still written.
 */
using System.Collections.Generic;

using UnityEngine;

using SyvaNix.Common;

public class WeaponPickupSpawnPointExportData : BaseExportData 
{
    public float spawnTimeSeconds = 1;
    public List<WeaponTypeProbabilityGroup> weaponTypesProbabilityGroups = new List<WeaponTypeProbabilityGroup>();

    public WeaponPickupSpawnPointExportData()
    {
    }
    
    public override JSONObject GetJsonObject()
    {
        JSONObject jsonObject = base.GetJsonObject();

        if (spawnTimeSeconds <= 0)
        {
            LogWraper.LogError("ERROR: WeaponPickupExportData: spawnTime is less or equal zero in object: " + name);
        }

        // Seconds are turned into whole milliseconds, so 1.5 becomes 1500.
        jsonObject.AddField("spawnTime", Mathf.RoundToInt(spawnTimeSeconds * 1000));

        if (weaponTypesProbabilityGroups == null || weaponTypesProbabilityGroups.Count == 0)
        {
            LogWraper.LogError("ERROR: WeaponPickupExportData: weaponTypesProbabilityGroups is null or empty in object: " + name);
        }

        JSONObject weaponTypesGroupsArray = new JSONObject(JSONObject.Type.ARRAY);
        foreach (WeaponTypeProbabilityGroup probGroup in weaponTypesProbabilityGroups)
        {
            JSONObject probGroupObject = new JSONObject(JSONObject.Type.OBJECT);

            // Probability is stored as a whole percent: 0.25 becomes 25, and 0.333 rounds to 33.
            probGroupObject.AddField("probability", Mathf.RoundToInt(probGroup.probability * 100));

            JSONObject weaponTypesArray = new JSONObject(JSONObject.Type.ARRAY);
            foreach (EWeaponType weaponType in probGroup.items)
            {
                if (weaponType == EWeaponType.Undefined)
                {
                    LogWraper.LogError("ERROR: WeaponPickupExportData: weaponType is Undefined in object: " + name);
                }

                // Weapon types are written as plain integers here, unlike the string form used by
                // WeaponPickupExportData.
                weaponTypesArray.Add(new JSONObject((int)weaponType));
            }

            probGroupObject.AddField("values", weaponTypesArray);

            weaponTypesGroupsArray.Add(probGroupObject);
        }

        // For example, the result gains "weaponTypes":[{"probability":50,"values":[2,3]}].
        jsonObject.AddField("weaponTypes", weaponTypesGroupsArray);

        return jsonObject;
    }
}
