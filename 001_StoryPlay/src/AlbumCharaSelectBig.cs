/*
 * Shows one character's large body and name sprites in the album and steps through characters with
 * wrap-around. Once the character list request completes, every character's album UI bundle is
 * requested. If any bundle is not returned at once, Update polls until all are done before
 * building the view. Switching rebuilds the sprites from the loaded bundles and reports the new ID
 * through onCharacterSwitch.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlbumCharaSelectBig : UnitBehaviour {
    public int charID = 1;
	public CharacterSwitchEvent onCharacterSwitch;
	
	private SubTask subTask;
	private AssetUtility assetUtility;
	private Dictionary<int, string> assetUIKeys;
	private int characterCount = 1;
	/// <summary>
	/// Set when prev or next wraps past either end; it is cleared only by calling
	/// isChangeView(false).
	/// </summary>
	private bool ChangeView;
	
	private enum SubTask {
		WaitingForAPI,
		LoadingBundle,
		Done
	};

    public void setCharID(int id)
    {
        charID = id;
    }

    public bool isChangeView()
    {
        return ChangeView;
    }

    public void isChangeView(bool change)
    {
        ChangeView = change;
    }

	public override void PreRequest(ApiRequest request)	{
		request.AddPreRequest("/user/character/get_all", null);

		subTask = SubTask.WaitingForAPI;
	}

	/// <summary>
	/// Polls only in LoadingBundle: it returns early while any bundle is unfinished, then builds
	/// the view once and moves to Done so polling stops.
	/// </summary>
	protected override void Update() {
		switch (subTask) {
		case SubTask.LoadingBundle:
			foreach (var item in assetUIKeys) {
				if (assetUtility.IsDone(item.Value) == false) {
					return;
				}
			}
			initUI();
			subTask = SubTask.Done;
			break;
		}
	}
	
	public override void OnRequestCompleted() {
		loadAssetBundle();
	}

	private void loadAssetBundle() {
		// Starts as Done and switches to LoadingBundle if any bundle comes back null, so the view
		// is built here only when every bundle was returned at once.
		subTask = SubTask.Done;
		if (assetUtility == null) {
			assetUtility = GameUtility.GetAssetUtility();
		}

		assetUIKeys = new Dictionary<int, string>();
		characterCount = CharacterDataManager.I.Count;
		foreach (CharacterData charaData in CharacterDataManager.I.Datas) {
			AssetBundle bundle;
			assetUIKeys[charaData.id] = assetUtility.LoadAlbumCharacterUI(charaData.id, 1, out bundle);

			if (bundle == null) {
				subTask = SubTask.LoadingBundle;
			}
		}

		if (subTask == SubTask.Done) {
			initUI();
		}
	}
	
	public void initCharactorView() {
		initUI();
	}

	private void initUI() {
		// The dictionary indexer throws KeyNotFoundException if charID has no requested bundle
		// key.
		string uiKey = assetUIKeys[charID];
		AssetBundle assetBundle = assetUtility.GetAssetBundle(uiKey);
		Utility.ASSERT_MESS(assetBundle != null, "InValidAccess");
		
		string resourcePath = AssetUtility.CreateExternalSourceCharacterPath(charID);
		// For charID 7 the pack is character007_ui_album, and the sprites below become
		// character007_ui_albumbody and character007_ui_albumname_jp2.
		string uiPackName = string.Format("character{0:D3}_ui_album", charID);
		UIAtlas uiAtlas = AssetBundleUtility.LoadUIAtlasFromAssetBundle(assetBundle, resourcePath, uiPackName);
		
		UISprite sprite;
		sprite = transform.Find("Character/Character/Sprite").GetComponent<UISprite>();
		sprite.atlas = uiAtlas;
		sprite.spriteName = string.Format("character{0:D3}_ui_albumbody", charID);
		sprite.MakePixelPerfect();
		
		sprite = transform.Find("Character/Name/Sprite").GetComponent<UISprite>();
		sprite.atlas = uiAtlas;
		sprite.spriteName = string.Format("character{0:D3}_ui_albumname_jp2", charID);
		sprite.MakePixelPerfect();
	}

	public void onPrevCharacter() {
		// With 5 characters, ID 1 drops to 0 and wraps to 5; onNextCharacter likewise turns 6 into
		// 1.
		charID--;
		if (charID == 0) {
            ChangeView = true;
			charID = characterCount;
        }
		initUI();
		if (onCharacterSwitch != null) {
			onCharacterSwitch.Invoke(charID);
		}
	}

	public void onNextCharacter() {
		charID++;
		if (charID > characterCount) {
            ChangeView = true;
			charID = 1;
        }
		initUI();
		if (onCharacterSwitch != null) {
			onCharacterSwitch.Invoke(charID);
		}
	}
}
