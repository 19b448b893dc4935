using UnityEngine;

/// <summary>
/// The state of the run being played: speed, distance (the score), the coins and nuts picked up and
/// the rider's life.
/// </summary>
public class GameAttribute : MonoBehaviour
{
	public static GameAttribute gameAttribute;

	public float starterSpeed;
	public float starterLife;

	[HideInInspector]
	public float speed;
	[HideInInspector]
	public float distance;
	[HideInInspector]
	public int coin;
	[HideInInspector]
	public int bill;
	[HideInInspector]
	public float life;
	[HideInInspector]
	public int saveMeCount;
	[HideInInspector]
	public bool pause;
	[HideInInspector]
	public bool isPlaying;

	void Awake()
	{
		gameAttribute = this;
	}

	public void Pause()
	{
		pause = true;
	}

	public void Resume()
	{
		pause = false;
	}
}
