using UnityEngine;

public class Fes1stRivalEntry : MonoBehaviour
{
	public Fes1stBattleTopUnit battleTop;

	public int rivalID;
	public string name;
	public int love;

	public AvatarIconController icon;

	void Start()
	{
		transform.Find("Love").GetComponent<UILabel>().text = love.ToString();
		transform.Find("Name").GetComponent<UILabel>().text = name;
	}

	public void setRival()
	{
		Fes1stBattleTopUnit.rivalId = rivalID;
		// The name was built with the さん suffix, which is cut here.
		Fes1stBattleTopUnit.rivalName = Utility.CutTail(name, 2);
		Fes1stBattleTopUnit.rivalLove = love;

		battleTop.OnRivalSelect();
	}
}
