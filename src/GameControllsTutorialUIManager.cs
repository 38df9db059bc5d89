using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// Base of the control schemes' tutorials: one for each scheme (GameControlls), which the game
/// screen shows once the local player is in the world. Shown, it sets up its listeners and its
/// tutorial (InitializeJoystickTutorial: what it teaches depends on the round's mode and on the
/// account's tutorials); it hears of the local player's death (OnDead) and of the missions that a
/// tutorial listens to (OnTaskCompleted); at the round's end it stops its steps
/// (StopTutorCoroutines) and hides the tutorial's overlay.
/// </summary>
public class GameControllsTutorialUIManager : UIManager
{
	public GameControlls GameControlls;

	/// <summary>
	/// Where the mentor stands beside the controls.
	/// </summary>
	public Transform MentorAnchor;

	private bool localPlayerDead;

	protected override void DoOnEnable()
	{
		base.DoOnEnable();
		SetupAllEventListners();
		InitializeJoystickTutorial();
	}

	protected override void DoOnDisable()
	{
		RemoveAllEventListeners();
		base.DoOnDisable();
	}

	public override void UpdateObject()
	{
		HumanPlayerController player = GameLogic.Instance != null ? GameLogic.Instance.LocalPlayer : null;
		bool dead = player != null && player.isDead;
		if (dead && !localPlayerDead)
		{
			OnDead();
		}
		localPlayerDead = dead;
	}

	protected virtual void SetupAllEventListners()
	{
		MessageSystem.AttachListener<OnGameEndedMessage>(OnGameEnded);
	}

	protected virtual void RemoveAllEventListeners()
	{
		MessageSystem.DetachListener<OnGameEndedMessage>(OnGameEnded);
		MessageSystem.DetachListener<OnTaskCompletedMessage>(OnTaskCompleted);
	}

	protected virtual void InitializeJoystickTutorial()
	{
	}

	protected virtual void OnDead()
	{
	}

	protected virtual void OnTaskCompleted(OnTaskCompletedMessage message)
	{
	}

	/// <summary>
	/// Stops the tutorial's pending steps.
	/// </summary>
	public virtual void StopTutorCoroutines()
	{
		StopAllCoroutines();
	}

	private void OnGameEnded(OnGameEndedMessage message)
	{
		StopTutorCoroutines();
		TutorialUIManager.Instance.Hide();
	}
}
