using UnityEngine;

/// <summary>
/// The enemy that chases the rider.
/// </summary>
public class ControllerEnemyFollow : MonoBehaviour
{
	public GameObject model;

	public GameObject GetModel()
	{
		return model;
	}
}
