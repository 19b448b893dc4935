/*
 * Keeps a rider's power-up timers in seconds. The Start methods set impulse and shield to their
 * durations, Update counts all five timers down to zero while the run is live and unpaused, and
 * each Is...Active method reports a timer above zero. Update also tells the GUI when the score
 * multiplier switches on or off. EndRun clears all of it.
 */
using UnityEngine;

/// <summary>
/// A rider. Its power-ups last for their time and count down while the run is live and not paused.
/// Enabled only while it races.
/// </summary>
public class Controller : MonoBehaviour
{
	public GameObject model;
	public float impulseDuration;
	public float shieldDuration;

	[HideInInspector]
	public float timeSprint;
	[HideInInspector]
	public float timeMagnet;
	[HideInInspector]
	public float timeMultiply;
	[HideInInspector]
	public float timeImpulse;
	[HideInInspector]
	public float timeShield;

	private bool fullMultiply;
	private bool multiplyActive;

	void Update()
	{
		// The timers freeze while the game is paused or not playing.
		if (GameController.instace.IsPlaying() && !GameAttribute.gameAttribute.pause)
		{
			timeSprint = CountDown(timeSprint);
			timeMagnet = CountDown(timeMagnet);
			timeMultiply = CountDown(timeMultiply);
			timeImpulse = CountDown(timeImpulse);
			timeShield = CountDown(timeShield);
		}
		// This check runs even while the timers are frozen, so EndRun zeroing timeMultiply ends
		// the x2 display on the next Update.
		if (IsMultiplyActive() != multiplyActive)
		{
			multiplyActive = IsMultiplyActive();
			if (multiplyActive)
			{
				GUIControllerGP.instance.StartScoreX2();
			}
			else
			{
				GUIControllerGP.instance.EndScoreX2();
			}
		}
	}

	private float CountDown(float time)
	{
		// Clamps at zero: with 0.01 seconds left and a 0.016-second frame, the result is 0 rather
		// than -0.006.
		return time > Time.deltaTime ? time - Time.deltaTime : 0f;
	}

	public void EndRun()
	{
		timeSprint = timeMagnet = timeMultiply = timeImpulse = timeShield = 0f;
		fullMultiply = false;
	}

	public void StartImpulse()
	{
		timeImpulse = impulseDuration;
	}

	public void StartShield()
	{
		timeShield = shieldDuration;
	}

	public void StartFullMultiply()
	{
		// It has no countdown, so it stays on until EndRun.
		fullMultiply = true;
		GUIControllerGP.instance.ShowScoreReward();
	}

	public bool IsSprintActive()
	{
		return timeSprint > 0;
	}

	public bool IsMultiplyActive()
	{
		return timeMultiply > 0;
	}

	public bool IsImpulseActive()
	{
		return timeImpulse > 0;
	}

	public bool IsShieldActive()
	{
		return timeShield > 0;
	}

	public bool IsFullMultiplyActive()
	{
		return fullMultiply;
	}

	/// <summary>
	/// The power-ups shown with a time bar on the gameplay screen.
	/// </summary>
	public int NumItemsWithTimeBarActive()
	{
		// Counts the five timers only, so the full multiplier never adds a bar.
		int count = 0;
		foreach (float time in new float[] { timeSprint, timeMagnet, timeMultiply, timeImpulse, timeShield })
		{
			if (time > 0)
			{
				count++;
			}
		}
		return count;
	}

	public GameObject GetModel()
	{
		return model;
	}

	public Vector3 GetBoxCenter()
	{
		return GetComponent<BoxCollider>().center;
	}

	public Vector3 GetBoxSize()
	{
		return GetComponent<BoxCollider>().size;
	}

	public void EnableAudioSourceComponent()
	{
		GetComponent<AudioSource>().enabled = true;
	}

	public void DisableAudioSourceComponent()
	{
		GetComponent<AudioSource>().enabled = false;
	}
}
