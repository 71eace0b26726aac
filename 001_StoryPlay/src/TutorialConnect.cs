/*
 * Scene controller whose overrides all just call the base SceneController, so it behaves exactly
 * like it under its own type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialConnect : SceneController {
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start() {
		base.Start();
	}

	protected override void Update() {
		base.Update();
	}

	protected override void PreRequest(ApiRequest request) {
		base.PreRequest(request);
	}

	protected override System.Collections.IEnumerator OnResultReceived(ApiRequest.ReceiveEvent e) {
		return base.OnResultReceived(e);
	}

	protected override void OnJsonParsed()
	{
		base.OnJsonParsed();
	}

}
