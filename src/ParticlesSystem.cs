using UnityEngine;

/// <summary>
/// A rider's particle effects.
/// </summary>
public class ParticlesSystem : MonoBehaviour
{
	public GameObject derrapeInicial;

	public void EnableDerrapeInicial()
	{
		derrapeInicial.SetActive(true);
	}
}
