/*
 * Open plays the start animation and, while no texture is set, loads the highlight still through a
 * private AssetUtility; a coroutine assigns the texture once the bundle is ready. The sweet and
 * ecstasy buttons look up the stage's route data by stageId and pass its script file to
 * ExecScript. ExecScript stores a JSON story request in PermanentMemory under Story, disables the
 * UI colliders and fades out before loading the Story scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Popup that shows a stage's highlight still. It can also start the sweet or ecstasy story script
/// for that stage.
/// </summary>
public class StoryDetailPopupController : MonoBehaviour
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

        // Cleared so that only the first Open starts a load; later Opens reuse the texture.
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
            assetKey = assetUtility.LoadSelectCharacterStillUI(characterIdx, stageId, 1, out bundleClear);

            StartCoroutine(OnLoadTexture());
        }
	}

    public IEnumerator OnLoadTexture()
    {
        while (!assetUtility.IsDone(assetKey))
        {
            yield return null;
        }

        int characterIdx = CharacterSelectManager.I.SelectId;
        string resourcePath = AssetUtility.CreateExternalSourceCharacterPath(characterIdx);
        AssetBundle bundleClear = assetUtility.GetAssetBundle(assetKey);
        Utility.ASSERT_MESS(bundleClear != null, "InValidAccess");

        Texture2D clearTex = null;
        // Index 5 and stage 1 give character005_001_ui_select_hightlight_still, loaded as a png
        // from the character's resource path.
        string charaClearId = string.Format("character{0:D3}_{1:D3}_ui_select_hightlight_still", characterIdx, stageId);
        clearTex = AssetBundleUtility.LoadTextureFromAssetBundle(bundleClear, resourcePath, charaClearId, ".png");
        uiTexture.mainTexture = clearTex;
	}

	public void Close()
	{
		GameUtility.PlayUIEndAnime(uiAnime);
	}

    public void OnSweetBtn()
    {
        Debug.Log("OnSweetBtn");

        int characterIdx = CharacterSelectManager.I.SelectId;
        int stageCount = StoryRouteManager.I.GetStageCount(characterIdx);
        // The assert checks only the character's stage count; the data read below uses stageId as
        // set by SetStageId.
        Utility.ASSERT(stageCount > 0);
        {
            StoryRouteData routeData = StoryRouteManager.I.GetStageData(characterIdx, stageId);
            ExecScript(routeData.sweet_script_file);
        }
    }

    public void OnEcstasyBtn()
    {
        Debug.Log("OnEcstasyBtn");

        int characterIdx = CharacterSelectManager.I.SelectId;
        int stageCount = StoryRouteManager.I.GetStageCount(characterIdx);
        Utility.ASSERT(stageCount > 0);
        {
            StoryRouteData routeData = StoryRouteManager.I.GetStageData(characterIdx, stageId);
            ExecScript(routeData.ecstasy_script_file);
        }
    }

    public void ExecScript(string scriptId)
    {
        // The request is serialized to JSON and stored under the PermanentMemory key Story before
        // the scene change starts.
        var request = new Dictionary<string, object>();

        request["vid"] = "0";
        request["story_type"] = "1";
        request["scenario_id"] = scriptId;
        request["sheet_number"] = 1;

        request["first_name"] = UserManager.I.Me.FirstName;
        request["last_name"] = UserManager.I.Me.LastName;

        request["return_view_name"] = "CharaSelectDetail";

        string requestBody = Util.MiniJson.Serialize(request);
        PermanentMemory.Singleton().Set("Story", requestBody);

        GameObject uiRootObj = GameObject.Find("UI Root").gameObject;
        // Disabling every box collider under UI Root blocks further taps during the fade, so a
        // second script cannot be started.
        GameUtility.SetEnableBoxCollider(uiRootObj, false);

        StartCoroutine(FadeNextScene(GameScene.EScene.Story));
    }

    private IEnumerator FadeNextScene(GameScene.EScene eScene)
    {
        // The level loads only after the 0.3 second fade-out has finished.
        FadeController.FadeOut(0.3f, false);
        while (FadeController.IsExecFade())
        {
            yield return null;
        }

        // Application.LoadLevel loads by name, so the scene name must match the EScene member
        // name, which here is Story.
        Application.LoadLevel(eScene.ToString());
    }
}
