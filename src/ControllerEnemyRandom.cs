using UnityEngine;

/// <summary>
/// An enemy driving on the road by itself.
/// </summary>
public class ControllerEnemyRandom : MonoBehaviour
{
	public GameObject model;

	public GameObject GetModel()
	{
		return model;
	}

	/// <summary>
	/// Running while its model's animator is in the run state.
	/// </summary>
	public bool IsRunning()
	{
		return model.GetComponent<Animator>().GetBool("run");
	}
}
