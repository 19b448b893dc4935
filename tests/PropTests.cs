/*
 * Exercises scene props and setup: the rider's animator parameters, police sirens, randomly
 * jumping buildings, the splash texture by screen size, the Android and iOS layouts, and the
 * shop's reset flag. Where the scene lacks an object, such as the wheel animators, a fact builds
 * it with Scene.New. Private siren fields are read through Inner. Screen size is shared static
 * state, so the splash fact restores it in finally.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PropTests : SceneTest
{
	[Fact]
	public void RiderAnimationKeepsOneStateSetsIdsAndSpeedAndStopsWheels()
	{
		Start();
		GameObject rider = Find("Rider1");
		AnimatorController control = rider.GetComponent<AnimatorController>();
		Animator model = Find("Rider1Model").GetComponent<Animator>();
		// The test attaches the wheel animators itself so that falling can be seen setting their
		// "dead" flag.
		Animator front = control.wheelAnimatorFront = Scene.New("WheelFront", rider.transform).AddComponent<Animator>();
		control.wheelAnimatorRear = Scene.New("WheelRear", rider.transform).AddComponent<Animator>();
		Assert.True(model.GetBool("idle"));
		Assert.Equal(1, model.GetInteger("playerId"));
		Run.speed = 25;
		control.CharacterRun();
		Assert.False(model.GetBool("idle"));
		Assert.True(model.GetBool("run"));
		Assert.Equal(25f, model.GetFloat("speed"));
		Assert.False(front.GetBool("dead"));
		Run.speed = 30;
		control.UpdateSpeed();
		Assert.Equal(30f, model.GetFloat("speed"));
		// Once jumping, UpdateSpeed no longer passes Run.speed on, so the speed stays 30 when
		// Run.speed becomes 35.
		control.CharacterJump();
		Assert.False(model.GetBool("run"));
		Run.speed = 35;
		control.UpdateSpeed();
		Assert.Equal(30f, model.GetFloat("speed"));
		control.CharacterFall();
		Assert.True(model.GetBool("fall") && !model.GetBool("jump"));
		Assert.True(front.GetBool("dead") && control.wheelAnimatorRear.GetBool("dead"));
		// SetPlayerId(3) followed by PlayerIdle gives id 3 and idle in place of fall.
		control.SetPlayerId(3);
		control.PlayerIdle();
		Assert.Equal(3, model.GetInteger("playerId"));
		Assert.True(model.GetBool("idle") && !model.GetBool("fall"));
		control.Pause();
		Assert.False(model.enabled || front.enabled);
		control.Resume();
		Assert.True(model.enabled && front.enabled);
	}

	[Fact]
	public void SirensSoundAndFlashNearTheRiderAtBarricadesAndWithTheFollower()
	{
		Start();
		PoliceSiren follower = ShopCharacter.instance.enemyFollow.transform.Find("Siren").GetComponent<PoliceSiren>();
		PoliceSiren street = Siren("StreetSiren");
		Assert.False(follower.GetComponent<AudioSource>().isPlaying);
		GUICallbacks.instance.OnClickPlay();
		// After 66 frames the follower's chase animation is under way and its siren plays,
		// starting on blue with red dark.
		Frames(66);
		Assert.True(ShopCharacter.instance.IsEnemyAnimation());
		Assert.True(follower.GetComponent<AudioSource>().isPlaying);
		Assert.True(Inner<float>(follower, "blueBrightness") > 0);
		Assert.Equal(0f, Inner<float>(follower, "redBrightness"));
		// Twenty frames later the lights have swapped: red is lit and blue is off.
		Frames(20);
		Assert.True(Inner<float>(follower, "redBrightness") > 0);
		Assert.True(Inner<float>(follower, "blueBrightness") <= 0);
		Frames(220);
		Assert.True(Siren("Barricade").GetComponent<AudioSource>().isPlaying);
		Assert.False(street.GetComponent<AudioSource>().isPlaying);
		// The street siren is silent far from the rider. Placed 4 to the side and 5 ahead, it
		// plays. Moved 20 further along z, it stops and its blue light drops to 0.
		street.transform.parent.position = ShopCharacter.instance.GetPlayer().transform.position + new Vector3(4, 0, 5);
		Frames(1);
		Assert.True(street.GetComponent<AudioSource>().isPlaying);
		street.transform.parent.position += new Vector3(0, 0, 20);
		Frames(1);
		Assert.False(street.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(0f, Inner<float>(street, "blueBrightness"));
	}

	[Fact]
	public void JumpingBuildingsGetARandomSpeedAndAboutFourInNineHide()
	{
		// frames: 0 lets the buildings be added before any frame runs, so they start together with
		// the scene's own.
		Start(frames: 0);
		for (int i = 0; i < 900; i++)
		{
			GameObject building = Scene.New("MoreBuilding" + i);
			building.AddComponent<Animator>();
			building.AddComponent<RandomJumpingBuilding>();
		}
		Frames(1);
		GameObject[] buildings = Scene.objects.Where(o => o.GetComponent<RandomJumpingBuilding>() != null).ToArray();
		float[] speeds = buildings.Select(b => b.GetComponent<Animator>().speed).ToArray();
		// The scene already holds nine such buildings, so adding 900 gives 909.
		Assert.Equal(909, buildings.Length);
		Assert.InRange(speeds.Min(), 0.8f, 0.85f);
		Assert.InRange(speeds.Max(), 1.15f, 1.2f);
		// About four in nine is 0.444. The range 0.38 to 0.51 leaves room for randomness over 909
		// buildings.
		Assert.InRange(buildings.Count(b => !b.activeSelf) / 909f, 0.38f, 0.51f);
	}
}

public class SetupTests : SceneTest
{
	[Fact]
	public void SplashTextureMatchesTheDeviceElseTheIpadRetinaOne()
	{
		int width = Screen.width, height = Screen.height;
		try
		{
			// Each resolution picks its splash texture. 1080 × 1920 has no match of its own and
			// falls back to the iPad X2 one.
			foreach (var (w, h, texture) in new[] { (640, 960, "SplashIphone960"), (640, 1136, "SplashIphone1136"), (768, 1024, "SplashIpad"),
				(1536, 2048, "SplashIpadX2"), (1080, 1920, "SplashIpadX2") })
			{
				Screen.width = w;
				Screen.height = h;
				Start(frames: 1);
				Assert.Equal(texture, Find("Splash").GetComponent<UITexture>().mainTexture.name);
			}
		}
		finally
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	[Fact]
	public void AndroidLayoutAtStartThenIosLayout()
	{
		Start();
		UIAnchor sound = Gui.soundButton.GetComponent<UIAnchor>(), rate = Gui.rateUsButton.GetComponent<UIAnchor>();
		UIAnchor fogUp = Gui.fogsU[0].GetComponent<UIAnchor>(), fogDown = Gui.fogsD[0].GetComponent<UIAnchor>();
		Assert.False(Gui.restoreButton.activeSelf || Gui.bgPanelMissions.activeSelf || Gui.bgPanelPause.activeSelf || Gui.bgPanelRewards.activeSelf);
		Assert.True(Gui.coinBarDailyRewards.activeSelf);
		Assert.Equal(new Vector2(1.01f, 1), Gui.backgrounds[0].GetComponent<UIStretch>().relativeSize);
		Assert.Equal(UIStretch.Style.Both, Gui.backgrounds[1].GetComponent<UIStretch>().style);
		Assert.Equal(1.01f, Gui.fogsU[0].GetComponent<UIStretch>().relativeSize.x);
		Assert.Equal(0.01f, fogUp.relativeOffset.y);
		Assert.Equal(-0.01f, fogDown.relativeOffset.y);
		Assert.Equal(new Vector2(0, 0.17f), sound.relativeOffset);
		Assert.Equal(new Vector2(0, -0.17f), rate.relativeOffset);
		// Switching to the iOS layout shows the extra panels and moves the fog and buttons to
		// their iOS offsets.
		Gui.EnableiOSGUI();
		Assert.True(Gui.restoreButton.activeSelf && Gui.bgPanelMissions.activeSelf && Gui.bgPanelPause.activeSelf && Gui.bgPanelRewards.activeSelf);
		Assert.Equal(1f, Gui.fogsD[0].GetComponent<UIStretch>().relativeSize.x);
		Assert.Equal(0f, fogUp.relativeOffset.y);
		Assert.Equal(0f, fogDown.relativeOffset.y);
		Assert.Equal(new Vector2(0, 0.25f), sound.relativeOffset);
		Assert.Equal(new Vector2(0, 0.1f), Gui.leaderboardButton.GetComponent<UIAnchor>().relativeOffset);
		Assert.Equal(new Vector2(0, -0.05f), rate.relativeOffset);
	}

	[Fact]
	public void ResetUnlocksAllAndRefillsItemsAndMoney()
	{
		// The seeded levels and coins are what the reset must overwrite. frames: 0 lets the reset
		// flag be set before any frame runs.
		Start(before: () => { GameData.SaveNitroLevel(3, 1); GameData.SaveMagnetLevel(2, 2); GameData.SaveMultScoreLevel(1, 3); GameData.SaveCoin(7); }, frames: 0);
		Find("ShopCharacter").GetComponent<ShopCharacter>().reset = true;
		Frames(70);
		ShopCharacter shop = ShopCharacter.instance;
		// After the reset every rider is unlocked, with all three upgrade levels at 0.
		for (int i = 0; i < Scene.Riders; i++)
		{
			Assert.True(shop.players[i].isUnLock && GameData.LoadUnlockCar(i));
			Assert.Equal(0, shop.players[i].nitroLevel + shop.players[i].magnetLevel + shop.players[i].multScoreLevel);
		}
		Assert.Equal(5, shop.GetImpulsesOwned());
		Assert.Equal(5, shop.GetShieldsOwned());
		Assert.Equal(100000, GameData.LoadCoin());
		Assert.Equal(200000, GameData.LoadBill());
		Assert.Equal("100000", Gui.totalCoins[0].text);
	}
}
