/*
 * Shows a named button as locked or unlocked through its UIButtonSelector and keeps that state in
 * PlayerPrefs, under a fixed prefix plus the GameObject's name. A missing key counts as unlocked.
 * The static SetState saves the value and refreshes the live object when one with that name
 * exists.
 */
using UnityEngine;

public class TutorialLock : MonoBehaviour
{
	// キー名
	private const string DATA_PREFIX = "glLock4@";

	void Awake()
	{
		UpdateState();
	}

	public void UpdateState()
	{
		int active = PlayerPrefs.GetInt(DATA_PREFIX + this.name, 1);
		SetState(active == 1);
	}

	public static void SetState(string name, bool state)
	{
		PlayerPrefs.SetInt(DATA_PREFIX + name, state ? 1 : 0);
		PlayerPrefs.Save();
		
		GameObject go = GameObject.Find(name);
		if(go)
		{
			TutorialLock lockData = go.GetComponent<TutorialLock>();
			if(lockData)
			{
				lockData.SetState(state);
			}
		}
	}

	private void SetState(bool state)
	{
		UIButtonSelector selector = this.GetComponent<UIButtonSelector>();
		if(selector)
		{
			selector.SetActive(state ? "on" : "off");
			selector.SetDeActive(state ? "off" : "on");
			
			if(state)
			{
				// Unlocking also activates any NewBadge under the "on" child.
				NewBadge badge = selector.GetGameObject("on").GetComponentInChildren<NewBadge>();
				if(badge)
				{
					badge.Activate ();
				}
			}
		}
	}
}
