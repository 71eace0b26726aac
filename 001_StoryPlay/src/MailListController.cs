/*
 * Keeps a grid of mail rows cloned from a hidden template. emptyGrid removes all rows. addEntry
 * clones the template, copies the given data onto a new Entry component and fills its Date, Title
 * and From labels. Each change repositions the grid, and the reposition callback resets the parent
 * scroll view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public class MailListController : MonoBehaviour
{
	public GameObject defaultEntry;
	public UIGrid grid;
	
	void Awake()
	{
		defaultEntry.SetActive(false);
		grid.onReposition = delegate {
			grid.transform.parent.GetComponent<UIScrollView> ().ResetPosition ();
		};
	}

	public void emptyGrid()
	{
		// Children are collected first, then detached and destroyed. Because Destroy takes effect
		// at frame end, detaching keeps the old rows out of the Reposition that follows in
		// addEntry.
		List<GameObject> children = new List<GameObject>();
		foreach (Transform tr in grid.transform)
		{
			children.Add(tr.gameObject);
		}

		foreach (GameObject item in children)
		{
			item.transform.parent = null;
			Destroy (item);
		}
	}

	public void addEntry(Entry entry)
	{
		GameObject obj = Instantiate(defaultEntry) as GameObject;
		obj.name = "ID_" + entry.id;
		obj.transform.parent = grid.transform;
		obj.transform.localScale = new Vector3(1,1,1);
		obj.SetActive(true);
		// This Entry is what MailListItem reads from its parent when the row is tapped.
		Entry entryScript = obj.AddComponent<Entry>();

		entryScript.copyFrom(entry);
		entryScript.updateValues();

		grid.Reposition();
	}

	public void removeEntry(GameObject entry)
	{
		NGUITools.Destroy(entry);
		grid.Reposition();
	}

	public class Entry : MonoBehaviour
	{
		public int id;
		public DateTime sentDate;
		public string title;
		public string from;
		public string body;

		public void copyFrom(Entry src)
		{
			// Copies every public field the source's type exposes by reflection, so new public
			// fields need no change here.
			FieldInfo[] fields = src.GetType().GetFields();
			foreach(var field in fields)
			{
				field.SetValue(this, field.GetValue(src));
			}
		}
		
		public void updateValues()
		{
			UILabel label = this.transform.Find ( "Date" ).GetComponent<UILabel>();
			label.text = string.Format("通信日時：{0:yyyy/MM/dd HH:mm}", this.sentDate);

			label = this.transform.Find ( "Title" ).GetComponent<UILabel>();
			label.text = Utility.SearchAndReplaceTokens (string.Format("Title: {0}", this.title));

			label = this.transform.Find ( "From" ).GetComponent<UILabel>();
			label.text = Utility.SearchAndReplaceTokens (string.Format("From：{0}", this.from));
		}
	}
}
