using UnityEngine;

/// <summary>
/// A thing placed on the road.
/// </summary>
public class Item : MonoBehaviour
{
	public enum TypeItem { Obstacle_Barricade };

	public TypeItem typeItem;
}
