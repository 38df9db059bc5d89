using UnityEngine;

/// <summary>
/// A countdown that moves on only when UpdateTime is called, by the frame's time times its speed.
/// A paused timer keeps its seconds. When it reaches zero it tells its time-end handler once.
/// </summary>
public class Timer
{
	public enum ETimerState
	{
		Runned,
		Paused,
	}

	private float duration;
	private float leftSeconds;
	private ETimerState state;
	private readonly TimeEventSchedulerDelegate onTimeEnd;
	private readonly int speed;
	private bool timeEndSent;

	public Timer(float seconds) : this(seconds, ETimerState.Runned)
	{
	}

	public Timer(ETimerState state) : this(0f, state)
	{
	}

	public Timer(float seconds, ETimerState state, TimeEventSchedulerDelegate onTimeEnd = null, int speed = 1)
	{
		this.onTimeEnd = onTimeEnd;
		this.speed = speed;
		Reset(seconds, state);
	}

	public bool IsPaused
	{
		get { return state == ETimerState.Paused; }
	}

	public void Reset(float seconds, ETimerState state)
	{
		duration = Mathf.Max(0f, seconds);
		leftSeconds = duration;
		this.state = state;
		timeEndSent = false;
	}

	public void Pause()
	{
		state = ETimerState.Paused;
	}

	public void UpdateTime()
	{
		if (state != ETimerState.Runned || timeEndSent)
		{
			return;
		}

		leftSeconds = Mathf.Max(0f, leftSeconds - Time.deltaTime * speed);
		if (leftSeconds <= 0f)
		{
			timeEndSent = true;
			if (onTimeEnd != null)
			{
				onTimeEnd(new TimeEvent(this));
			}
		}
	}

	// Whole seconds left, rounded down.
	public int GetLeftSecond()
	{
		return Mathf.FloorToInt(leftSeconds);
	}

	public bool IsTimeEnd()
	{
		return leftSeconds <= 0f;
	}

	// How much of the countdown has passed, from 0 to 1; a timer of no length has passed.
	public float GetNormalizeTime()
	{
		return duration > 0f ? 1f - leftSeconds / duration : 1f;
	}
}
