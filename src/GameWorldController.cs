using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// The match's world: the static data of its objects from the server's Init (each by its id, and by
/// its kind and prefab id), the map (its ground, which the touch controls hit, under the map's objects'
/// group), the map's static objects, the objects the server keeps as MMO items (the players: made from
/// their user's hero, updated by their variables and positions, taken away when they leave), the
/// dynamic objects and events of the server's snapshots, and the objects the client makes (shells,
/// grenades).
/// </summary>
public class GameWorldController : CachedMonoBehaviour
{
	/// <summary>
	/// How far an explosion reaches, and how hard it pushes the players in its reach.
	/// </summary>
	private const float EXPLOSION_RADIUS = 5f;
	private const float EXPLOSION_IMPULSE = 10f;

	private readonly Dictionary<int, BaseSFSMapObjectStaticData> staticData = new Dictionary<int, BaseSFSMapObjectStaticData>();
	private readonly Dictionary<EObjectType, Dictionary<int, BaseSFSMapObjectStaticData>> staticDataByPrefab = new Dictionary<EObjectType, Dictionary<int, BaseSFSMapObjectStaticData>>();

	public Transform mapObjectsGroupTransform;

	[SerializeField]
	protected BoxCollider groundCollider;

	/// <summary>
	/// The objects the server keeps, by their MMO item id (the players) or their game object id (the
	/// dynamic objects of its snapshots).
	/// </summary>
	public Dictionary<int, GameWorldObjectController> MMOItemGameWorldObjects { get; private set; } = new Dictionary<int, GameWorldObjectController>();

	public List<GameWorldObjectController> ClientGameWorldObjects { get; private set; } = new List<GameWorldObjectController>();

	public List<GameWorldObjectController> StaticGameWorldObjects { get; private set; } = new List<GameWorldObjectController>();

	/// <summary>
	/// How the map is turned in the world, in degrees.
	/// </summary>
	public float WorldAngle
	{
		get { return mapObjectsGroupTransform.eulerAngles.y; }
	}

	protected override void Awake()
	{
		base.Awake();
		groundCollider.transform.SetParent(mapObjectsGroupTransform, false);
		groundCollider.gameObject.layer = LayerMask.NameToLayer("Touchable");
	}

	/// <summary>
	/// Reads each object's static data ("id", "type", "prefabId" and the kind's own values).
	/// </summary>
	public void SetupStaticData(ISFSArray objects)
	{
		foreach (SFSObject data in objects)
		{
			BaseSFSMapObjectStaticData objectData = CreateStaticData((EObjectType)data.GetInt("type"));
			objectData.SetupWithSFSObject(data);
			staticData[objectData.id] = objectData;
			if (!staticDataByPrefab.ContainsKey(objectData.objectType))
			{
				staticDataByPrefab[objectData.objectType] = new Dictionary<int, BaseSFSMapObjectStaticData>();
			}
			staticDataByPrefab[objectData.objectType][objectData.prefabId] = objectData;
		}
	}

	/// <summary>
	/// The map: its ground, width by height from its corner at the origin, and its static objects
	/// ("sid": their static data, "x", "z": where they stand).
	/// </summary>
	public void SetupMap(float width, float height, ISFSArray objects)
	{
		groundCollider.center = new Vector3(width * 0.5f, -0.5f, height * 0.5f);
		groundCollider.size = new Vector3(width, 1f, height);
		foreach (ISFSObject mapObject in objects)
		{
			GameWorldObjectController created = CreateGameWorldObject(GetSFSStaticData<BaseSFSMapObjectStaticData>(mapObject.GetInt("sid")));
			created.CachedTransform.localPosition = new Vector3(mapObject.GetFloat("x"), 0f, mapObject.GetFloat("z"));
			StaticGameWorldObjects.Add(created);
		}
	}

	/// <summary>
	/// The map's point of that name (a control point, a trigger zone) in the map's objects' group,
	/// made the first time it is asked for.
	/// </summary>
	public T GetMapPoint<T>(string pointName) where T : Component
	{
		Transform point = mapObjectsGroupTransform.Find(pointName);
		if (point == null)
		{
			point = new GameObject(pointName).transform;
			point.SetParent(mapObjectsGroupTransform, false);
		}
		T component = point.GetComponent<T>();
		return component != null ? component : point.gameObject.AddComponent<T>();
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

	/// <summary>
	/// An object of the static data's kind and prefab (ResourcesStrings.GetPrefabPath), in the map's
	/// objects' group.
	/// </summary>
	public GameWorldObjectController CreateGameWorldObject(BaseSFSMapObjectStaticData data)
	{
		GameObject prefab = Resources.Load<GameObject>(ResourcesStrings.GetPrefabPath(data.objectType, data.prefabId));
		GameWorldObjectController created = Instantiate(prefab, mapObjectsGroupTransform, false).GetComponent<GameWorldObjectController>();
		created.StaticData = data;
		created.staticMapDataId = data.id;
		created.CachedGameObject.SetActive(true);
		return created;
	}

	/// <summary>
	/// Whether the object is in the local camera's view.
	/// </summary>
	public bool IsObjectInUsersVisibilityRect(GameWorldObjectController gameWorldObject)
	{
		Vector3 viewport = GameLogic.Instance.cameraController.mCamera.WorldToViewportPoint(gameWorldObject.CachedTransform.position);
		return viewport.z > 0f && viewport.x >= 0f && viewport.x <= 1f && viewport.y >= 0f && viewport.y <= 1f;
	}

	/// <summary>
	/// The object no longer follows the server: it stays for its way out.
	/// </summary>
	public void DetachGameWorldObject(GameWorldObjectController gameWorldObject)
	{
		foreach (int id in MMOItemGameWorldObjects.Where(pair => pair.Value == gameWorldObject).Select(pair => pair.Key).ToList())
		{
			MMOItemGameWorldObjects.Remove(id);
		}
	}

	public void RemoveObject(GameWorldObjectController gameWorldObject)
	{
		DetachGameWorldObject(gameWorldObject);
		ClientGameWorldObjects.Remove(gameWorldObject);
		Destroy(gameWorldObject.CachedGameObject);
	}

	/// <summary>
	/// The server's items that came into view (made from their user's hero) and that left it.
	/// </summary>
	public void UpdateProximityList(List<IMMOItem> addedItems, List<IMMOItem> removedItems)
	{
		foreach (IMMOItem item in addedItems)
		{
			List<IMMOItemVariable> variables = item.GetVariables();
			IMMOItemVariable userIdVariable = variables.Find(v => v.Name == "uid");
			GameUserRecord user = userIdVariable != null ? GameLogic.Instance.UsersManager.GetUser(userIdVariable.GetIntValue()) : null;
			PlayerSFSMapObjectStaticData data = user != null ? GetSFSStaticData<PlayerSFSMapObjectStaticData>(EObjectType.Characters, user.heroId) : null;
			if (data == null || MMOItemGameWorldObjects.ContainsKey(item.Id))
			{
				continue;
			}

			var player = (PlayerController)CreateGameWorldObject(data);
			player.GoId = item.Id;
			player.normalSpeed = data.speed;
			player.CachedTransform.localPosition = Position(item);
			player.StopMoving();
			MMOItemGameWorldObjects[item.Id] = player;
			player.UpdateWithMMOItemVariables(variables, variables.Select(v => v.Name).ToList());
			if (player.isMe && player is HumanPlayerController)
			{
				GameLogic.Instance.CachedUserPlayerController = (HumanPlayerController)player;
				MessageSystem.SendValueMessage(new OnCameraTargetSetMessage { target = player.CachedGameObject });
			}
		}

		foreach (IMMOItem item in removedItems)
		{
			GameWorldObjectController removed;
			if (MMOItemGameWorldObjects.TryGetValue(item.Id, out removed))
			{
				removed.PrepareForRemoveFromWorld(new EventDelegate(() => RemoveObject(removed)));
			}
		}
	}

	/// <summary>
	/// An item's changed variables, and where it now is.
	/// </summary>
	public void UpdateMMOItemVariables(IMMOItem item, List<string> changedVariables)
	{
		GameWorldObjectController gameWorldObject;
		if (MMOItemGameWorldObjects.TryGetValue(item.Id, out gameWorldObject) && gameWorldObject != null)
		{
			if (gameWorldObject is MovingObjectController)
			{
				((MovingObjectController)gameWorldObject).desiredPosition = Position(item);
			}
			gameWorldObject.UpdateWithMMOItemVariables(item.GetVariables(), changedVariables);
		}
	}

	/// <summary>
	/// A snapshot of the server: its dynamic objects made or moved, its shots (a remote player fires its
	/// shells; the local player's are fired already), its explosions (the players in their reach pushed
	/// away, a dead one's ragdoll at once), the damage done and the destroyed objects (they leave the
	/// world), each told by its message, the local player's speed of its attributes and its abilities'
	/// states, and the players' uses of their abilities.
	/// </summary>
	public void UpdateWithSnapshot(Snapshot snapshot)
	{
		foreach (ActiveDataDecorator<GameObjectSnapshot> dynamicObject in snapshot.DynamicObjects.Where(o => o.Active))
		{
			UpdateDynamicObject(dynamicObject.Data);
		}

		foreach (ActiveDataDecorator<ShotSnapshot> shot in snapshot.Shots.Where(s => s.Active))
		{
			GameWorldObjectController shooter;
			if (MMOItemGameWorldObjects.TryGetValue(shot.Data.goid, out shooter) && shooter is HumanPlayerController && !((HumanPlayerController)shooter).isMe)
			{
				((HumanPlayerController)shooter).Shoot(shot.Data.targetV2);
			}
			MessageSystem.SendValueMessage(new OnGameObjectShootMessage { goId = shot.Data.goid, targetPosition = shot.Data.targetV2 });
		}

		foreach (ActiveDataDecorator<ExplosionSnapshot> explosion in snapshot.Explosions.Where(e => e.Active))
		{
			foreach (PlayerController player in MMOItemGameWorldObjects.Values.OfType<PlayerController>())
			{
				Vector3 away = player.CachedTransform.localPosition - explosion.Data.targetV3;
				if (away.magnitude <= EXPLOSION_RADIUS)
				{
					player.ApplyImpulseForRagdoll(away.normalized * EXPLOSION_IMPULSE);
				}
			}
		}

		for (int i = 0; i < snapshot.GODamageObjecs.Count; i++)
		{
			GODamageSnapshot damage = snapshot.GODamageObjecs[i].Data;
			if (snapshot.GODamageObjecs[i].Active)
			{
				MessageSystem.SendValueMessage(new OnGameObjectDamagedMessage { goid = damage.goId, damageValue = Mathf.RoundToInt(damage.damageValue), index = i, isArmor = damage.isArmor });
			}
		}

		foreach (ActiveDataDecorator<DestroyedObjectSnapshot> destroyedObject in snapshot.DestroyedObjecs.Where(d => d.Active))
		{
			GameWorldObjectController destroyed;
			if (MMOItemGameWorldObjects.TryGetValue(destroyedObject.Data.goid, out destroyed))
			{
				MessageSystem.SendValueMessage(new OnRemoveDynamicObjectFromGameWorldMessage { cotroller = destroyed });
				destroyed.PrepareForRemoveFromWorld(new EventDelegate(() => RemoveObject(destroyed)));
			}
		}

		if (GameLogic.Instance.LocalPlayer != null && snapshot.attributesSnapshot.speed > 0f)
		{
			GameLogic.Instance.LocalPlayer.normalSpeed = snapshot.attributesSnapshot.speed;
		}

		AbilityStatesSnapshot abilityStates = snapshot.abilitiesStateSnapshot;
		if (GameLogic.Instance.LocalPlayer != null)
		{
			GameLogic.Instance.LocalPlayer.AbilitiesController.UpdateWithStates(new OnAbilitiesControlsStatesUpdatedMessage
			{
				states = (AbilityStateSnapshot[])abilityStates.abilityStateSnapshots.Clone(),
				blockShoot = abilityStates.blockShoot,
				blockMove = abilityStates.blockMove,
				blockAbilities = abilityStates.blockAbilities,
			});
		}

		foreach (ActiveDataDecorator<AbilitySnapshot> use in snapshot.Abilities.Where(a => a.Active))
		{
			GameWorldObjectController user;
			if (MMOItemGameWorldObjects.TryGetValue(use.Data.goId, out user) && user is HumanPlayerController)
			{
				((HumanPlayerController)user).AbilitiesController.OnAbilityUsed(new OnPlayerUsedAbilityMessage { goId = use.Data.goId, abilityId = use.Data.abilityId, targetPosition = use.Data.targetPosition });
			}
		}
	}

	/// <summary>
	/// A dynamic object, made from its static data when it is new, put where the server has it.
	/// </summary>
	private void UpdateDynamicObject(GameObjectSnapshot data)
	{
		GameWorldObjectController gameWorldObject;
		if (!MMOItemGameWorldObjects.TryGetValue(data.goId, out gameWorldObject))
		{
			BaseSFSMapObjectStaticData staticData = GetSFSStaticData<BaseSFSMapObjectStaticData>(data.mapId);
			if (staticData == null)
			{
				return;
			}
			gameWorldObject = CreateGameWorldObject(staticData);
			gameWorldObject.GoId = data.goId;
			gameWorldObject.CachedTransform.localPosition = data.V3Position;
			MMOItemGameWorldObjects[data.goId] = gameWorldObject;
		}

		if (gameWorldObject is MovingObjectController)
		{
			((MovingObjectController)gameWorldObject).desiredPosition = data.V3Position;
		}
		else
		{
			gameWorldObject.CachedTransform.localPosition = data.V3Position;
			gameWorldObject.CachedTransform.localEulerAngles = new Vector3(0f, data.DegreesAngle, 0f);
		}
	}

	private static Vector3 Position(IMMOItem item)
	{
		return new Vector3(item.AOIEntryPoint.FloatX, 0f, item.AOIEntryPoint.FloatZ);
	}

	private static BaseSFSMapObjectStaticData CreateStaticData(EObjectType objectType)
	{
		switch (objectType)
		{
			case EObjectType.weapon:
				return new WeaponSFSMapObjectStaticData();
			case EObjectType.Characters:
				return new PlayerSFSMapObjectStaticData();
			default:
				return new BaseSFSMapObjectStaticData();
		}
	}
}
