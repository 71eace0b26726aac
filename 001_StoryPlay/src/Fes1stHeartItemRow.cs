/*
 * Holds the fixed item slots of one shop row and returns a slot by index, or null when the array
 * or slot is absent.
 */
using UnityEngine;

public class Fes1stHeartItemRow : MonoBehaviour
{
	/// <summary>
	/// 一行に対して、Nつずつ表示する数
	/// </summary>
	public static int ItemCount = 3;

	[SerializeField]
	private Fes1stHeartItem[] heartItem;

	public Fes1stHeartItem GetItem(int index)
	{
		if (heartItem == null)
		{
			return null;
		}
		
		if (heartItem.Length <= index)
		{
			return null;
		}

		return heartItem[index];
	}
}
