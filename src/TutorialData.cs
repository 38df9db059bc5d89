using System;
using System.Collections.Generic;
using System.Linq;
using IXDETIX.Network;
using SyvaNix.Common;

/// <summary>
/// The account's tutorials, as the server keeps them: where each stands, whether the sandbox and
/// the training match are done, the game mode slot picked by default, the weapon the tutorial
/// has the player buy and the control tutorials' settings. A completed tutorial is sent to the server; the attempts of a tutorial
/// done in several attempts are counted on the device.
/// </summary>
public class TutorialData : StaticData<TutorialData, TutorialDataResponse>
{
	private const string AttemptsKey = "tutorialAttempts_";

	private Dictionary<ETutorialType, ETutorialState> states = new Dictionary<ETutorialType, ETutorialState>();

	public bool IsSandboxCompleted { get; private set; }

	public bool IsTrainingGameCompleted { get; private set; }

	/// <summary>
	/// The id of the game mode slot picked when none was picked yet.
	/// </summary>
	public int DefaultSelectGameMode { get; private set; }

	public EWeaponType BuyWeaponType { get; private set; }

	/// <summary>
	/// The control tutorials' settings.
	/// </summary>
	public TutorialSettings TutorialSettings { get; private set; }

	/// <summary>
	/// The stage the training match is at.
	/// </summary>
	public ETrainingState TrainingGameState { get; set; }

	/// <summary>
	/// NEW for a tutorial the server does not list.
	/// </summary>
	public ETutorialState GetTutorialState(ETutorialType tutorialType)
	{
		ETutorialState state;
		return states.TryGetValue(tutorialType, out state) ? state : ETutorialState.NEW;
	}

	public bool IsTutorialCompleted(ETutorialType tutorialType)
	{
		ETutorialState state = GetTutorialState(tutorialType);
		return state == ETutorialState.Finished || state == ETutorialState.COMPLETE;
	}

	/// <summary>
	/// True when every tutorial of the account is completed.
	/// </summary>
	public bool IsTutorialFinished()
	{
		return states.Keys.All(IsTutorialCompleted);
	}

	/// <summary>
	/// Marks the tutorial done, under the names its state came with, and tells the server.
	/// </summary>
	public void CompleteTutorial(ETutorialType tutorialType)
	{
		if (IsTutorialCompleted(tutorialType))
		{
			return;
		}

		ETutorialState state = GetTutorialState(tutorialType) >= ETutorialState.ETS_NONE ? ETutorialState.COMPLETE : ETutorialState.Finished;
		states[tutorialType] = state;
		RestAPICore.TutorialComplete(this, tutorialType, state, (response, error) =>
		{
			if (error != null)
			{
				LogWraper.LogError("TutorialData: CompleteTutorial: " + error);
			}
		});
	}

	/// <summary>
	/// A step of the training match is a tutorial of its own.
	/// </summary>
	public void CompleteTutorialStep(ETutorialType tutorialType)
	{
		CompleteTutorial(tutorialType);
	}

	/// <summary>
	/// Counts one more attempt of the tutorial: it is begun, and completed at the given count.
	/// </summary>
	public void IncrementTutorialState(ETutorialType tutorialType, int attemptsToComplete)
	{
		if (IsTutorialCompleted(tutorialType))
		{
			return;
		}

		int attempts = PlayerPrefsManager.GetInt(AttemptsKey + tutorialType, 0, true) + 1;
		PlayerPrefsManager.SetInt(AttemptsKey + tutorialType, attempts, true, true);
		if (attempts >= attemptsToComplete)
		{
			CompleteTutorial(tutorialType);
		}
		else
		{
			states[tutorialType] = GetTutorialState(tutorialType) >= ETutorialState.ETS_NONE ? ETutorialState.IN_PROGRESS : ETutorialState.Started;
		}
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(TutorialDataResponse response)
	{
		if (response == null || response.tutorials == null)
		{
			return ParsingDataErrorCode;
		}

		states = response.tutorials.ToDictionary(t => t.type, t => t.state);
		IsSandboxCompleted = response.sandboxCompleted;
		IsTrainingGameCompleted = response.trainingGameCompleted;
		DefaultSelectGameMode = response.defaultSelectGameMode;
		BuyWeaponType = response.buyWeaponType;
		TutorialSettings = response.tutorialSettings;
		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<TutorialDataResponse>(target, ERestMethodType.GetTutorialData, (response, error) => callback.SafeInvoke(response, error));
	}
}
