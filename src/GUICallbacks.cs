using UnityEngine;

/// <summary>
/// What the buttons of the menus and the gameplay screen do.
/// </summary>
public class GUICallbacks : MonoBehaviour
{
	public static GUICallbacks instance;

	public AlleTro.Bridge bridge;

	void Awake()
	{
		instance = this;
	}

	public void OnClickPlay()
	{
		if (ShopCharacter.instance.SelectPlayer())
		{
			GUIControllerGP.instance.StartCoroutine(GUIControllerGP.instance.Play());
		}
	}

	public void OnClickBuyBox()
	{
		if (ShopCharacter.instance.BuyBox())
		{
			GUIControllerGP.instance.OpenBoxScreen();
		}
	}

	/// <summary>
	/// powerUp is "Nitro", "Magnet" or "MultScore".
	/// </summary>
	public void OnClickUpgrade(string powerUp)
	{
		bool upgraded = false;
		if (powerUp == "Nitro")
		{
			upgraded = ShopCharacter.instance.UpgradeNitro();
		}
		else if (powerUp == "Magnet")
		{
			upgraded = ShopCharacter.instance.UpgradeMagnet();
		}
		else if (powerUp == "MultScore")
		{
			upgraded = ShopCharacter.instance.UpgradeMultScore();
		}
		if (upgraded)
		{
			GUIControllerGP.instance.UpdateUpgradeBars(powerUp);
		}
	}

	public void OnClickUseImpulse()
	{
		if (ShopCharacter.instance.UseImpulse())
		{
			GameController.instace.GetPlayerController().StartImpulse();
			GUIControllerGP.instance.UseSingleUseItem1();
		}
	}

	public void OnClickUseShield()
	{
		if (ShopCharacter.instance.UseShield())
		{
			GameController.instace.GetPlayerController().StartShield();
			GUIControllerGP.instance.UseSingleUseItem2();
		}
	}

	public void OnClickUseFullMultiply()
	{
		if (ShopCharacter.instance.UseFullMultiply())
		{
			GameController.instace.GetPlayerController().StartFullMultiply();
			GUIControllerGP.instance.UseSingleUseItem3();
		}
	}

	public void OnClickSound()
	{
		GameData.SaveSound(!GameData.LoadSound());
		GameData.SaveToDisk();
		GUIControllerGP.instance.UpdateSoundBtt();
	}

	/// <summary>
	/// index 0 is the upper icon, 1 the lower one.
	/// </summary>
	public void OnClickCrossPromotion(int index)
	{
		if (index == 0)
		{
			bridge.logEventGoogleAnalytics("Cross Promotion", GameData.LoadNameIconUpCrossPromotion());
			AlleTro.Bridge.viewStoreProduct(GameData.LoadUrlIconUpCrossPromotion());
		}
		else
		{
			bridge.logEventGoogleAnalytics("Cross Promotion", GameData.LoadNameIconDownCrossPromotion());
			AlleTro.Bridge.viewStoreProduct(GameData.LoadUrlIconDownCrossPromotion());
		}
	}

	/// <summary>
	/// The home button of the score screen.
	/// </summary>
	public void OnClickHome()
	{
		GameController.instace.EndPlaying();
		GUIControllerGP.instance.StopPlaying();
		GUIControllerGP.instance.HideGuiGP();
		GUIControllerGP.instance.InitialScreen();
	}

	/// <summary>
	/// The first second chance of a run is free; the next ones cost nuts, taken from the run's nuts
	/// first. Short of nuts, a nuts pack is offered, and buying it from here saves the rider.
	/// </summary>
	public void OnClickGPSaveMe()
	{
		GameAttribute attribute = GameAttribute.gameAttribute;
		if (!GameController.instace.saveMeUsed)
		{
			GameController.instace.saveMeUsed = true;
			GameController.instace.Revive();
			return;
		}
		int cost = GameController.instace.GetSaveMeCost();
		if (attribute.bill + GameData.LoadBill() >= cost)
		{
			int fromRun = attribute.bill < cost ? attribute.bill : cost;
			attribute.bill -= fromRun;
			GameData.SaveBill(GameData.LoadBill() - (cost - fromRun));
			GameData.SaveToDisk();
			GUIControllerGP.instance.SetTotalBills(GameData.LoadBill());
			attribute.saveMeCount++;
			GameController.instace.Revive();
		}
		else
		{
			GameData.SaveBuyingNutsFromSaveMe(true);
			ShopCharacter.instance.AskForBillsPackage(cost - attribute.bill);
		}
	}

	public void OnGPSaveMeVideoComplete()
	{
		GameAttribute.gameAttribute.saveMeCount++;
		GameController.instace.Revive();
	}
}
