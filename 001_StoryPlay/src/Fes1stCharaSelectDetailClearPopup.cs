using UnityEngine;
using System.Collections;

/// <summary>
/// Popup that shows the clear still of a route's stage. The still is loaded on the first Open and
/// reused afterwards.
/// </summary>
public class Fes1stCharaSelectDetailClearPopup : MonoBehaviour {

	public UITexture uiTexture;
	private UIStartEndAnimation uiAnime;
	private AssetUtility assetUtility;
	private string assetKey;
	private int stageId;
	private int characterId;

	/// <summary>
	/// クリア画像のキャラクター
	/// </summary>
	public int CharacterId {
		set {
			characterId = value;
		}
	}

	public void Awake()
	{
		GameObject controllerObj = new GameObject();
		assetUtility = controllerObj.AddComponent<AssetUtility>();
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
		if (uiAnime == null) uiAnime = this.GetComponent<UIStartEndAnimation>();
		GameUtility.PlayUIStartAnime(uiAnime);

		if (uiTexture.mainTexture == null) {
			AssetBundle bundle;
			assetKey = this.assetUtility.LoadSelectCharacterClearStillUI(characterId, stageId, 1, out bundle);
			StartCoroutine(OnLoadTexture());
		}
	}

	public IEnumerator OnLoadTexture()
	{
		while (assetUtility.IsDone(assetKey) == false) {
			yield return null;
		}
		string resourcePath = AssetUtility.CreateExternalSourceCharacterPath(characterId);
		AssetBundle bundleClear = this.assetUtility.GetAssetBundle(assetKey);
		Utility.ASSERT_MESS(bundleClear != null, "InValidAccess");
		// e.g. character 5, stage 1 gives "character005_001_ui_select_clear_still".
		string charaClearId = string.Format("character{0:D3}_{1:D3}_ui_select_clear_still", characterId, stageId);
		uiTexture.mainTexture = AssetBundleUtility.LoadTextureFromAssetBundle(bundleClear, resourcePath, charaClearId, ".png");
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void Close()
	{
		GameUtility.PlayUIEndAnime(uiAnime);
	}
}
