/*
 * Draws a minimap of the current match in the UI, with pooled markers for players, control points
 * and medkit spawners placed at positions scaled down from world coordinates. Show clears old
 * markers, fits the map sprites inside the mask, and lays out players and control points from the
 * manager data. After that, messages attached in Awake refresh control points and players. The
 * first minimap update that finds a usable scale also places the medkit spawners, and it does this
 * only once. Every placement shares the lazily cached CoordCoeff, which maps half the world map
 * size onto half the border image's extents.
 */
using System.Collections.Generic;
using System.Linq;
using SyvaNix.Common;
using UnityEngine;
using UnityEngine.UI;

public class MinimapUIWidget : CachedMonoBehaviour
{
	#region Instance
	
	/// <summary>
	/// Filled by the Instance getter on demand rather than assigned in Awake.
	/// </summary>
	private static MinimapUIWidget instance;
	
	#endregion //Instance
	
	#region Inspector variables

	[SerializeField]
	protected Transform widgetContentTransform;

	[SerializeField]
	protected RectTransform minimapContentTransform;

	[SerializeField]
	protected Mask minimapMask;

	[SerializeField]
	protected Image minimapImage;

	[SerializeField]
	protected Image mapBordersImage;

	[SerializeField]
	protected Transform controlPointsContentTransform;

	[SerializeField]
	protected GameObject controlPointsCellPrefab;

	[SerializeField]
	protected Transform playerContentTransform;

	[SerializeField]
	protected GameObject playerMinimapPrefab;

	[SerializeField]
	protected Transform spawnerMedkitContentTransform;

	[SerializeField]
	protected GameObject spawnerMedkitMinimapPrefab;
	
	#endregion //Inspector variables

	#region Members
	
	/// <summary>
	/// Pools that hand out marker cells cloned from the matching prefab and take them back for
	/// reuse.
	/// </summary>
	private GameObjectsPool<ControlPointUIController> controlPointsCellsPool = new GameObjectsPool<ControlPointUIController>();
	private GameObjectsPool<MinimapPlayerUIController> playersMinimapPool = new GameObjectsPool<MinimapPlayerUIController>();
	private GameObjectsPool<Transform> spawnerMedkitsMinimapPool = new GameObjectsPool<Transform>();
	/// <summary>
	/// Keyed by mmoId. It tracks the live player markers, so any id missing from a later update can
	/// be pooled again.
	/// </summary>
	private Dictionary<int, MinimapPlayerUIController> playersMinimapControllers = new Dictionary<int, MinimapPlayerUIController>();
	/// <summary>
	/// Keyed by control point index, so each point keeps the same cell across updates.
	/// </summary>
	private Dictionary<int, ControlPointUIController> controlPointsCellsController = new Dictionary<int, ControlPointUIController>();

	/// <summary>
	/// Set once the medkit spawners have been laid out. Nothing resets it, so the spawner layout
	/// runs at most once per component lifetime.
	/// </summary>
	private bool isMedkitSpawned;

	/// <summary>
	/// Cached world-to-minimap scale. It stays zero until both the map size and the border bounds
	/// are nonzero, and the first nonzero value is kept from then on.
	/// </summary>
	private Vector2 coordCoeff;
	
	#endregion // Members

	#region Properties

	/// <summary>
	/// Unity's overloaded bool test also treats a destroyed instance as missing, which triggers a
	/// new scene search.
	/// </summary>
	public static MinimapUIWidget Instance
	{
		get
		{
			if (!instance)
			{
				instance = GameObject.FindObjectOfType<MinimapUIWidget>();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// The box of the map border image measured against the mask's rect transform, used as the
	/// drawable area of the map.
	/// </summary>
	private Bounds RelativeMapBounds
	{
		get
		{
			return mapBordersImage.rectTransform.GetBounds(minimapMask.rectTransform);
		}
	}
	
	/// <summary>
	/// Rounded up, so a fractional world width still counts as a whole unit.
	/// </summary>
	private int MapWidth
	{
		get
		{
			return Mathf.CeilToInt(GameLogic.Instance.MapWidth);
		}
	}
	
	private int MapHeight
	{
		get
		{
			return Mathf.CeilToInt(GameLogic.Instance.MapHeight);
		}
	}
	
	/// <summary>
	/// Recomputed on each read while it is still zero. Example: a 200 by 100 map gives half sizes
	/// 100 and 50; with border extents of (150, 75) the result is (1.5, 1.5), so a point 100 world
	/// units right of centre lands 150 UI units right. A zero height falls back to 1 so the
	/// division stays finite.
	/// </summary>
	private Vector2 CoordCoeff
	{
		get
		{
			if (coordCoeff.sqrMagnitude <= 0.000000001f
				&& MapWidth > 0)
			{
				if (RelativeMapBounds.size.sqrMagnitude > 0.000000001f)
				{
					float halfWidth = (MapWidth != 0 ? MapWidth : 1f) * 0.5f;
					float halfHeight = (MapHeight != 0 ? MapHeight : 1f) * 0.5f;
					
					coordCoeff = new Vector2(
						halfWidth < 0.000000001f || RelativeMapBounds.extents.sqrMagnitude <= 0f ? 0f : 1f / halfWidth * RelativeMapBounds.extents.x,
						halfHeight < 0.000000001f || RelativeMapBounds.extents.sqrMagnitude <= 0f ? 0f : 1f / halfHeight * RelativeMapBounds.extents.y);
				}
			}
			return coordCoeff;
		}
	}
	
	/// <summary>
	/// A Z rotation equal to the world angle plus the camera's yaw, so the map content turns with
	/// the camera. It is zero whenever any of the game objects is missing.
	/// </summary>
	private Vector3 EulerAnglesMap
	{
		get
		{
			return GameLogic.Instance && GameLogic.Instance.worldController && GameLogic.Instance.cameraController
				? Vector3.forward * (GameLogic.Instance.worldController.WorldAngle + GameLogic.Instance.cameraController.eulerAngles.y)
				: Vector3.zero;
		}
	}

	#endregion // Properties

	#region Methods

	/// <summary>
	/// Listeners are attached here and detached in OnDestroy, so they span the component's whole
	/// life, not just the time it is enabled.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		SetupEventListeners();
	}
	
	private void OnDestroy()
	{
		RemoveEventListeners();
	}

	/// <summary>
	/// Clears the tracking dictionaries before destroying the old cells, so the Setup calls below
	/// create fresh cells instead of reusing destroyed ones.
	/// </summary>
	public void Show()
	{
		widgetContentTransform.gameObject.SetActive(true);
		
		playersMinimapControllers.Clear();
		
		// Entered only when there are at least two children. The template prefab is skipped if it
		// sits among them.
		if (playerContentTransform.transform.childCount > 1)
		{
			// Iterates backwards because detaching a child shifts the indices of the children
			// after it.
			for (int i = playerContentTransform.transform.childCount - 1; i >= 0; i--)
			{
				Transform playerMinimapCell = playerContentTransform.transform.GetChild(i);
				if (playerMinimapCell.gameObject != playerMinimapPrefab)
				{
					// Detaching first takes the cell out of the hierarchy at once, because Destroy
					// only takes effect at the end of the frame.
					playerMinimapCell.SetParent(null);
					Destroy(playerMinimapCell.gameObject);
				}
			}
		}
		
		controlPointsCellsController.Clear();
		
		if (controlPointsContentTransform.transform.childCount > 1)
		{
			for (int i = controlPointsContentTransform.transform.childCount - 1; i >= 0; i--)
			{
				Transform controlPointCell = controlPointsContentTransform.transform.GetChild(i);
				if (controlPointCell.gameObject != controlPointsCellPrefab)
				{
					controlPointCell.SetParent(null);
					Destroy(controlPointCell.gameObject);
				}
			}
		}
        
		// The frame is set up first, so the sprites and bounds that CoordCoeff reads exist before
		// any marker is positioned.
		SetupMinimapFrame();
		SetupPlayersPoints(MinimapManager.PlayersMinimapData.Values.ToArray());
		SetupControlPoints(ControlPointsManager.Points, ControlPointsManager.Targets);
	}
	
    /// <summary>
    /// Rotates the map content, loads the minimap and border sprites for the last played map, and
    /// then scales both images by one uniform factor so the border fits inside the mask.
    /// </summary>
    private void SetupMinimapFrame()
    {
		if (GameLogic.Instance && GameLogic.Instance.worldController)
	    {
		    minimapContentTransform.localEulerAngles = EulerAnglesMap;
			
		    minimapImage.sprite = SpritesData.Instance.GetMinimapSprite(GameStatisticsData.Instance.LastGameMapId);
		    if (minimapImage.sprite != null)
		    {
			    minimapImage.SetNativeSize();
		    }
		    else
		    {
			    // With no minimap sprite, the image is made transparent instead of being sized to
			    // a missing texture.
			    minimapImage.color = Color.clear;
		    }
		    
		    mapBordersImage.sprite = SpritesData.Instance.GetMinimapContentSprite(GameStatisticsData.Instance.LastGameMapId);
		    mapBordersImage.SetNativeSize();
			
		    var contentBounds = minimapMask.rectTransform.GetBounds(minimapMask.rectTransform);
		    var bordersBounds = mapBordersImage.rectTransform.GetBounds(minimapMask.rectTransform);
		    
		    // Takes the smaller ratio so the border fits on both axes while keeping its aspect.
		    // Example: mask extents (100, 100) and border extents (200, 150) give min(0.5, 0.667)
		    // = 0.5, so both images are halved.
		    var scaleCoeff = Mathf.Min(contentBounds.extents.x / bordersBounds.extents.x
		                               , contentBounds.extents.y / bordersBounds.extents.y);
		    minimapImage.rectTransform.localScale = scaleCoeff * minimapImage.rectTransform.localScale;
		    mapBordersImage.rectTransform.localScale = scaleCoeff * mapBordersImage.rectTransform.localScale;
	    }
    }
    
    /// <summary>
    /// Reads points and targets as parallel arrays indexed together, so targets must be at least as
    /// long as points. Without points, targets or the local player, the whole control point layer
    /// is hidden.
    /// </summary>
    private void SetupControlPoints(ControlPointData[] points, Transform[] targets)
    {
	    if (controlPointsContentTransform)
	    {
		    if (points != null
		        && points.Length > 0
			    && GameLogic.Instance && targets != null
			    && targets.Length > 0
		        && GameLogic.Instance.UsersManager != null
			    && GameLogic.Instance.LocalPlayer)
		    {
			    controlPointsContentTransform.gameObject.SetActive(true);
			    
			    var userTeamId = GameLogic.Instance.UsersManager.GetUserTeamId(GameLogic.Instance.LocalPlayer.UserId);
			    for (int i = 0, imax = points.Length; i < imax; i++)
			    {
				    var pointData = points[i];
				    var targetData = targets[i];
				    
				    ControlPointUIController minimapPointController = null;
				    if (controlPointsCellsController.ContainsKey(pointData.index))
				    {
					    minimapPointController = controlPointsCellsController[pointData.index];
				    }
				    else
				    {
					    // The template is kept inactive, and each popped cell is activated only
					    // after it has been parented and reset.
					    controlPointsCellPrefab.SetActive(false);
					    minimapPointController = controlPointsCellsPool.Pop(controlPointsCellPrefab);
					    minimapPointController.CachedTransform.SetParent(controlPointsContentTransform.transform, false);
					    minimapPointController.CachedTransform.localScale = Vector3.one;
					    minimapPointController.CachedTransform.localPosition = Vector3.zero;
					    minimapPointController.CachedGameObject.SetActive(true);
					    controlPointsCellsController[pointData.index] = minimapPointController;
				    }
				    
				    if (minimapPointController)
				    {
					    // The scoring colour is the user's colour when the user's team scores,
					    // neutral when no team scores (id 0 or below), and the opponent colour
					    // otherwise. The capturing colour is never neutral.
					    var scoringColor = userTeamId == pointData.scoringTeamId
						    ? ControlPointsUIWidget.Instance.UserTeamColor
						    : pointData.scoringTeamId <= 0
							    ? ControlPointsUIWidget.Instance.NeutralColor
							    : ControlPointsUIWidget.Instance.OpponentTeamColor; 
					    var capturingColor = userTeamId == pointData.capturingTeamId
						    ? ControlPointsUIWidget.Instance.UserTeamColor
						    : ControlPointsUIWidget.Instance.OpponentTeamColor; 
					    // Capture is in progress. When another team is taking the point, the fill
					    // follows the progress, and the last value is the time left. Example:
					    // progress 40 at speed 20 gives a fill of 0.4 and (100 − 40) / 20 = 3.
					    if (pointData.capturingSpeed > 0f)
					    {
						    if (pointData.scoringTeamId != pointData.capturingTeamId)
						    {
							    minimapPointController.UpdateFilling(pointData.CapturingProgress * 0.01f, 1f, scoringColor, capturingColor, true
								    , pointData.capturingSpeed != 0f ? (100f - pointData.CapturingProgress) / (pointData.capturingSpeed)  : 0f);
						    }
						    else
						    {
							    minimapPointController.UpdateFilling(1f, 1f, scoringColor, capturingColor, false, 0.5f);
						    }
					    }
					    else
					    {
						    // No capture is moving. A contested point shows its progress in the
						    // second fill value, and an uncontested point is empty when the
						    // scoring id is −1 and full otherwise.
						    if (pointData.scoringTeamId != pointData.capturingTeamId)
						    {
							    minimapPointController.UpdateFilling(0f,pointData.CapturingProgress * 0.01f, scoringColor, capturingColor, false, 0.5f);
						    }
						    else
						    {
							    if (pointData.scoringTeamId == -1)
							    {
								    minimapPointController.UpdateFilling(0f, 0f, scoringColor, capturingColor, false, 0.5f);
							    }
							    else
							    {
								    minimapPointController.UpdateFilling(1f, 1f, scoringColor, capturingColor, false, 0.5f);
							    }
						    }
					    }
					    
					    minimapPointController.SetupMark(pointData.index);
					    
					    if (targetData)
					    {
						    // Converts the target into the map objects group's local space. World
						    // x and z become minimap x and y, scaled by CoordCoeff.
						    var newLocalPosition = GameLogic.Instance.worldController.mapObjectsGroupTransform.InverseTransformPoint(targets[i].position);
						    minimapPointController.CachedTransform.localPosition = new Vector3(newLocalPosition.x * CoordCoeff.x
							    , newLocalPosition.z * CoordCoeff.y, 0);
					    }
					    
					    // Counter-rotates the marker against the map rotation so the icon stays
					    // upright on screen.
					    minimapPointController.CachedTransform.localEulerAngles = -EulerAnglesMap;
				    }
			    }
		    }
		    else
		    {
			    controlPointsContentTransform.gameObject.SetActive(false);
		    }
	    }
    }

    /// <summary>
    /// Runs only while this widget's own GameObject is active. Null or empty data, or missing game
    /// state, takes the else branch, which pools every player marker and hides the players
    /// container.
    /// </summary>
    private void SetupPlayersPoints(PlayerMinimapData[] playerMinimapDatas)
    {
	    if (playerContentTransform && CachedGameObject.activeSelf)
	    {
		    if (playerMinimapDatas != null && playerMinimapDatas.Length > 0
		        && GameLogic.Instance && GameLogic.Instance.UsersManager != null && GameLogic.Instance.LocalPlayer)
		    {
			    if (!playerContentTransform.gameObject.activeSelf)
			    {
				    playerContentTransform.gameObject.SetActive(true);
			    }
			    
			    for (int i = 0, imax = playerMinimapDatas.Length; i < imax; i++)
			    {
				    var minimapData = playerMinimapDatas[i];

				    // Entries at exactly the origin are neither created nor moved. Their ids still
				    // count as present in the removal pass below, so an existing marker stays
				    // where it was last placed.
				    if (minimapData.position.sqrMagnitude > 0f)
				    {
					    MinimapPlayerUIController minimapPlayerController = null;
					    if (playersMinimapControllers.ContainsKey(minimapData.mmoId))
					    {
						    minimapPlayerController = playersMinimapControllers[minimapData.mmoId];
					    }
					    else
					    {
						    if (playerMinimapPrefab.activeSelf)
						    {
							    playerMinimapPrefab.SetActive(false);
						    }
						    minimapPlayerController = playersMinimapPool.Pop(playerMinimapPrefab);
						    minimapPlayerController.CachedTransform.SetParent(playerContentTransform, false);
						    minimapPlayerController.CachedTransform.localScale = Vector3.one;
						    minimapPlayerController.CachedTransform.localPosition = Vector3.zero;
						    minimapPlayerController.CachedGameObject.SetActive(true);
						    playersMinimapControllers[minimapData.mmoId] = minimapPlayerController;
					    }
					    
					    if (minimapPlayerController)
					    {
						    // The velocity is scaled by the same factors as the position, so the
						    // controller receives it in minimap units.
						    var relativeVelocity = new Vector2(minimapData.velocity.x * CoordCoeff.x, minimapData.velocity.y * CoordCoeff.y);
						    minimapPlayerController.Setup(minimapData, relativeVelocity);
						    
						    // The data position is two-dimensional. Its y is treated as world z,
						    // matching how control points and spawners are mapped.
						    var newLocalPosition = new Vector3(minimapData.position.x, 0f, minimapData.position.y);
						    minimapPlayerController.CachedTransform.localPosition = new Vector3(Mathf.Clamp(newLocalPosition.x * CoordCoeff.x, float.MinValue, float.MaxValue)
						                                                                        , Mathf.Clamp(newLocalPosition.z * CoordCoeff.y, float.MinValue, float.MaxValue), 0f);
						    // Player markers take their own heading and are not counter-rotated
						    // against the map.
						    minimapPlayerController.CachedTransform.localEulerAngles = Vector3.back * minimapData.angle;
					    }
				    }
			    }
			    
			    // The keys are copied first because entries are removed from the dictionary inside
			    // the loop.
			    var minimapIds = playersMinimapControllers.Keys.ToArray();
			    for (int i = 0, imax = minimapIds.Length; i < imax; i++)
			    {
				    var anyData = playerMinimapDatas.Any((pmd) => pmd.mmoId == minimapIds[i]);
				    if (!anyData)
				    {
					    if (CachedGameObject.activeSelf)
					    {
							playersMinimapControllers[minimapIds[i]].CachedGameObject.SetActive(false);
						    playersMinimapPool.Push(playersMinimapControllers[minimapIds[i]], true);
						    playersMinimapControllers.Remove(minimapIds[i]);
					    }
				    }
			    }
		    }
		    else if (playerContentTransform.gameObject.activeSelf)
		    {
			    var minimapIds = playersMinimapControllers.Keys.ToArray();
			    for (int i = 0, imax = minimapIds.Length; i < imax; i++)
			    {
					if (CachedGameObject.activeSelf)
				    {
						playersMinimapControllers[minimapIds[i]].CachedGameObject.SetActive(false);
					    playersMinimapPool.Push(playersMinimapControllers[minimapIds[i]], true);
					    playersMinimapControllers.Remove(minimapIds[i]);
				    }
			    }
				    
			    playerContentTransform.gameObject.SetActive(false);
		    }
	    }
    }
    
    /// <summary>
    /// Returns every current spawner cell to the pool. It then scans the static world objects for
    /// pickup spawners that list a heal aid kit pickup in any probability group, and places one
    /// marker for each such spawner.
    /// </summary>
    private void SetupSpawnersMedkit()
    {
	    if (spawnerMedkitContentTransform)
	    {
		    var count = spawnerMedkitContentTransform.childCount;
		    for (int i = count - 1; i >= 0; i--)
		    {
			    spawnerMedkitsMinimapPool.Push(spawnerMedkitContentTransform.GetChild(i), stackingInstance:false);
		    }
		    
		    var staticGameWorldObjects = GameLogic.Instance.worldController.StaticGameWorldObjects.ToArray();
		    var spawnerMedkitControllers = new List<GameWorldObjectController>();
		    for (int i = 0, imax = staticGameWorldObjects.Length; i < imax; i++)
		    {
			    if (staticGameWorldObjects[i].ExportData.objectType == EObjectType.eOTPickupSpawner
			        && staticGameWorldObjects[i].ExportData is PickupSpawnerExportData)
			    {
				    bool isMedkitSpawner = false;
				    var pickupSpawner = (PickupSpawnerExportData)(staticGameWorldObjects[i].ExportData);
				    for (int j = 0, jmax = pickupSpawner.spawnProbabilityGroups.Count; j < jmax; j++)
				    {
					    for (int k = 0, kmax = pickupSpawner.spawnProbabilityGroups[j].items.Count; k < kmax; k++)
					    {
						    // The inner break ends the item loop at the first medkit found, and
						    // the flag check below then ends the group loop.
						    if (pickupSpawner.spawnProbabilityGroups[j].items[k].item is PickupExportData)
						    {
							    PickupExportData pickupData = (PickupExportData)(pickupSpawner.spawnProbabilityGroups[j].items[k].item);
							    if (pickupData.pickupItem.pickupType == EPickupType.eHealAidKit)
							    {
								    isMedkitSpawner = true;
								    break;
							    }
						    }
					    }
					    
					    if (isMedkitSpawner)
					    {
						    break;
					    }
				    }
				    
				    if (isMedkitSpawner)
				    {
					    spawnerMedkitControllers.Add(staticGameWorldObjects[i]);
				    }
			    }
		    }

		    if (spawnerMedkitControllers != null && spawnerMedkitControllers.Count > 0)
		    {
			    spawnerMedkitContentTransform.gameObject.SetActive(true);
			    
			    for (int i = 0, imax = spawnerMedkitControllers.Count; i < imax; i++)
			    {
				    var spawnerController = spawnerMedkitControllers[i];
				    
				    spawnerMedkitMinimapPrefab.SetActive(false);
				    var spawnerMinimapCell = spawnerMedkitsMinimapPool.Pop(spawnerMedkitMinimapPrefab);
				    spawnerMinimapCell.SetParent(spawnerMedkitContentTransform, false);
				    spawnerMinimapCell.localScale = Vector3.one;
				    spawnerMinimapCell.localPosition = Vector3.zero;
				    spawnerMinimapCell.gameObject.SetActive(true);
				    
				    if (spawnerController)
				    {
					    var newLocalPosition = GameLogic.Instance.worldController.mapObjectsGroupTransform.InverseTransformPoint(spawnerController.CachedTransform.position);
					    spawnerMinimapCell.localPosition = new Vector3(newLocalPosition.x * CoordCoeff.x
						    , newLocalPosition.z * CoordCoeff.y, 0);
				    }
				    
				    spawnerMinimapCell.localEulerAngles = -EulerAnglesMap;
			    }
		    }
		    else
		    {
			    // With no medkit spawner on the map, the container is hidden.
			    spawnerMedkitContentTransform.gameObject.SetActive(false);
		    }
	    }
    }

    #region Events Listeners
    
    private void SetupEventListeners()
    {
	    MessageSystem.AttachListener<OnControlPointsListUpdatedMessage>(OnControlPointsListUpdated);
	    MessageSystem.AttachListener<OnMinimapUpdatedMessage>(OnMinimapUpdated);
    }
    
    private void RemoveEventListeners()
    {
	    MessageSystem.DetachListener<OnControlPointsListUpdatedMessage>(OnControlPointsListUpdated);
	    MessageSystem.DetachListener<OnMinimapUpdatedMessage>(OnMinimapUpdated);
    }
    
    private void OnControlPointsListUpdated(OnControlPointsListUpdatedMessage message)
    {
	    SetupControlPoints(message.controlPointsData, message.controlPointsTransforms);
    }
    
    /// <summary>
    /// Player markers refresh on every message. Medkit spawners are laid out on the first message
    /// where CoordCoeff exceeds the threshold. For example, (0.005, 0.005) has a squared magnitude
    /// of 0.00005, which is too small, while (0.02, 0) gives 0.0004, which passes.
    /// </summary>
    private void OnMinimapUpdated(OnMinimapUpdatedMessage message)
    {
	    SetupPlayersPoints(message.playersMinimapData);
		
		if (!isMedkitSpawned)
		{
			if (CoordCoeff.sqrMagnitude > 0.0001f)
			{
				isMedkitSpawned = true;
				SetupSpawnersMedkit();
			}
		}
    }
    
    #endregion //Events Listeners

    /// <summary>
    /// Only hides the content. Markers, pools and listeners stay as they are.
    /// </summary>
    public void Hide()
    {
	    widgetContentTransform.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Passing null selects the branch of SetupPlayersPoints that pools every player marker,
    /// provided its activity checks pass.
    /// </summary>
    private void OnDisable()
    {
	    SetupPlayersPoints(null);
    }

    #endregion //Methods
}
