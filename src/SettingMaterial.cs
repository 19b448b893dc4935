using UnityEngine;

/// <summary>
/// The curved-world values that the materials read from the global shader properties.
/// </summary>
public class SettingMaterial : MonoBehaviour
{
	public static SettingMaterial instance;

	public float distance;
	public Vector4 offset;

	void Awake()
	{
		instance = this;
	}
}
