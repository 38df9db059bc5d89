/*
 * A daily-quest alert that shows either progress or a cooldown countdown. Below almost full
 * progress it shows a slider with four markers and a small icon for the quest type. Otherwise it
 * shows the cooldown timer, and the base countdown coroutine hides the alert when that timer
 * reaches zero. Title and message are chosen from the quest type, and a full quest gets the timer
 * message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UGUIAlertDailyQuest : UGUIAlertBase
{
	[Header("Quest alert parameters")]
	[SerializeField]
	private Slider progressSlider;
	[SerializeField]
	private GameObject cooldownTimerObject;
	[SerializeField]
	private Text cooldownTimer;
	[SerializeField]
	private GameObject medalsImage;
	[SerializeField]
	private GameObject participantImage;
	[SerializeField]
	private GameObject medalsSmallIcon;
	[SerializeField]
	private GameObject participantSmalIcon;
	[SerializeField]
	private RectTransform markersParent;
	[SerializeField]
	private GameObject marker;

	public void SetupDailyQuestAlert(Camera targetCamera, EQuestType questType, float progress, float timer)
	{
		string message = ((questType != EQuestType.MedalsCount) ? GameStrings.MainLobby_ChestProgress_ParticipantDescription : GameStrings.MainLobby_ChestProgress_MedalDescription);
		if (progress >= 1f)
		{
			message = GameStrings.Quests_Tab_Daily_TimerTitle;
		}
		// Uses the sprite overload with a null sprite, so the alert image and the confirm button
		// image are both hidden.
		base.SetupAlert(targetCamera, null, ((questType != EQuestType.MedalsCount) ? GameStrings.MainLobby_ChestProgress_ParticipantTitle : GameStrings.MainLobby_ChestProgress_MedalTitle), message, GameStrings.Common_Ok);
		medalsImage.SetActive(questType == EQuestType.MedalsCount);
		participantImage.SetActive(questType == EQuestType.GamesCount);
		// Negative progress and values of 0.9999 or more take the cooldown branch.
		if (progress >= 0f && progress < 0.9999f)
		{
			this.progressSlider.gameObject.SetActive(true);
			this.cooldownTimerObject.SetActive(false);
			this.progressSlider.value = Mathf.Clamp01(progress);
			this.markersParent.gameObject.SetActive(true);
			this.medalsSmallIcon.SetActive(questType == EQuestType.MedalsCount);
			this.participantSmalIcon.SetActive(questType == EQuestType.GamesCount);
			this.SetupMarkers();
		}
		else
		{
			this.cooldownTimerObject.SetActive(true);
			this.progressSlider.gameObject.SetActive(false);
			// HideAlert is passed as the countdown's callback, so the alert closes itself when the
			// cooldown ends.
			base.StartCoroutine(base.UpdateTimerCoroutine(timer, cooldownTimer, new Action(this.HideAlert)));
			this.markersParent.gameObject.SetActive(false);
			this.medalsSmallIcon.SetActive(false);
			this.participantSmalIcon.SetActive(false);
		}
	}

	private void SetupMarkers()
	{
		// GetWorldCorners fills the corners as bottom-left, top-left, top-right, bottom-right.
		// middleY is therefore the vertical center of markersParent.
		Vector3[] corners = new Vector3[4];
		this.markersParent.GetWorldCorners(corners);
		float middleY = (corners[0].y + corners[1].y) * 0.5f;
		float[] markerFractions = new float[]
		{
			0.06f,
			0.2f,
			0.4f,
			0.66f
		};
		// The existing marker is reused for the first fraction, and a copy is instantiated under
		// markersParent for each of the other three. On a bar 200 units wide starting at x = 0,
		// the markers sit at x = 12, 40, 80 and 132.
		for (int i = 0; i < 4; i++)
		{
			Transform markerTransform = this.marker.transform;
			if (i != 0)
			{
				markerTransform = UnityEngine.Object.Instantiate<GameObject>(this.marker, this.markersParent.transform).transform;
			}
			Vector3 position = Vector3.Lerp(corners[0], corners[3], markerFractions[i]);
			position.y = middleY;
			markerTransform.position = position;
		}
	}
}
