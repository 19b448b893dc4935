/*
 * Randomizes the animator speed and deactivates the object when activeAnim returns true.
 */
using UnityEngine;

public class RandomJumpingBuilding : MonoBehaviour {

	private Animator anim;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator> ();

		anim.speed = Random.Range (0.8f, 1.2f);

		if (activeAnim ())
		{
			gameObject.SetActive (false);
		}
		else
		{
			gameObject.SetActive (true);
		}
	}
	
	public bool activeAnim()
	{
		// The integer range gives 0–8, so four in nine return true.
		float n = Random.Range (0, 9);

		if (n < 5)
			return false;

		return true;
	}
}
