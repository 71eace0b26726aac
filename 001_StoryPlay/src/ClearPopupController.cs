/*
 * Popup that shows the clear still of one stage for the selected character. Open plays the start
 * animation and, while no texture is set, loads the still through its own AssetUtility. A
 * coroutine polls that load and assigns the texture, and Close plays the end animation.
 */
using UnityEngine;
using System.Collections;

public class ClearPopupController : MonoBehaviour
{
    AssetUtility assetUtility = null;
    string assetKey = null;

    public UITexture uiTexture = null;
    public int stageId = 0;

	UIStartEndAnimation	uiAnime = null;

    public void Awake()
    {
        GameObject assetRoot = new GameObject();
        assetUtility = assetRoot.AddComponent<AssetUtility>();

        // Cleared so the first Open finds no texture and starts the load; later Opens keep the
        // texture already set.
        uiTexture.mainTexture = null;

        uiAnime = GetComponent<UIStartEndAnimation>();
    }

    public void SetStageId(int id)
    {
        stageId = id;
    }

    public void Open()
    {
        if(uiAnime == null)
        {
            uiAnime = GetComponent<UIStartEndAnimation>();
        }

		GameUtility.PlayUIStartAnime(uiAnime);

        if (uiTexture.mainTexture == null)
        {
            int characterIdx = CharacterSelectManager.I.SelectId;
            AssetBundle bundleClear;
            assetKey = assetUtility.LoadSelectCharacterClearStillUI(characterIdx, stageId, 1, out bundleClear);

            StartCoroutine(OnLoadTexture());
        }
	}

    public IEnumerator OnLoadTexture()
    {
        // Waits one frame at a time until the bundle load for assetKey is done.
        while (!assetUtility.IsDone(assetKey))
        {
            yield return null;
        }

        int characterIdx = CharacterSelectManager.I.SelectId;
        string resourcePath = AssetUtility.CreateExternalSourceCharacterPath(characterIdx);
        AssetBundle bundleClear = assetUtility.GetAssetBundle(assetKey);
        Utility.ASSERT_MESS(bundleClear != null, "InValidAccess");

        Texture2D clearTex = null;
        // Index 5 and stage 1 give character005_001_ui_select_clear_still, loaded as a png from
        // the character's resource path.
        string charaClearId = string.Format("character{0:D3}_{1:D3}_ui_select_clear_still", characterIdx, stageId);
        clearTex = AssetBundleUtility.LoadTextureFromAssetBundle(bundleClear, resourcePath, charaClearId, ".png");
        uiTexture.mainTexture = clearTex;
	}

	public void Close()
	{
		GameUtility.PlayUIEndAnime(uiAnime);
	}
}
