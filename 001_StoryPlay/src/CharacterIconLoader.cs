/*
 * Loads a character's header icon from an asset bundle into a UITexture over several frames.
 * LoadTexture resets the loader, creates a helper object carrying AssetUtility, and starts a state
 * machine that Update advances each frame. The states request the bundle, poll until it is ready
 * if it was not returned at once, load the texture, then idle.
 */
using UnityEngine;

public class CharacterIconLoader : MonoBehaviour
{
    enum ESubTask
	{
		ESubTaskNone = 0,
		ESubTaskLoadAssetBundle,
		ESubTaskLoadAssetBundleEnd,
		ESubTaskInit,
        ESubTaskUpdate,

		ESubTaskNum,
	}

	ESubTask			eSubTask			= ESubTask.ESubTaskNone;

	GameObject			assetUtilityObj   	= null;
	AssetUtility		assetUtility		= null;
	string				assetUIKey			= null;

    UITexture			iconTexture			= null;

    int characterId = 0;

    public void LoadTexture(int id, UITexture texture)
    {
        // Destroys the helper from any earlier request, so each call gets a fresh AssetUtility.
        Clear();

        assetUtilityObj	= new GameObject();
		assetUtility	= assetUtilityObj.AddComponent<AssetUtility>();

        characterId = id;
        iconTexture = texture;
        // The old image stays blank until the new icon arrives.
        iconTexture.mainTexture = null;

        eSubTask = ESubTask.ESubTaskLoadAssetBundle;
    }

    public void Clear()
    {
        GameObject.Destroy(assetUtilityObj);

        characterId = 0;
        iconTexture = null;
    }

    public void Update()
    {
		switch( eSubTask ){
			case ESubTask.ESubTaskNone:				break;
			case ESubTask.ESubTaskLoadAssetBundle:	SubTaskLoadAssetBundle();		break;
			case ESubTask.ESubTaskLoadAssetBundleEnd:SubTaskLoadAssetBundleEnd();		break;
			case ESubTask.ESubTaskInit:				SubTaskInit();					break;
			case ESubTask.ESubTaskUpdate:											break;
		}
    }

	void SubTaskLoadAssetBundle()
	{
        // An id of 0 skips loading and goes idle, leaving the texture empty.
        if (characterId == 0)
        {
            eSubTask = ESubTask.ESubTaskUpdate;
            return;
        }

		AssetBundle assetBundle;
		assetUIKey = assetUtility.LoadHeaderCharacterUI(characterId, 1, out assetBundle );
		// A null bundle means the load is still pending, so the next state polls its key.
		if (assetBundle == null)
		{
			eSubTask = ESubTask.ESubTaskLoadAssetBundleEnd;
			return;
		}

		eSubTask = ESubTask.ESubTaskInit;
	}
	void SubTaskLoadAssetBundleEnd()
	{
		if (!assetUtility.IsDone(assetUIKey)){
			return;
		}

		eSubTask = ESubTask.ESubTaskInit;
	}
	void SubTaskInit()
	{
		AssetBundle assetBundle = assetUtility.GetAssetBundle(assetUIKey);

        Utility.ASSERT_MESS(assetBundle != null, "InValidAccess");

        string dirPath = AssetUtility.CreateExternalSourceCharacterPath(characterId);
        // For example, id 7 gives "character007_ui_headericon".
        string keyName = string.Format("character{0:D3}_ui_headericon", characterId);
        Texture2D icon = AssetBundleUtility.LoadTextureFromAssetBundle(assetBundle, dirPath, keyName, ".png");

        // Clear sets iconTexture to null, so it is checked before assigning.
        if (icon != null && iconTexture != null)
        {
            iconTexture.mainTexture = icon;
        }

		eSubTask = ESubTask.ESubTaskUpdate;
	}
}
