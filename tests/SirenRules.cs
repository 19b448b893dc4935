/*
 * Checks when police sirens sound: a disabled follower siren still plays during the start
 * animation, but disabled sirens stay silent once the run is live.
 */
using UnityEngine;
using Xunit;

public class SirenRules : SceneTest
{
	[Fact]
	public void DisabledSirensStayQuietExceptTheFollowerDuringTheStartAnimation()
	{
		Start();
		PoliceSiren follower = ShopCharacter.instance.enemyFollow.transform.Find("Siren").GetComponent<PoliceSiren>();
		PoliceSiren barricade = Siren("Barricade");
		follower.enable = barricade.enable = false;
		GUICallbacks.instance.OnClickPlay();
		Frames(66);
		Assert.True(follower.GetComponent<AudioSource>().isPlaying);
		Frames(240);
		Assert.True(GameController.instace.IsPlaying());
		Assert.False(follower.GetComponent<AudioSource>().isPlaying);
		Assert.False(barricade.GetComponent<AudioSource>().isPlaying);
		// Re-enabling starts the sound within one frame.
		barricade.enable = true;
		Frames(1);
		Assert.True(barricade.GetComponent<AudioSource>().isPlaying);
	}
}
