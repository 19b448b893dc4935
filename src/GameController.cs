using UnityEngine;

/// <summary>
/// Runs a race: starts it, scores the distance, offers the save-me when the rider has no life left
/// and ends the run when its countdown runs out.
/// </summary>
public class GameController : MonoBehaviour
{
	public static GameController instace;

	public float pixelSize;
	public int consumibleItemsMax;
	public int fullMultiplyValue;
	public float saveMeTime;
	public int saveMeCost;
	public GameObject tutorial;

	[HideInInspector]
	public bool coinsx2;
	[HideInInspector]
	public bool noAds;
	[HideInInspector]
	public float raceTime;
	[HideInInspector]
	public bool saveMeUsed;

	private bool savingMe;
	private bool runOver;
	private float saveMeCountDown;
	private bool saveMeCountDownPaused;

	void Awake()
	{
		instace = this;
	}

	void Start()
	{
		coinsx2 = GameData.LoadCoinsx2();
		noAds = GameData.LoadNoAds();
	}

	void Update()
	{
		GameAttribute attribute = GameAttribute.gameAttribute;
		if (!IsPlaying() || runOver)
		{
			return;
		}
		if (savingMe)
		{
			if (!saveMeCountDownPaused)
			{
				saveMeCountDown = saveMeCountDown > Time.deltaTime ? saveMeCountDown - Time.deltaTime : 0f;
				GUIControllerGP.instance.SaveMeUpdate(saveMeCountDown);
				if (saveMeCountDown <= 0)
				{
					EndRun();
				}
			}
		}
		else if (attribute.life <= 0)
		{
			attribute.Pause();
			savingMe = true;
			saveMeCountDownPaused = false;
			saveMeCountDown = saveMeTime;
			GUIControllerGP.instance.SaveMeOn(saveMeTime);
		}
		else if (attribute.pause)
		{
			// The race clock runs on while paused: the gameplay screen moves its timed offers on by
			// the paused time itself.
			raceTime += Time.deltaTime;
		}
		else
		{
			raceTime += Time.deltaTime;
			// The same multiplier that the gameplay screen shows next to the score.
			int multiply = Missions.instance.GetScoreMultiplyReward();
			if (GetPlayerController().IsMultiplyActive())
			{
				multiply *= 2;
			}
			if (GetPlayerController().IsFullMultiplyActive())
			{
				multiply *= fullMultiplyValue;
			}
			attribute.distance += attribute.speed * Time.deltaTime * multiply;
		}
	}

	private void EndRun()
	{
		GameAttribute attribute = GameAttribute.gameAttribute;
		savingMe = false;
		runOver = true;
		GUIControllerGP.instance.SaveMeOff();
		GameData.SaveCoin(GameData.LoadCoin() + attribute.coin);
		GameData.SaveBill(GameData.LoadBill() + attribute.bill);
		if ((int)attribute.distance > GameData.LoadHighScore())
		{
			GameData.SaveHighScore((int)attribute.distance);
		}
		GameData.SaveBuyingNutsFromSaveMe(false);
		GameData.SaveToDisk();
		GUIControllerGP.instance.StartCoroutine(GUIControllerGP.instance.End());
	}

	public void StartPlaying()
	{
		GameAttribute attribute = GameAttribute.gameAttribute;
		attribute.speed = attribute.starterSpeed;
		attribute.life = attribute.starterLife;
		attribute.distance = 0;
		attribute.coin = 0;
		attribute.bill = 0;
		attribute.saveMeCount = 0;
		attribute.pause = false;
		attribute.isPlaying = true;
		saveMeUsed = false;
		savingMe = false;
		runOver = false;
		// The first run, before any high score, is the tutorial.
		tutorial.SetActive(GameData.LoadHighScore() == 0);
		GetPlayerController().enabled = true;
		GUIControllerGP.instance.EnableGo();
	}

	/// <summary>
	/// The race clock and the rider's power-ups are cleared here, as the next run's screen reads
	/// them before that run starts.
	/// </summary>
	public void EndPlaying()
	{
		GameAttribute.gameAttribute.isPlaying = false;
		raceTime = 0;
		GetPlayerController().EndRun();
		GUIControllerGP.instance.cameraScore.SetActive(false);
	}

	public bool IsPlaying()
	{
		return GameAttribute.gameAttribute.isPlaying;
	}

	/// <summary>
	/// The save-me price doubles with each second chance already taken in this run.
	/// </summary>
	public int GetSaveMeCost()
	{
		return saveMeCost << GameAttribute.gameAttribute.saveMeCount;
	}

	public void PauseSaveMeCountDown()
	{
		saveMeCountDownPaused = true;
	}

	public void ResumeSaveMeCountDown()
	{
		saveMeCountDownPaused = false;
	}

	/// <summary>
	/// A second chance: the life comes back and play resumes after the countdown.
	/// </summary>
	public void Revive()
	{
		GameAttribute.gameAttribute.life = GameAttribute.gameAttribute.starterLife;
		savingMe = false;
		GUIControllerGP.instance.SaveMeOff();
		GUIControllerGP.instance.Resume(3);
	}

	public Controller GetPlayerController()
	{
		return ShopCharacter.instance.GetPlayer().GetComponent<Controller>();
	}

	public void TutorialHide()
	{
		tutorial.SetActive(false);
	}

	public bool IsDoingTutorial()
	{
		return tutorial.activeSelf;
	}
}
