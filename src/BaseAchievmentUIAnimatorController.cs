/*
 * Plays an achievement message on screen using NGUI tweens. ShowMessageAnimation runs the text
 * step, then the blood-spot step, then schedules the hide step after a delay that each subclass
 * can override. Blood spots are taken from a pool and parented under each blood group. They stay
 * listed in activeBloodSpots until AddBloodSpotsToPool pushes them back. The text and hide steps
 * are empty here and are given bodies by subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

using Extensions;
using SyvaNix.Common;

public class BaseAchievmentUIAnimatorController : UIManager
{
	#region Protected Attributes
	[SerializeField]
	protected UILabel messageUILabel;
	
	[SerializeField]
	protected List<Transform> bloodGroups = new List<Transform>();
	
	[SerializeField]
	protected GameObject bloodSpotPrefab;

	/// <summary>
	/// Start of the message timeline; BloodGroupsDefaultDelay adds the label's appearance duration
	/// to it.
	/// </summary>
	protected float messageUILabelAppearenceDelay = 0f;
	/// <summary>
	/// Spots are popped from this pool in GenerateBloodSpots and pushed back in
	/// AddBloodSpotsToPool.
	/// </summary>
	protected GameObjectsPool<Transform> bloodSpotsBool = new GameObjectsPool<Transform>();
	/// <summary>
	/// Spots handed out by the latest GenerateBloodSpots, kept so they can be returned to the pool.
	/// </summary>
	protected List<Transform> activeBloodSpots = new List<Transform>();

	protected float moveUpDelay = 0.4f;

    /// <summary>
    /// Lower bound of spots per group; the upper bound is inclusive (see GenerateBloodSpots).
    /// </summary>
    [SerializeField]
    protected int minGroupBloodSpotsCount = 3;

    [SerializeField]
    protected int maxGroupBloodSpotsCount = 6;

    [SerializeField]
    protected float minBloodSpotScale = 1.0f;
    [SerializeField]
    protected float maxBloodSpotScale = 10.0f;

    /// <summary>
    /// Spawn rectangle in each group's local space; only its x and y are used, and each spot keeps
    /// its own z.
    /// </summary>
    [SerializeField]
    protected Bounds bloodSpotsSpawnArea = new Bounds();


    /// <summary>
    /// Extra start delay per group index, so the groups appear one after another.
    /// </summary>
    protected float bloodGroupsStepDelay = 0.03f;
    protected float showBloodGroupsDuration = 0.08f;

    protected float showingDuration = 2.0f;
	protected float messageUILabelAppearenceDuration = 0.3f;
	#endregion

	#region Properties
	/// <summary>
	/// Length of the move-up and fade tweens; subclasses that don't override it get 3 seconds.
	/// </summary>
	protected virtual float MoveUpDuration
	{
		get
		{
			return 3f;
		}
	}

	/// <summary>
	/// With the defaults, 0 + 0.3 = 0.3s, so the groups start once the label has finished
	/// appearing.
	/// </summary>
	protected float BloodGroupsDefaultDelay
	{
		get
		{
			return messageUILabelAppearenceDelay + messageUILabelAppearenceDuration;
		}
	}
	
	/// <summary>
	/// Zero by default, so the hide step starts at once unless a subclass supplies its own
	/// timeline.
	/// </summary>
	protected virtual float HideMessageAnimationDelay
	{
		get
		{
			return 0.0f;
		}
	}
	#endregion

    #region Public Methods
    /// <summary>
    /// The hide tweens are scheduled here with a delay, not run later, so the caller's onFinished
    /// is wired up before the show finishes.
    /// </summary>
    public virtual void ShowMessageAnimation(EventDelegate onFinished, params string[] messages)
    {
        ShowTextMessageAnimation(messages);
        ShowBloodSpotsAnimation();
        HideMessageAnimation(onFinished, HideMessageAnimationDelay);
    }
	#endregion

	#region Protected Methods
	protected virtual void ShowTextMessageAnimation(params string[] messages)
	{}

    protected virtual void ShowBloodSpotsAnimation()
    {
		// Spots must exist under their groups before the groups are scaled and faded, so they
		// appear together with them.
		GenerateBloodSpots();

        for (int i = 0; i < bloodGroups.Count; i++)
        {
            if (bloodGroups[i])
            {
                TweenScale groupTweenScale = UITweener.Begin<TweenScale>(bloodGroups[i].gameObject, showBloodGroupsDuration);
                // Example with the defaults: group 2 starts at 0.3 + 0.03 * 2 = 0.36s.
                groupTweenScale.delay = BloodGroupsDefaultDelay + bloodGroupsStepDelay * i;
                groupTweenScale.from = Vector3.one * 0.5f;
                groupTweenScale.to = Vector3.one * 1.0f;
                groupTweenScale.style = UITweener.Style.Once;
                groupTweenScale.method = UITweener.Method.Linear;
                // Applying the start values now keeps the group at half scale during the delay,
                // not at full size.
                groupTweenScale.Sample(0.0f, false);

                // The fade lasts 1.5 times the scale tween (0.12s against 0.08s), so the group
                // finishes scaling before it is fully opaque.
                UIMultiAlphaTween groupMultiAlphaTween = UITweener.Begin<UIMultiAlphaTween>(bloodGroups[i].gameObject, showBloodGroupsDuration * 1.5f);
                groupMultiAlphaTween.delay = groupTweenScale.delay;
                groupMultiAlphaTween.from = 0.0f;
                groupMultiAlphaTween.to = 1.0f;
                groupMultiAlphaTween.style = UITweener.Style.Once;
                groupMultiAlphaTween.method = UITweener.Method.Linear;
                groupMultiAlphaTween.Sample(0.0f, false);
            }
            else
            {
                // Null groups are logged and skipped; the log text names the combo class whatever
                // the subclass is.
                LogWraper.LogError("ERROR: ComboMessageUIAnimatorController: bloodGroups[" + i + "] is NULL!");
            }
        }
    }

    public virtual void HideMessageAnimation(EventDelegate onFinished, float delay)
    {}

	public virtual void HideMessage()
	{}

	protected virtual void GenerateBloodSpots()
	{
        // Clear only forgets the previous entries; it does not push them back into the pool, which
        // AddBloodSpotsToPool does.
        activeBloodSpots.Clear();

        for (int i = 0; i < bloodGroups.Count; i++)
        {
            if (bloodGroups[i])
            {
                // Random.Range with ints excludes its upper bound, hence the + 1: with 3 and 6
                // this is 3 + Range(0, 4), giving 3 to 6 spots.
                int bloodSpotsCount = minGroupBloodSpotsCount + Random.Range(0, maxGroupBloodSpotsCount - minGroupBloodSpotsCount + 1);
                for (int j = 0; j < bloodSpotsCount; j++)
                {
                    Transform bloodSpotTransform = bloodSpotsBool.Pop(bloodSpotPrefab);
                    if (bloodSpotTransform)
                    {
                        bloodSpotTransform.parent = bloodGroups[i];
                        // Uniform scale drawn from the float range, 1 to 10 with the defaults.
                        bloodSpotTransform.localScale = Vector3.one * Random.Range(minBloodSpotScale, maxBloodSpotScale);
                        // Center plus or minus extents: a center of (0,0) and a size of (200,100)
                        // give x in [-100,100] and y in [-50,50].
                        bloodSpotTransform.localPosition = new Vector3(bloodSpotsSpawnArea.center.x + Random.Range(-bloodSpotsSpawnArea.extents.x, bloodSpotsSpawnArea.extents.x),
                                                                    bloodSpotsSpawnArea.center.y + Random.Range(-bloodSpotsSpawnArea.extents.y, bloodSpotsSpawnArea.extents.y),
                                                                    bloodSpotTransform.localPosition.z);
                        activeBloodSpots.Add(bloodSpotTransform);                        
                    }
                    else
                    {
                        LogWraper.LogError("ERROR: ComboMessageUIAnimatorController: bloodSpotTransform is NULL!");
                    }
                }
            }
            else
            {
                LogWraper.LogError("ERROR: ComboMessageUIAnimatorController: bloodGroups[" + i + "] is NULL!");
            }
        }
	}

	/// <summary>
	/// Pushes each non-null spot back into the pool and clears the list, so repeated calls do
	/// nothing.
	/// </summary>
	protected void AddBloodSpotsToPool()
	{
		if (activeBloodSpots != null && activeBloodSpots.Count > 0)
		{
			for (int i = 0; i < activeBloodSpots.Count; i++)
			{
				if (activeBloodSpots[i])
				{
					bloodSpotsBool.Push(activeBloodSpots[i], true);
				}
			}
			activeBloodSpots.Clear();
		}
	}

	protected virtual void OnDrawGizmos()
    {
        // Draws the spawn area in this object's local space, in red, so the editor view lines up
        // with where the spots land.
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(bloodSpotsSpawnArea.center, bloodSpotsSpawnArea.size);
    }
	#endregion
}
