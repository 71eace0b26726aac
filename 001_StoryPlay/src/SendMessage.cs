/*
 * When CbAction runs, it calls act with the number and string lists, then itemAct with sendItem,
 * skipping any delegate that is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SendMessage : MonoBehaviour
{
	public Action<List<int>, List<string>> act;
	public Action<GachaManager.ItemData> itemAct;

	public List<int> sendNumList;
	public List<string> sendStringList;
	public GachaManager.ItemData sendItem;

	public void CbAction()
	{
		if (act != null)
		{
			act(sendNumList, sendStringList);
		}

		if (itemAct != null)
		{
			itemAct(sendItem);
		}
	}
}
