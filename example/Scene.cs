/*
 * Builds the game's scene in code. Each object is made through New, so it is recorded in objects,
 * which Program.Target searches. Component fields are filled either directly or through Put and
 * PutUnder, which name fields by string and create the object each one holds. Build makes the
 * standalone systems first, then the shop with its riders, then the UI under uiRoot, then the
 * props, and GUICallbacks last. The values set here are what the scripts read once frames are
 * stepped.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's scene, built in code as Unity would load it: every object that the components'
/// fields point to, in the hierarchy that the scripts walk, with the scene's values.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Sizes shop.players. Indices 2 and 3 are the ones AppEventHandler.GetPlayerId ties to store
	/// products.
	/// </summary>
	public const int Riders = 4;
	/// <summary>
	/// Each upgrade's price array has this many entries, and Bars makes Levels + 1 children.
	/// </summary>
	public const int Levels = 5;

	/// <summary>Every object of the scene, in creation order.</summary>
	public static List<GameObject> objects = new List<GameObject>();

	/// <summary>
	/// Parent of every UI panel. Program's show command lists its direct children.
	/// </summary>
	public static GameObject uiRoot;

	/// <summary>
	/// Parenting to null leaves the object at the root. Adding it to objects is what makes it
	/// reachable by the call and set commands.
	/// </summary>
	public static GameObject New(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		objects.Add(go);
		return go;
	}

	static Component Add(GameObject go, Type type)
	{
		// AddComponent is generic, so it is looked up and closed over a type known only at run
		// time, as Put needs for field types.
		MethodInfo add = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type);
		return (Component)add.Invoke(go, null);
	}

	static object Make(Type type, string name, Transform parent)
	{
		GameObject go = New(name, parent);
		// A GameObject-typed field gets the new object itself. Any other type is added as a
		// component to a fresh object carrying the given name.
		return type == typeof(GameObject) ? (object)go : Add(go, type);
	}

	static Transform Of(object value)
	{
		return value is GameObject go ? go.transform : ((Component)value).transform;
	}

	/// <summary>Gives each named field of owner a new object of its type under parent; an array field gets count elements.</summary>
	static void Put(object owner, Transform parent, params string[] fields)
	{
		foreach (string entry in fields)
		{
			// An entry is a field name, optionally followed by *count for an array.
			// "badgeSprite*2" fills badgeSprite with two new objects named badgeSprite0 and
			// badgeSprite1.
			string[] part = entry.Split('*');
			// Only public fields of the owner's runtime type are found, so a misspelled name
			// leaves field null and the next line throws.
			FieldInfo field = owner.GetType().GetField(part[0]);
			if (field.FieldType.IsArray)
			{
				// An array field given without a *count has no part[1] and throws here.
				Array array = Array.CreateInstance(field.FieldType.GetElementType(), int.Parse(part[1]));
				for (int i = 0; i < array.Length; i++)
					array.SetValue(Make(field.FieldType.GetElementType(), part[0] + i, parent), i);
				field.SetValue(owner, array);
			}
			else
			{
				field.SetValue(owner, Make(field.FieldType, part[0], parent));
			}
		}
	}

	/// <summary>Puts the fields under the object of the field named parent; with an array parent, element i goes under element i.</summary>
	static void PutUnder(object owner, string parent, params string[] fields)
	{
		// The parent field must already have been filled by an earlier Put, since its object is
		// what the new ones are placed under.
		object value = owner.GetType().GetField(parent).GetValue(owner);
		foreach (string entry in fields)
		{
			if (value is Array parents)
			{
				// For an array parent, a same-length array is first built under uiRoot, then each
				// element is moved under its partner. With three buyCoinsButtons, buyCoinsAmount0
				// to 2 end up under buyCoinsButtons0 to 2.
				Put(owner, uiRoot.transform, entry + "*" + parents.Length);
				Array array = (Array)owner.GetType().GetField(entry).GetValue(owner);
				for (int i = 0; i < array.Length; i++)
					Of(array.GetValue(i)).parent = Of(parents.GetValue(i));
			}
			else
			{
				Put(owner, Of(value), entry);
			}
		}
	}

	static T Get<T>(object owner, string field)
	{
		return (T)owner.GetType().GetField(field).GetValue(owner);
	}

	static T With<T>(object owner, string field) where T : Component, new()
	{
		// Adds the component to the object held by the named field, whether that field holds a
		// GameObject or a component.
		return Of(owner.GetType().GetField(field).GetValue(owner)).gameObject.AddComponent<T>();
	}

	static void Anchor(object owner, string field, float x, float y)
	{
		With<UIAnchor>(owner, field).relativeOffset = new Vector2(x, y);
	}

	/// <summary>A price label under its buy button.</summary>
	static void Priced(GUIControllerGP gui, Transform parent, string price, params string[] icons)
	{
		// The button is named from the price field, so nitroPrice gives nitroBtt. No field holds
		// it, so only its name and place in the hierarchy identify it.
		GameObject button = New(price.Replace("Price", "Btt"), parent);
		button.AddComponent<UIButton>();
		// The price object goes inside the button, and the icons go beside the button under the
		// item.
		Put(gui, button.transform, price);
		Put(gui, parent, icons);
	}

	/// <summary>An upgrade's level bars: "Bars" with one child a level, named 0..Levels.</summary>
	static void Bars(GameObject item)
	{
		GameObject bars = New("Bars", item.transform);
		// With Levels = 5 this makes six sprites named 0 to 5, level 0 included.
		for (int level = 0; level <= Levels; level++)
			New(level.ToString(), bars.transform).AddComponent<UISprite>();
	}

	static ShopCharacter.ItemData Price(int price, ShopCharacter.PriceType type)
	{
		return new ShopCharacter.ItemData { price = price, priceType = type };
	}

	/// <summary>Builds the whole scene; the first frame wakes it up.</summary>
	public static void Build()
	{
		// Clearing the list means that after a second Build, Target sees only the new objects.
		objects.Clear();
		// The bridge is made first so the shop, the GUI controller and GUICallbacks can all be
		// given the same instance.
		AlleTro.Bridge bridge = New("Bridge").AddComponent<AlleTro.Bridge>();

		AppEventHandler events = New("AppEventHandler").AddComponent<AppEventHandler>();
		events.heyzapId = "example-publisher-id";
		events.playhavenToken = "example-token";
		events.playhavenSecret = "example-secret";

		GameObject mainCamera = New("MainCamera");
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<CameraFollow>();

		SettingMaterial material = New("SettingMaterial").AddComponent<SettingMaterial>();
		material.distance = 100;
		material.offset = new Vector4(0, -4, 0, 0);

		GameAttribute attribute = New("GameAttribute").AddComponent<GameAttribute>();
		attribute.starterSpeed = 20;
		attribute.starterLife = 1;

		GameController controller = New("GameController").AddComponent<GameController>();
		controller.pixelSize = 1;
		controller.consumibleItemsMax = 10;
		controller.fullMultiplyValue = 3;
		controller.saveMeTime = 5;
		controller.saveMeCost = 5;

		PatternSystem patterns = New("PatternSystem").AddComponent<PatternSystem>();
		// Sixty pattern slots, each an empty child of PatternSystem named Pattern0 to Pattern59.
		patterns.patterns = new GameObject[60];
		for (int i = 0; i < patterns.patterns.Length; i++)
			patterns.patterns[i] = New("Pattern" + i, patterns.transform);

		SoundManager sounds = New("SoundManager").AddComponent<SoundManager>();
		// Each sound is a child object of SoundManager with its own AudioSource, named as listed.
		foreach (string sound in new[] { "BuyClic", "Swap", "InicioDerrape", "Go", "BoxOpen", "BoxReward", "Score", "SaveMe", "CountDown" })
			New(sound, sounds.transform).AddComponent<AudioSource>();

		Missions missions = New("Missions").AddComponent<Missions>();
		missions.gameObject.AddComponent<I2.Loc.LanguageSource>();
		missions.missionsInGroup = 3;
		// Keys and targets pair up by index. The first mission uses USE_IMPULSE once, and the
		// fifth uses it three times.
		string[] keys = { "USE_IMPULSE", "USE_SHIELD", "USE_MAGIC_BOX", "USE_FULLMULTIPLY", "USE_IMPULSE", "USE_MAGIC_BOX" };
		int[] targets = { 1, 1, 1, 1, 3, 3 };
		missions.missions = new Missions.Mission[keys.Length];
		for (int i = 0; i < keys.Length; i++)
			missions.missions[i] = new Missions.Mission { key = keys[i], target = targets[i], term = "MISSIONS/MISSION_0" + (i + 1) };

		DailyReward daily = New("DailyReward").AddComponent<DailyReward>();
		// Five amounts, the same count as the dailyRewardAmount, active-icon and inactive-icon
		// arrays built in BuildGui.
		int[] rewards = { 100, 200, 300, 500, 1000 };
		daily.rewards = new DailyReward.Reward[rewards.Length];
		for (int i = 0; i < rewards.Length; i++)
			daily.rewards[i] = new DailyReward.Reward { amount = rewards[i] };

		// The police rider and the four shop riders are created before the GUI and props, so they
		// come first in objects and win Target's ties.
		ShopCharacter shop = BuildShop(bridge);
		BuildGui(bridge, shop, controller);
		BuildProps();

		GUICallbacks callbacks = New("GUICallbacks").AddComponent<GUICallbacks>();
		callbacks.bridge = bridge;
	}

	static GameObject Rider(string name, Type controller, float z)
	{
		GameObject rider = New(name);
		// The z offset is the only placement. Shop riders use 0 and the random police 300.
		rider.transform.localPosition = new Vector3(0, 0, z);
		Component control = Add(rider, controller);
		GameObject model = New(name + "Model", rider.transform);
		model.AddComponent<Animator>();
		// The controller type is known only as a Type, so its public model field is set by
		// reflection. The type must have such a field.
		controller.GetField("model").SetValue(control, model);
		return rider;
	}

	static ShopCharacter BuildShop(AlleTro.Bridge bridge)
	{
		// The police rider is made before the shop so it can be handed to enemyFollow, and it gets
		// its own siren.
		GameObject enemy = Rider("Police", typeof(ControllerEnemyFollow), 0);
		enemy.AddComponent<AnimatorController>();
		Siren(enemy.transform);

		ShopCharacter shop = New("ShopCharacter").AddComponent<ShopCharacter>();
		shop.bridge = bridge;
		shop.charactersWithBones = true;
		shop.playIdleSoundInStarterPlatform = true;
		shop.enemyFollow = enemy;
		shop.players = new ShopCharacter.CharacterData[Riders];
		// Characters 0 and 1 cost 0 and 5000 coins. Characters 2 and 3 are priced in Euros with 0
		// set, matching the two indices AppEventHandler sells as store products.
		ShopCharacter.PriceType[] types = { ShopCharacter.PriceType.Coin, ShopCharacter.PriceType.Coin, ShopCharacter.PriceType.Euros, ShopCharacter.PriceType.Euros };
		int[] prices = { 0, 5000, 0, 0 };
		for (int i = 0; i < Riders; i++)
		{
			GameObject rider = Rider("Rider" + i, typeof(Controller), 0);
			Controller control = rider.GetComponent<Controller>();
			control.impulseDuration = 3;
			control.shieldDuration = 10;
			BoxCollider box = rider.AddComponent<BoxCollider>();
			box.center = new Vector3(0, 1, 0);
			box.size = new Vector3(1, 2, 3);
			rider.AddComponent<AudioSource>().volume = 0.6f;
			rider.AddComponent<AnimatorController>();
			ParticlesSystem particles = rider.AddComponent<ParticlesSystem>();
			particles.derrapeInicial = New("DerrapeInicial", rider.transform);
			particles.derrapeInicial.SetActive(false);
			// Display names count from 1, so index 0 is named Rider 1 while its object is Rider0.
			shop.players[i] = new ShopCharacter.CharacterData { player = rider, name = "Rider " + (i + 1), price = prices[i], priceType = types[i] };
		}
		shop.nitroLevels = new ShopCharacter.ItemData[Levels];
		shop.magnetLevels = new ShopCharacter.ItemData[Levels];
		shop.multScoreLevels = new ShopCharacter.ItemData[Levels];
		for (int i = 0; i < Levels; i++)
		{
			// Prices rise linearly with the level: nitro costs 500, 1000 up to 2500 coins, and
			// magnet 400 up to 2000.
			shop.nitroLevels[i] = Price(500 * (i + 1), ShopCharacter.PriceType.Coin);
			shop.magnetLevels[i] = Price(400 * (i + 1), ShopCharacter.PriceType.Coin);
			// The score multiplier's first three levels cost 600, 1200 and 1800 coins, and the
			// last two cost 30 and 40 bills.
			shop.multScoreLevels[i] = i < 3 ? Price(600 * (i + 1), ShopCharacter.PriceType.Coin) : Price(10 * i, ShopCharacter.PriceType.Bill);
		}
		shop.shield = Price(300, ShopCharacter.PriceType.Coin);
		shop.fullMultiply = Price(5, ShopCharacter.PriceType.Bill);
		shop.box = Price(1000, ShopCharacter.PriceType.Coin);
		shop.impulse = Price(250, ShopCharacter.PriceType.Coin);
		// Six mission prices, the same count as the entries in missions.missions.
		shop.missionPrice = new int[] { 500, 500, 700, 900, 1200, 1500 };
		shop.freeCoins = 150;
		// Three pack sizes each, the same count as the buyCoinsButtons and buyBillsButtons arrays
		// in BuildGui.
		shop.buyCoinsAmount = new int[] { 5000, 15000, 50000 };
		shop.buyBillsAmount = new int[] { 20, 60, 200 };
		shop.startPosZ = 20;
		shop.diffPosZ = 5;
		shop.camRotX = 15;
		shop.camRotY = 0;
		shop.camDistIni = 8;
		shop.camDistInc = 0.5f;
		shop.camHeight = 2;
		shop.animacionIni = new RuntimeAnimatorController { name = "IdleIni" };
		shop.animacionRace = new RuntimeAnimatorController { name = "Race" };
		return shop;
	}

	static void Siren(Transform parent)
	{
		// Each siren is a PoliceSiren child named Siren with an AudioSource and two light
		// children. Four are made, so targeting Siren or PoliceSiren picks among them by Target's
		// rules.
		PoliceSiren siren = New("Siren", parent).AddComponent<PoliceSiren>();
		siren.gameObject.AddComponent<AudioSource>();
		siren.blueLight = New("BlueLight", siren.transform);
		siren.redLight = New("RedLight", siren.transform);
	}

	static void BuildProps()
	{
		// The barricade, the street siren and the random police sit at z 400, 200 and 300.
		GameObject barricade = New("Barricade");
		barricade.AddComponent<Item>().typeItem = Item.TypeItem.Obstacle_Barricade;
		barricade.transform.localPosition = new Vector3(3, 0, 400);
		Siren(barricade.transform);

		GameObject streetSiren = New("StreetSiren");
		streetSiren.transform.localPosition = new Vector3(4, 0, 200);
		Siren(streetSiren.transform);

		GameObject random = Rider("RandomPolice", typeof(ControllerEnemyRandom), 300);
		random.AddComponent<AnimatorController>();
		Siren(random.transform);

		for (int i = 0; i < 9; i++)
		{
			GameObject building = New("Building" + i);
			building.AddComponent<Animator>();
			building.AddComponent<RandomJumpingBuilding>();
		}
	}

	static void BuildGui(AlleTro.Bridge bridge, ShopCharacter shop, GameController controller)
	{
		GUIControllerGP gui = New("GUIControllerGP").AddComponent<GUIControllerGP>();
		gui.bridge = bridge;
		uiRoot = New("UI Root");
		// This order is the panels' child order under uiRoot, which is the order the show command
		// prints them in.
		Put(gui, uiRoot.transform, "panelLoad", "panelInicio", "panelTienda", "panelCoinsAndBills", "panelOptions", "panelMissions",
			"panelDailyReward", "panelBox", "panelPlay", "panelSaveMe", "panelPause", "panelScore");
		foreach (Transform panel in uiRoot.transform)
			panel.gameObject.AddComponent<UIPanel>();
		gui.panelInicio.AddComponent<GUIRefresh>();
		Transform load = gui.panelLoad.transform, menu = gui.panelInicio.transform, store = gui.panelTienda.transform,
			coins = gui.panelCoinsAndBills.transform, options = gui.panelOptions.transform, missionsPanel = gui.panelMissions.transform,
			dailyPanel = gui.panelDailyReward.transform, boxPanel = gui.panelBox.transform, play = gui.panelPlay.transform,
			saveMe = gui.panelSaveMe.transform, pause = gui.panelPause.transform, score = gui.panelScore.transform;

		// Cameras and the mystery box stage.
		Put(gui, null, "cameraScore", "cameraItemBox");
		// Both cameras are root objects, because Put was given a null parent.
		gui.cameraScore.AddComponent<Camera>();
		gui.cameraItemBox.AddComponent<Camera>();
		// The box and its reward items sit under the item-box camera.
		Put(gui, gui.cameraItemBox.transform, "box", "boxParticles", "boxItemBack", "boxImpulse", "boxShield", "boxFullMultiply", "boxCoin", "boxBill");
		Animation boxAnimation = gui.box.AddComponent<Animation>();
		// Idle loops over 2 seconds, and Open plays once over 1.5.
		boxAnimation.AddClip(new AnimationClip { name = "Idle", length = 2, isLooping = true }, "Idle");
		boxAnimation.AddClip(new AnimationClip { name = "Open", length = 1.5f }, "Open");

		Put(gui, load, "loadingBar");
		GUITextureResolution splash = New("Splash", load).AddComponent<GUITextureResolution>();
		splash.gameObject.AddComponent<UITexture>();
		splash.texIphone960X2 = new Texture2D(640, 960) { name = "SplashIphone960" };
		splash.texIphone1136X2 = new Texture2D(640, 1136) { name = "SplashIphone1136" };
		splash.texIpad = new Texture2D(768, 1024) { name = "SplashIpad" };
		splash.texIpadX2 = new Texture2D(1536, 2048) { name = "SplashIpadX2" };

		// Main menu.
		gui.totalCoins = new UILabel[3];
		gui.totalBills = new UILabel[3];
		// Index 0 is the main menu's label, 1 the shop's and 2 the coins store's. The three
		// objects of each kind share one name, unlike Put's numbered arrays.
		Transform[] totals = { menu, store, coins };
		for (int i = 0; i < totals.Length; i++)
		{
			gui.totalCoins[i] = New("totalCoins", totals[i]).AddComponent<UILabel>();
			gui.totalBills[i] = New("totalBills", totals[i]).AddComponent<UILabel>();
		}
		Put(gui, menu, "titleIni", "highScoreIniGO", "buyCar", "nitroIni", "magnetIni", "multScoreIni", "badgeSprite*2", "badgeLabel*2",
			"crossPromotion", "iconCrossPromotionUp", "iconCrossPromotionDown");
		// These PutUnder calls need highScoreIniGO and buyCar, which the Put above has just
		// filled.
		PutUnder(gui, "highScoreIniGO", "highScoreIni");
		PutUnder(gui, "buyCar", "carPrice", "carRealPrice", "carCoinPrice", "carBillPrice");
		// Put made these as plain objects, so the label component is added afterwards.
		foreach (GameObject badge in gui.badgeLabel)
			badge.AddComponent<UILabel>();
		gui.backgrounds.Add(New("Background", menu));
		gui.backgrounds.Add(New("Background", store));
		gui.fogsU.Add(New("FogUp", menu));
		gui.fogsD.Add(New("FogDown", menu));
		foreach (GameObject back in gui.backgrounds)
			back.AddComponent<UITexture>();
		// Only the first fog of each list is dressed, with a horizontal stretch and an anchor.
		foreach (GameObject fog in new[] { gui.fogsU[0], gui.fogsD[0] })
		{
			fog.AddComponent<UITexture>();
			fog.AddComponent<UIStretch>().style = UIStretch.Style.Horizontal;
			fog.AddComponent<UIAnchor>();
		}

		// Shop.
		Put(gui, store, "titleShop", "nitroShop", "magnetShop", "multScoreShop", "impulseShop", "boxShop", "shieldShop", "fullMultiplyShop",
			"showUpgradeItemsBtt", "showSingleItemsBtt", "coinsx2BttShop", "noAdsBttShop");
		PutUnder(gui, "showUpgradeItemsBtt", "showUpgradeItemsIcon", "showUpgradeItemsText");
		PutUnder(gui, "showSingleItemsBtt", "showSingleItemsIcon", "showSingleItemsText");
		PutUnder(gui, "coinsx2BttShop", "coinsx2Shop");
		PutUnder(gui, "noAdsBttShop", "noAdsShop");
		// The upgrade items in both the menu and the shop get level bars.
		foreach (GameObject item in new[] { gui.nitroIni, gui.magnetIni, gui.multScoreIni, gui.nitroShop, gui.magnetShop, gui.multScoreShop })
			Bars(item);
		Priced(gui, gui.nitroShop.transform, "nitroPrice", "nitroCoinPrice", "nitroBillPrice");
		Priced(gui, gui.magnetShop.transform, "magnetPrice", "magnetCoinPrice", "magnetBillPrice");
		Priced(gui, gui.multScoreShop.transform, "multScorePrice", "multScoreCoinPrice", "multScoreBillPrice");
		Priced(gui, gui.boxShop.transform, "boxPrice", "boxCoinPrice", "boxBillPrice");
		// Single-use items pass an amount object as an extra icon, so it sits beside the button
		// rather than inside it.
		Priced(gui, gui.impulseShop.transform, "impulsePrice", "impulseAmount", "impulseCoinPrice", "impulseBillPrice");
		Priced(gui, gui.shieldShop.transform, "shieldPrice", "shieldAmount", "shieldCoinPrice", "shieldBillPrice");
		Priced(gui, gui.fullMultiplyShop.transform, "fullMultiplyPrice", "fullMultiplyAmount", "fullMultiplyCoinPrice", "fullMultiplyBillPrice");
		Anchor(gui, "nitroPrice", 0.05f, 0);
		Anchor(gui, "magnetPrice", 0.05f, 0);
		Anchor(gui, "multScorePrice", 0.05f, 0);

		// Coins and nuts store.
		Put(gui, coins, "freeCoinsBtt", "coinsx2BttBuyCoins", "noAdsBttBuyCoins", "buyCoinsButtons*3", "buyBillsButtons*3");
		PutUnder(gui, "freeCoinsBtt", "freeCoins");
		PutUnder(gui, "coinsx2BttBuyCoins", "coinsx2BuyCoins");
		PutUnder(gui, "noAdsBttBuyCoins", "noAdsBuyCoins");
		// Array-parent path: each amount and price object is placed under the matching one of the
		// three buttons.
		PutUnder(gui, "buyCoinsButtons", "buyCoinsAmount", "buyCoinsPrice");
		PutUnder(gui, "buyBillsButtons", "buyBillsAmount", "buyBillsPrice");

		// Options.
		Put(gui, options, "soundBttMM", "changeLanguage", "restoreButton", "rateUsButton", "leaderboardButton", "soundButton");
		PutUnder(gui, "changeLanguage", "language");
		foreach (string button in new[] { "rateUsButton", "leaderboardButton", "soundButton" })
			With<UIAnchor>(gui, button);

		// Missions, in the menu (MM) and in the pause screen (GP).
		Put(gui, missionsPanel, "missionLanguage", "bgPanelMissions", "backMissionMM", "buyMissionButtons*3", "buyMissionIconsMM*3", "buyMissionLabelsMM*3",
			"greenArrowMissionsMM*3", "blueArrowMissionsMM*3", "numberArrowMissionsMM*3", "symbolArrowMissionsMM*3", "progressBarMissionsMM", "progressLbMissionsMM", "rewardMissionsMM");
		PutUnder(gui, "buyMissionButtons", "buyMissionPrices");
		Put(gui, pause, "soundBttGP", "bgPanelPause", "backMissionGP", "missionLabelsGP*3", "greenArrowMissionsGP*3", "blueArrowMissionsGP*3",
			"numberArrowMissionsGP*3", "symbolArrowMissionsGP*3", "progressBarMissionsGP", "progressLbMissionsGP", "rewardMissionsGP");
		// The menu's buy labels and the pause screen's mission labels get a localization component
		// added after creation.
		foreach (UILabel label in gui.buyMissionLabelsMM)
			label.gameObject.AddComponent<I2.Loc.Localize>();
		foreach (UILabel label in gui.missionLabelsGP)
			label.gameObject.AddComponent<I2.Loc.Localize>();
		// The two mission backgrounds share one size, 600 by 80.
		gui.backMissionMM.width = gui.backMissionGP.width = 600;
		gui.backMissionMM.height = gui.backMissionGP.height = 80;
		foreach (GameObject sound in new[] { gui.soundBttMM, gui.soundBttGP })
		{
			// Each sound button has ON and OFF sprite children.
			New("ON", sound.transform).AddComponent<UISprite>();
			New("OFF", sound.transform).AddComponent<UISprite>();
		}

		// Daily reward.
		Put(gui, dailyPanel, "bgPanelRewards", "coinBarDailyRewards", "dailyRewardAmount*5", "dailyRewardActiveIcon*5", "dailyRewardInactiveIcon*5");

		// Mystery box screen.
		Put(gui, boxPanel, "textBoxTap", "textBoxItem");

		// Gameplay.
		Put(gui, play, "pauseBtt", "score", "coins", "bills", "x2score", "scoreAdd", "missionRewardHub", "countDownAnim", "goAnim",
			"itemBar1", "itemIcon1", "itemNumber1", "itemBar2", "itemIcon2", "itemNumber2", "itemBar3", "itemIcon3", "itemNumber3",
			"singleUseItem1", "singleUseItem2", "singleUseItem3");
		New("Icon", gui.pauseBtt.transform).AddComponent<UISprite>();
		PutUnder(gui, "itemBar1", "itemBackground1", "itemForeground1");
		PutUnder(gui, "itemBar2", "itemBackground2", "itemForeground2");
		PutUnder(gui, "itemBar3", "itemBackground3", "itemForeground3");
		PutUnder(gui, "singleUseItem1", "singleUseItemNumber1");
		PutUnder(gui, "singleUseItem2", "singleUseItemNumber2");
		PutUnder(gui, "singleUseItem3", "singleUseItemNumber3");
		// The three item bars are set apart by vertical offsets of 0.1, 0.2 and 0.3.
		Anchor(gui, "itemBar1", 0.4f, 0.1f);
		Anchor(gui, "itemBar2", 0.4f, 0.2f);
		Anchor(gui, "itemBar3", 0.4f, 0.3f);
		Anchor(gui, "scoreAdd", 0, 0.1f);
		Anchor(gui, "missionRewardHub", 1, 0.3f);
		// The tutorial sits under the gameplay panel but is held by GameController, and it starts
		// hidden.
		controller.tutorial = New("Tutorial", play);
		controller.tutorial.SetActive(false);
		gui.nitroIconName = "icon_nitro";
		gui.magnetIconName = "icon_magnet";
		gui.multScoreIconName = "icon_x2";
		gui.impulseIconName = "icon_impulse";
		gui.shieldIconName = "icon_shield";
		// Each power-up gets a bright foreground colour and a darker background colour.
		gui.nitroColorFore = new Color32(255, 140, 0, 255);
		gui.nitroColorBack = new Color32(120, 60, 0, 255);
		gui.magnetColorFore = new Color32(230, 30, 30, 255);
		gui.magnetColorBack = new Color32(110, 10, 10, 255);
		gui.multScoreColorFore = new Color32(255, 220, 0, 255);
		gui.multScoreColorBack = new Color32(120, 100, 0, 255);
		gui.impulseColorFore = new Color32(0, 160, 255, 255);
		gui.impulseColorBack = new Color32(0, 70, 120, 255);
		gui.shieldColorFore = new Color32(80, 220, 80, 255);
		gui.shieldColorBack = new Color32(30, 100, 30, 255);
		gui.newHighScoreColor = new Color32(255, 200, 0, 255);

		// Save me, score.
		Put(gui, saveMe, "saveMeCountDown", "saveMeCountDownText", "saveMeTotalBills", "saveMeCostBills", "saveMeHighscore", "saveMeVideo");
		Anchor(gui, "saveMeHighscore", 0, -0.25f);
		Put(gui, score, "finalScore", "highScore", "finalCoins", "finalBills");
	}
}
