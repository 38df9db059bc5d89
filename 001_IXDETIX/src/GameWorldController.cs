using System.Collections.Generic;
using Sfs2X.Entities.Data;

/// <summary>
/// The match's world: the static data of its objects from the server's Init (each by its id, and by
/// its kind and prefab id).
/// </summary>
public class GameWorldController : CachedMonoBehaviour
{
	private readonly Dictionary<int, BaseSFSMapObjectStaticData> staticData = new Dictionary<int, BaseSFSMapObjectStaticData>();
	private readonly Dictionary<EObjectType, Dictionary<int, BaseSFSMapObjectStaticData>> staticDataByPrefab = new Dictionary<EObjectType, Dictionary<int, BaseSFSMapObjectStaticData>>();

	/// <summary>
	/// Reads each object's static data ("id", "type", "prefabId" and the kind's own values).
	/// </summary>
	public void SetupStaticData(ISFSArray objects)
	{
		foreach (SFSObject data in objects)
		{
			BaseSFSMapObjectStaticData objectData = CreateStaticData((EObjectType)data.GetInt("type"));
			objectData.SetupWithSFSObject(data);
			staticData[data.GetInt("id")] = objectData;
			if (!staticDataByPrefab.ContainsKey(objectData.objectType))
			{
				staticDataByPrefab[objectData.objectType] = new Dictionary<int, BaseSFSMapObjectStaticData>();
			}
			staticDataByPrefab[objectData.objectType][data.GetInt("prefabId")] = objectData;
		}
	}

	public T GetSFSStaticData<T>(int staticMapDataId) where T : BaseSFSMapObjectStaticData
	{
		BaseSFSMapObjectStaticData data;
		return staticData.TryGetValue(staticMapDataId, out data) ? data as T : null;
	}

	public T GetSFSStaticData<T>(EObjectType objectType, int prefabId) where T : BaseSFSMapObjectStaticData
	{
		Dictionary<int, BaseSFSMapObjectStaticData> byPrefab;
		BaseSFSMapObjectStaticData data;
		return staticDataByPrefab.TryGetValue(objectType, out byPrefab) && byPrefab.TryGetValue(prefabId, out data) ? data as T : null;
	}

	private static BaseSFSMapObjectStaticData CreateStaticData(EObjectType objectType)
	{
		switch (objectType)
		{
			case EObjectType.weapon:
				return new WeaponSFSMapObjectStaticData();
			default:
				return new BaseSFSMapObjectStaticData();
		}
	}
}
