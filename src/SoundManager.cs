using UnityEngine;

/// <summary>
/// Plays the game's sounds: one child AudioSource per sound, named after it. Silent while the sound
/// option is off.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;

	void Awake()
	{
		instance = this;
	}

	public void PlayingSound(string name, bool loop, Vector3 position)
	{
		if (GameData.LoadSound())
		{
			AudioSource source = transform.Find(name).GetComponent<AudioSource>();
			source.transform.position = position;
			source.loop = loop;
			source.Play();
		}
	}

	private void StopSound(string name)
	{
		transform.Find(name).GetComponent<AudioSource>().Stop();
	}

	public void PlayScore()
	{
		PlayingSound("Score", true, new Vector3());
	}

	public void StopScore()
	{
		StopSound("Score");
	}

	public void PlaySaveMe()
	{
		PlayingSound("SaveMe", true, new Vector3());
	}

	public void StopSaveMe()
	{
		StopSound("SaveMe");
	}

	public void PlayCountDown()
	{
		PlayingSound("CountDown", false, new Vector3());
	}

	public void StopCountDown()
	{
		StopSound("CountDown");
	}
}
