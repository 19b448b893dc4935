using UnityEngine;

/// <summary>
/// Prepares the road patterns while the loading screen shows, one pattern per frame.
/// </summary>
public class PatternSystem : MonoBehaviour
{
	public static PatternSystem instance;

	public GameObject[] patterns;
	private int patternsLoaded = 0;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if (!GetLoadingComplete())
		{
			// A prepared pattern waits hidden until the road needs it.
			patterns[patternsLoaded].SetActive(false);
			patternsLoaded++;
		}
	}

	public float GetLoadingPercent()
	{
		return patterns.Length == 0 ? 100f : patternsLoaded * 100f / patterns.Length;
	}

	public bool GetLoadingComplete()
	{
		return patternsLoaded >= patterns.Length;
	}
}
