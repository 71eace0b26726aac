/*
 * One row of the rival list: Start writes love and name into the child labels. setRival copies the
 * row into BattleTopController's static rival fields, with CutTail applied to the name, then calls
 * OnRivalSelect to redraw.
 */
using UnityEngine;

public class RivalEntry : MonoBehaviour
{
	public BattleTopController battleTop;
	
	public string rivalID;
	public string name;
	public int love;
	
	public AvatarIconController icon;
	
	void Start ()
    {
		UILabel loveTxt = transform.Find("Love").GetComponent<UILabel>();
		loveTxt.text = love.ToString();
		UILabel nameTxt = transform.Find("Name").GetComponent<UILabel>();
		nameTxt.text = name;
	}
	
	public void setRival()
    {
		BattleTopController.rivalId = rivalID;
		BattleTopController.rivalName = Utility.CutTail(name, 2);
		BattleTopController.rivalLove = love;

        battleTop.OnRivalSelect();
	}
}
