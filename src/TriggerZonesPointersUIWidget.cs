/*
 * Builds and refreshes screen pointers for trigger zones each time an OnTriggerZonesUpdatedMessage
 * arrives. The listener is attached in Awake and detached in OnDestroy. Each update pairs zone i
 * with targets[i] and caches the target's TriggerZoneController and the created pointer under the
 * zone's index, so later updates reuse them. A pointer is instantiated only when none is cached
 * for that index or the cached one was destroyed, and the prefab is chosen by the controller's
 * zone type. UpdatePointers then advances every live, enabled pointer collected so far.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SyvaNix.Common;

public class TriggerZonesPointersUIWidget : CachedMonoBehaviour
{
	/// <summary>
	/// Lookup table from zone type to pointer prefab. The first entry with a prefab and a matching
	/// type wins.
	/// </summary>
	[SerializeField] protected TriggerZonePointerData[] triggerZonePointerDatas;
	private List<UIPointer> pointers = null;

	/// <summary>
	/// Becomes true after the first SetupTriggerZonesPointers call, even a call that built nothing.
	/// </summary>
	private bool pointersInited = false;

	/// <summary>
	/// Keyed by data.index rather than array position, so a zone keeps its pointer across updates
	/// even if its place in the message changes.
	/// </summary>
	private Dictionary<int, UIPointer> triggerZonesPoints = new Dictionary<int, UIPointer>();
	/// <summary>
	/// Stores the GetComponent result per zone index, including null, and a zone whose cached
	/// controller is null gets no pointer.
	/// </summary>
	private Dictionary<int, TriggerZoneController> triggerZonesControllers = new Dictionary<int, TriggerZoneController>();

	public void Show()
	{
		CachedGameObject.SetActive(true);
	}

	public void Hide()
	{
		CachedGameObject.SetActive(false);
	}

	protected override void Awake()
	{
		base.Awake();
		SetupEventListeners();
	}

	private void OnDestroy()
	{
		RemoveEventListeners();
	}

	private void SetupEventListeners()
	{
		MessageSystem.AttachListener<OnTriggerZonesUpdatedMessage>(OnTriggerZonesUpdated);
	}

	private void RemoveEventListeners()
	{
		MessageSystem.DetachListener<OnTriggerZonesUpdatedMessage>(OnTriggerZonesUpdated);
	}

	private void OnTriggerZonesUpdated(OnTriggerZonesUpdatedMessage message)
	{
		SetupTriggerZonesPointers(message.triggerZoneDatas, message.targets);
	}

	private void SetupTriggerZonesPointers(TriggerZoneData[] triggerZones, Transform[] targets)
	{
		for (int i = 0, count = triggerZonePointerDatas.Length; i < count; i++)
		{
			// The templates are hidden and disabled so they never show as pointers themselves.
			// Clones copy this inactive state and are switched on per zone further down.
			if (triggerZonePointerDatas[i].triggerZonesPointerPrefab)
			{
				triggerZonePointerDatas[i].triggerZonesPointerPrefab.enabled = false;
				triggerZonePointerDatas[i].triggerZonesPointerPrefab.gameObject.SetActive(false);
			}
		}

		// With no zones or no GameLogic instance nothing is built, though pointersInited still
		// turns true.
		if (triggerZones.Length > 0 && GameLogic.Instance)
		{
			// The list is created on the first setup that builds pointers, so later updates keep the
			// pointers already collected.
			if (!pointersInited || pointers == null)
			{
				pointers = new List<UIPointer>();
			}

			int max = Mathf.Max(triggerZones.Length, targets.Length);
			// The loop bound works out to targets.Length: with 3 zones and 2 targets, i runs 0 and
			// 1.
			for (int i = 0; i < max && i < targets.Length; i++)
			{
				TriggerZoneData data = triggerZones[i];
				TriggerZoneController triggerZoneController = null;
				if (triggerZonesControllers == null || !triggerZonesControllers.ContainsKey(data.index))
				{
					triggerZoneController = targets[i].GetComponent<TriggerZoneController>();
					if (triggerZonesControllers == null)
					{
						triggerZonesControllers = new Dictionary<int, TriggerZoneController>();
					}
					triggerZonesControllers[data.index] = triggerZoneController;
				}
				else
				{
					triggerZoneController = triggerZonesControllers[data.index];
				}

				if (triggerZoneController)
				{
					// The controller receives fresh zone data on every update, whether its pointer
					// is new or reused.
					triggerZoneController.UpdateTriggerZone(data);

					UIPointer uiPointer = null;

					// Unity's bool test treats a destroyed pointer as missing, so such an entry is
					// replaced by a new clone.
					if (triggerZonesPoints == null || !triggerZonesPoints.ContainsKey(data.index) || !triggerZonesPoints[data.index])
					{
						UIPointer pointerPrefab = GetPointerPrefabByTriggerZoneType(triggerZoneController.TriggerZoneType);
						GameObject pointerGameObject = Instantiate(pointerPrefab.gameObject);
						Transform pointerTransform = pointerGameObject.transform;

						// Parenting and resetting the local transform starts every clone at the
						// widget's origin with unit scale, whatever the prefab stored.
						pointerTransform.SetParent(CachedTransform);
						pointerTransform.localScale = Vector3.one;
						pointerTransform.localPosition = Vector3.zero;
						pointerTransform.localEulerAngles = Vector3.zero;

						uiPointer = pointerGameObject.GetComponent<UIPointer>();

						if (uiPointer)
						{
							uiPointer.Target = targets[i];
							if (!pointers.Contains(uiPointer))
							{
								pointers.Add(uiPointer);
							}
						}

						if (triggerZonesPoints == null)
						{
							triggerZonesPoints = new Dictionary<int, UIPointer>();
						}
						triggerZonesPoints[data.index] = uiPointer;
					}
					else
					{
						uiPointer = triggerZonesPoints[data.index];
					}

					if (uiPointer)
					{
						// Applies to both new and reused pointers. A disabled pointer is also
						// skipped by UpdatePointers.
						uiPointer.enabled = data.enabled;
						uiPointer.CachedGameObject.SetActive(data.enabled);
					}
				}
			}
		}

		pointersInited = true;
	}

	private UIPointer GetPointerPrefabByTriggerZoneType(ETriggerZoneType triggerZoneType)
	{
		// Returns the prefab of the first entry that has one and matches the type, or null when no
		// entry matches.
		for (int i = 0, count = triggerZonePointerDatas.Length; i < count; i++)
		{
			if (triggerZonePointerDatas[i].triggerZonesPointerPrefab && triggerZonePointerDatas[i].triggerZoneType == triggerZoneType)
			{
				return triggerZonePointerDatas[i].triggerZonesPointerPrefab;
			}
		}
		return null;
	}

	public void UpdatePointers()
	{
		// The list stays null until a setup with zones has run, and destroyed entries fail the
		// bool test and are skipped.
		if (pointers != null)
		{
			for (int i = 0, count = pointers.Count; i < count; i++)
			{
				if (pointers[i] && pointers[i].enabled)
				{
					pointers[i].UpdatePointer();
				}
			}
		}
	}
}
