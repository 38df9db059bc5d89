/*
 * Adds the pickup's weapon type to the base export JSON as its integer enum value in string form.
 * An Undefined type is logged as an error but still written.
 */
using SyvaNix.Common;

public class WeaponPickupExportData : BaseExportData 
{
    public EWeaponType weaponType;
    
    public WeaponPickupExportData()
    {
    }

    public override JSONObject GetJsonObject()
    {
        JSONObject jsonObject = base.GetJsonObject();

        if (weaponType == EWeaponType.Undefined)
        {
            LogWraper.LogError("ERROR: WeaponPickupExportData: weaponType is undefined in object: " + name);
        }

        jsonObject.AddField("weaponType", ((int)weaponType).ToString());

        return jsonObject;
    }
}
