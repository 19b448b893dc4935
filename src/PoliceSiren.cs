/*
 * Drives a police siren each frame. While the player is within distOn, the parent item is a
 * barricade, or a following enemy is animating, it plays the audio source and cycles blue then red
 * brightness values; otherwise it zeroes both and stops the sound. Start caches the parent item,
 * the audio source and the optional enemy controllers, and sets the audio range, so it must run
 * before Update.
 */
using UnityEngine;

public class PoliceSiren : MonoBehaviour
{
	public GameObject blueLight;
	public GameObject redLight;
	[HideInInspector]
	public bool enable = true;
    /// <summary>
    /// The same radius is used for the player-distance check and as the audio source's maxDistance.
    /// </summary>
    private float distOn = 15;

	private AudioSource sirena;
	private Item item;

	private float maxBrightness;
	private float minBrightness;
	private float deltaBrightness;

	private float blueBrightness;
	private float redBrightness;

	/// <summary>
	/// blueOn picks which colour is animating, and lightUp says whether it is rising or falling.
	/// </summary>
	private bool blueOn;
	private bool lightUp;

	private ControllerEnemyRandom enemyRandom;
	private ControllerEnemyFollow enemyFollow;

	void Start()
	{
		deltaBrightness = .1f;

		maxBrightness = 1f;
		blueBrightness = redBrightness = minBrightness = 0;

		blueOn = true;
		lightUp = true;

		item = transform.GetComponentInParent<Item> ();

		sirena = transform.GetComponent<AudioSource>();
		sirena.maxDistance = distOn;

		enemyRandom = GetComponentInParent<ControllerEnemyRandom> ();
		enemyFollow = GetComponentInParent<ControllerEnemyFollow> ();
    }

	void Update()
	{
		if (SettingMaterial.instance != null)
		{
			Shader.SetGlobalFloat ("_Dist_Flare", SettingMaterial.instance.distance);
			Shader.SetGlobalVector ("_QOffset_Flare", SettingMaterial.instance.offset);
		}
		
		// By operator precedence, the following-enemy case is ORed outside the enable and
		// isPlaying checks, so it can keep the siren running on its own.
		if ( (enable && GameAttribute.gameAttribute.isPlaying) && ((item != null && item.typeItem == Item.TypeItem.Obstacle_Barricade) || (transform.position - GameController.instace.GetPlayerController ().transform.position).magnitude <= distOn) || ((IsEnemyFollow() && ShopCharacter.instance.IsEnemyAnimation())) )
		{
			if (!sirena.isPlaying)
			{
				sirena.pitch = 1;
				sirena.Play ();
			}
			else
			{
				// Pitch is lowered only while the sound is already playing, and it goes back to 1
				// only when playback restarts.
				if (IsEnemyRandom () && !enemyRandom.IsRunning ())
					sirena.pitch = -.5f;
			}

            // Each colour rises by 0.1 per frame up to 1, falls back to 0, then hands over to the
            // other colour.
            if(blueOn)
            {
                if (lightUp)
                {
                    if (blueBrightness < maxBrightness)
                        blueBrightness += deltaBrightness;
                    else
                    {
                        lightUp = false;
                    }
                }
                else
                {
                    if(blueBrightness > minBrightness)
                        blueBrightness -= deltaBrightness;
                    else
                    {
                        lightUp = true;
                        blueOn = false;
                    }
                }
            }
            else
            {
                if(lightUp)
                {
                    if (redBrightness < maxBrightness)
                        redBrightness += deltaBrightness;
                    else
                    {
                        lightUp = false;
                    }
                }
                else
                {
                    if (redBrightness > minBrightness)
                        redBrightness -= deltaBrightness;
                    else
                    {
                        lightUp = true;
                        blueOn = true;
                    }
                }
            }
        }
		else
		{
			blueBrightness = redBrightness = 0;

            if (sirena.isPlaying)
            {
                sirena.Stop();    
            }

		}
	}

	bool IsEnemyRandom()
	{
		return (enemyRandom != null);
	}

	bool IsEnemyFollow ()
	{
		return enemyFollow != null;
	}
}
