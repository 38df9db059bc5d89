/*
 * Reads a weapon's static settings from an SFSObject: magazine and cooldown values, the
 * interception flag, aim delay, the list of shell definitions and an optional aim area.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class WeaponSFSMapObjectStaticData : BaseSFSMapObjectStaticData, ISFSSetupable
{
    public bool interception;
    public float aimAreaDistance;
    public float aimAreaWidth;
    public float aimAreaAngle;
    public float aimAreaRadius;

    /// <summary>
    /// These defaults hold until SetupWithSFSObject overwrites them.
    /// </summary>
    public int magazineCapacity = int.MaxValue;
    public int magazinesCount = -1;
    public float aimDelay = 0.25f;

    public int shootCooldown = -1;
    public int reloadCooldown = -1;

    protected List<ShellSFSMapObjectStaticData> shells = new List<ShellSFSMapObjectStaticData>();
    public List<ShellSFSMapObjectStaticData> Shells { get { return shells; } }

    public override void SetupWithSFSObject(SFSObject data)
    {
        base.SetupWithSFSObject(data);

        magazineCapacity = data.GetInt("magazine");
        magazinesCount = data.GetInt("magazineCount");

        shootCooldown = data.GetInt("shootTime");
        reloadCooldown = data.GetInt("reloadingTime");

        interception = data.GetBool("interception");

        // aimDelay arrives as integer milliseconds: 250 becomes 0.25 seconds.
        aimDelay = data.GetInt("aimDelay") / 1000.0f;

        SFSArray shellsArray = (SFSArray)data.GetSFSArray("shells");

        // Each shell entry becomes static data typed as Shell and is appended to shells.
        for (int i = 0; i < shellsArray.Size(); i++)
        {
            ShellSFSMapObjectStaticData staticData = new ShellSFSMapObjectStaticData((SFSObject)shellsArray.GetSFSObject(i));
            staticData.objectType = EObjectType.Shell;

            shells.Add(staticData);
        }

        // The aim area and each of its keys are optional; a missing key leaves that field
        // unchanged.
        if (data.ContainsKey("aimArea"))
        {
            ISFSObject aimArea = data.GetSFSObject("aimArea");
            if (aimArea.ContainsKey("distance"))
            {
                aimAreaDistance = aimArea.GetFloat("distance");
            }

            if (aimArea.ContainsKey("width"))
            {
                aimAreaWidth = aimArea.GetFloat("width");
            }

            if (aimArea.ContainsKey("angle"))
            {
                aimAreaAngle = aimArea.GetFloat("angle");
            }

            if (aimArea.ContainsKey("radius"))
            {
                aimAreaRadius = aimArea.GetFloat("radius");
            }
        }
    }
}
