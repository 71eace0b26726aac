/*
 * Unit for novel text requests: it asserts that a label is assigned, leaves both request hooks
 * empty, and has helpers to show or hide the assigned gameObject field and start its animation.
 */
using UnityEngine;
using LitJson;

//-----------------------------------------------
// ノベルリクエスト処理.
//-----------------------------------------------

/**
 * API通信用のUnit基底クラス.
 * このクラスを継承させて使います.
 */
public class TextRequestController : RequestBase
{
	public GameObject			gameObject;
	public UILabel				label;
	public UISimpleAnimation	anime;
	public int			viewMax;

	//=========================================================================
	// unity event.
	//=========================================================================
	protected override void Start() {
		Utility.ASSERT_MESS (label != null, "InValidParam SetParameter");
	}

	/**
	 * API通信前の処理.
	 * @param request 通信パラメータ
	 */
	public override void PreRequest(ApiRequest request)
	{
	}

	/**
	 * API通信後の処理.
	 */
	public override void OnRequestCompleted()
	{
	}

	protected override void Update() {
		base.Update();
	}

	protected void SetActive(bool enable) {
		if (gameObject) {
			gameObject.SetActive (enable);
		}
	}

	protected void PlayAnime() {
		// Play starts only when an animation is set and not already playing, so repeated calls do
		// not restart it.
		if (anime != null && !anime.IsPlay ()) {
			anime.Play ();
		}
	}
}
