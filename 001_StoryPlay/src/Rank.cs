/*
 * Plain record of a rank's ID, name, charm, new flag and bonus points.
 */
using UnityEngine;

public class Rank
{
	public int Id;
	public string Name;
	public int NewCharm;
	public bool IsNewRank;
	public int BonusPoint;
}
