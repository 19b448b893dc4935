using UnityEngine;

/// <summary>
/// The game camera; the shop and the race start animation move it through instace.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	public static CameraFollow instace;

	void Awake()
	{
		instace = this;
	}
}
