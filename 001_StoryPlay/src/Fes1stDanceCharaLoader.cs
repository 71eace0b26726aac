/*
 * Loads the dance character's asset bundle after the character request completes and applies its
 * atlas to this object's sprites. OnRequestCompleted starts loadAssetBundle from the waiting
 * state. If the bundle comes back at once, the atlas is set up immediately; otherwise Update waits
 * for AssetUtility to finish and then calls setupAtlas. isReady reports the Done state, and
 * OnDestroy releases the bundle.
 */
using UnityEngine;

public class Fes1stDanceCharaLoader : UnitBehaviour
{
	private enum Subtask
	{
		WaitingForCharacterGet,
		LoadingBundle,
		Done
	}

	private Fes1stDanceCharaLoader.Subtask subtask;

	private AssetUtility assetUtility;
	private string assetKey;
	private UIAtlas atlas;

	public override void PreRequest(ApiRequest request)
	{
		request.AddPreRequest("/user/character/get_character", null);
		base.PreRequest(request);
	}
    public override void OnRequestCompleted()
    {
        base.OnRequestCompleted();

        // Only a completion that arrives in the waiting state starts the load, so later
        // completions are ignored.
        if (subtask != Fes1stDanceCharaLoader.Subtask.WaitingForCharacterGet)
        {
            return;
        }
        loadAssetBundle();
    }

	protected override void Update()
	{
		base.Update();

		if (subtask != Fes1stDanceCharaLoader.Subtask.LoadingBundle)
		{
			return;
		}
		if (!assetUtility.IsDone(assetKey))
		{
		}
		else
		{
			setupAtlas();
		}
	}

	private void loadAssetBundle()
	{
		// Reuses an AssetUtility already on the object or adds one.
		assetUtility = (base.GetComponent<AssetUtility>() ?? base.gameObject.AddComponent<AssetUtility>());
		AssetBundle assetBundle;
		assetKey = assetUtility.LoadDanceCharacter(Fes1stCharactorManager.I.CharacterId, UserStatusManager.I.GetUserStatus(SaveData.I.UserID).danceStatus.dressFile, 1, out assetBundle);
		subtask = Fes1stDanceCharaLoader.Subtask.Done;
		// A null bundle means it is still loading, so Update takes over polling.
		if (assetBundle == null)
		{
			subtask = Fes1stDanceCharaLoader.Subtask.LoadingBundle;
		}
		if (subtask == Fes1stDanceCharaLoader.Subtask.Done)
		{
			setupAtlas();
		}
	}

	private void setupAtlas()
	{
		AssetBundle assetBundle = assetUtility.GetAssetBundle(assetKey);
		Utility.ASSERT_MESS(assetBundle != null, "InValidAccess");
		string spriteFolder = AssetUtility.CreateExternalSourceCharacterPath(Fes1stCharactorManager.I.CharacterId);
		this.atlas = AssetBundleUtility.LoadUIAtlasFromAssetBundle(assetBundle, spriteFolder, UserStatusManager.I.GetUserStatus(SaveData.I.UserID).danceStatus.dressFile);
		UISprite component = base.GetComponent<UISprite>();
		component.atlas = this.atlas;
		component.MakePixelPerfect();
		// Gives every direct child sprite the same atlas; children without a UISprite are skipped.
		foreach (Transform transform in base.transform)
		{
			component = transform.GetComponent<UISprite>();
			if (!(component == null))
			{
				component.atlas = this.atlas;
			}
		}
		component = base.GetComponent<UISprite>();
		Vector3 localPosition = component.transform.localPosition;
		component.pivot = UIWidget.Pivot.Center;
		// Records how far switching to a centre pivot moved the parent, then moves each child
		// sprite back by that amount so the children keep their placement.
		Vector3 vector = component.transform.localPosition - localPosition;
		foreach (Transform transform2 in base.transform)
		{
			component = transform2.GetComponent<UISprite>();
			if (!(component == null))
			{
				component.transform.localPosition = component.transform.localPosition - vector;
			}
		}
		this.subtask = Fes1stDanceCharaLoader.Subtask.Done;
	}

	public bool isReady()
	{
		return this.subtask == Fes1stDanceCharaLoader.Subtask.Done;
	}

	protected override void OnDestroy()
	{
		if (this.assetUtility)
		{
			this.assetUtility.UnloadAssetBundle(this.assetKey, false);
		}
		base.OnDestroy();
	}
}
