using UnityEngine;
using System;

public class TutorialSelectStory : UnitBehaviour {
	// Use this for initialization
	protected override void Start () {
		// Takes the scene's selector dialog as a child of this object. This relies on that exact
		// UI path existing.
		GameObject obj = GameObject.Find("UI Root/camera_ngui/Center/selector_dialog");
		GameUtility.AddChild(gameObject, obj);
		
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}
	
	public void OnOkButton()
	{
		UnityEngine.Object.Destroy(gameObject);
	}
}
