/*
 * Shows a popup with a character's still image for one stage and, from its button, starts a story
 * scenario. The owner sets CharacterId, calls SetStageId and sets ScriptId before calling Open.
 * Open plays the start animation and, while the texture is still empty, starts an asset-bundle
 * load; OnLoadTexture polls that load's key each frame and then places the texture. OnEcstasyBtn
 * passes ScriptId to ExecScript, which stores the story parameters as JSON in PermanentMemory
 * under "Story", blocks further taps and fades out to the Story scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Fes1stCharaSelectDetailStoryDetailPopup : MonoBehaviour {

	public UITexture uiTexture;
	private UIStartEndAnimation uiAnime;
	private AssetUtility assetUtility;
	private string assetKey;
	private int stageId;
	private int characterId;
	private string scriptId;

	/// <summary>
	/// ストーリー立ち絵画像
	/// </summary>
	public int CharacterId {
		set {
			characterId = value;
		}
	}

	/// <summary>
	/// ストーリースクリプト
	/// </summary>
	public string ScriptId {
		set {
			scriptId = value;
		}
	}

	public void Awake()
	{
		// Each popup builds its own host object for the AssetUtility that tracks its bundle load.
		GameObject controllerObj = new GameObject();
		assetUtility = controllerObj.AddComponent<AssetUtility>();
		
		// Starting from a null texture is what makes the first Open start the load; later opens
		// reuse the texture already placed.
		uiTexture.mainTexture = null;
		
		uiAnime = this.GetComponent<UIStartEndAnimation>();
	}
	
	/// <summary>
	/// ステージ番号をセット
	/// </summary>
	public void SetStageId(int id)
	{
		stageId = id;
	}
	
	/// <summary>
	/// ポップアップを開く
	/// </summary>
	public void Open()
	{
		// The component is fetched again when still null, so Open works even if Awake has not
		// assigned it.
		if (uiAnime == null) uiAnime = this.GetComponent<UIStartEndAnimation>();
		GameUtility.PlayUIStartAnime(uiAnime);

		if (uiTexture.mainTexture == null) {
			AssetBundle bundle;
			int charaIdx = characterId;
			assetKey = this.assetUtility.LoadSelectCharacterStillUI(charaIdx, stageId, 1, out bundle);
			StartCoroutine(OnLoadTexture());
		}
	}

	public IEnumerator OnLoadTexture()
	{
		while (assetUtility.IsDone(assetKey) == false) {
			yield return null;
		}
		int characterIdx = characterId;
		string resourcePath = AssetUtility.CreateExternalSourceCharacterPath(characterIdx);

		// ここは立ち絵のクリア後のキャラ画像
		AssetBundle bundleClear = this.assetUtility.GetAssetBundle(assetKey);
		Utility.ASSERT_MESS(bundleClear != null, "InValidAccess");
		// With characterId 5 and stageId 12 this gives
		// character005_012_ui_select_hightlight_still, because D3 pads each number to three
		// digits.
		string charaClearId = string.Format("character{0:D3}_{1:D3}_ui_select_hightlight_still", characterIdx, stageId);
		Texture2D clearTex = AssetBundleUtility.LoadTextureFromAssetBundle(bundleClear, resourcePath, charaClearId, ".png");
		uiTexture.mainTexture = clearTex;
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void Close()
	{
		GameUtility.PlayUIEndAnime(uiAnime);
	}

	public void OnEcstasyBtn()
	{
		Debug.Log("OnEcstasyBtn");
		ExecScript(scriptId);
	}

	public void ExecScript(string scriptId)
	{
	    Dictionary<string, object> storyData = new Dictionary<string, object>();
		storyData.Add("vid", "0");
		storyData.Add("story_type", "1");
		storyData.Add("scenario_id", scriptId);
		storyData.Add("sheet_number", 1);

		storyData.Add("first_name", UserManager.I.Me.FirstName);
		storyData.Add("last_name", UserManager.I.Me.LastName);
		storyData.Add("return_view_name", "Fes1stCharaSelectDetail");

		/// storyデータ
		string storyArg = Util.MiniJson.Serialize(storyData);
		PermanentMemory.Singleton().Set("Story", storyArg);

		// 誤タップを防止する。
		GameObject obj = GameObject.Find("UI Root").gameObject;
		// Box colliders under UI Root are switched off before the fade starts, so no button
		// responds while the scene changes.
		GameUtility.SetEnableBoxCollider(obj, false);

		StartCoroutine(this.FadeNextScene(GameScene.EScene.Story));
	}

	private IEnumerator FadeNextScene(GameScene.EScene eScene)
	{
		// Waits for the 0.3-second fade-out to end, then loads the scene named after the enum
		// value; EScene.Story loads the scene "Story".
		FadeController.FadeOut(0.3f, false);
		while (FadeController.IsExecFade() == true) {
			yield return null;
		}

		Application.LoadLevel(eScene.ToString());
	}
}
