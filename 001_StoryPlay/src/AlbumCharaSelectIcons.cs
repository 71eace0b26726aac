/*
 * Builds the album's row of character icon buttons: one per character with an album bundle,
 * followed by the common button named 000. Loading follows the same pattern as the large view,
 * except that the asset utility is taken from this object's components. Pressing an icon raises
 * onSelection with that character's ID, and the common button raises it with 0.
 */
using System.Collections.Generic;
using UnityEngine;

//図鑑　左上ボタン郡
public class AlbumCharaSelectIcons : UnitBehaviour {
	public CharacterSelectedHandler onSelection;
	
	private SubTask subTask;
	private AssetUtility assetUtility;
	private Dictionary<int, string> assetUIKeys;

	private enum SubTask {
		WaitingForAPI,
		LoadingBundle,
		Done
	};

	public override void PreRequest(ApiRequest request)	{
		request.AddPreRequest("/user/character/get_all", null);
		
		subTask = SubTask.WaitingForAPI;
	}
	
	public override void OnRequestCompleted() {
		loadAssetBundle();
	}

	/// <summary>
	/// Polls only while LoadingBundle; initUI sets Done, which ends the polling.
	/// </summary>
	void Update() {
		switch (subTask) {
		case SubTask.LoadingBundle:
			foreach (var item in assetUIKeys) {
				if (assetUtility.IsDone(item.Value) == false) {
					return;
				}
			}
			initUI();
			
			break;
		}
	}
	
	private void loadAssetBundle() {
		assetUtility = GetComponent<AssetUtility>();
		assetUIKeys = new Dictionary<int, string>();
		
		subTask = SubTask.Done;
		foreach (CharacterData charaData in CharacterDataManager.I.Datas) {
			AssetBundle assetBundle;
			assetUIKeys[charaData.id] = assetUtility.LoadAlbumCharacterUI(charaData.id, 1, out assetBundle);

			if (assetBundle == null) {
				subTask = SubTask.LoadingBundle;
			}
		}

		if (subTask == SubTask.Done) {
			initUI();
		}
	}
	
	private void initUI() {
		UIGrid grid = transform.Find("Grid").GetComponent<UIGrid>();
		// The 000 button is the template for every icon, so it is detached first to survive the
		// clearing below and is put back as the last child.
		GameObject nullButton = grid.transform.Find("000").gameObject;
		
		nullButton.transform.parent = null;
		// Children are collected into a list before destruction so the grid's transform is not
		// changed while it is being enumerated.
		List<GameObject> clears = new List<GameObject>();
		foreach( Transform t in grid.transform)
		{
			clears.Add(t.gameObject);
		}
		foreach(GameObject g in clears)
		{
			g.transform.parent = null;
			Destroy(g);
		}
		
		foreach (var item in assetUIKeys) {
			AssetBundle assetBundle = assetUtility.GetAssetBundle(item.Value);
			Utility.ASSERT_MESS(assetBundle != null, "InValidAccess");
			
			string resourcePath = AssetUtility.CreateExternalSourceCharacterPath(item.Key);
			string uiPackName = string.Format("character{0:D3}_ui_album", item.Key);
			UIAtlas uiAtlas = AssetBundleUtility.LoadUIAtlasFromAssetBundle(assetBundle, resourcePath, uiPackName);
			
			GameObject newChara = (GameObject)Instantiate(nullButton);
			UISprite sprite = newChara.GetComponent<UISprite>();
			sprite.atlas = uiAtlas;
			sprite.spriteName = string.Format("character{0:D3}_ui_albumicon", item.Key);
			// Names the clone after the three-digit ID, so 7 becomes 007.
			sprite.gameObject.name = string.Format("{0:D3}", item.Key);
			
			UIButton button = newChara.GetComponent<UIButton>();
			button.pressedSprite = sprite.spriteName;
			button.hoverSprite = sprite.spriteName;
			button.normalSprite = sprite.spriteName;
			EventDelegate handler = new EventDelegate(this, "onButton");
			// The character ID is bound as onButton's argument, so each clone reports its own ID.
			handler.parameters[0].value = item.Key;
			EventDelegate.Set(button.onClick, handler);
			
			sprite.gameObject.SetActive(true);
			grid.AddChild(sprite.transform);
		}
		
		EventDelegate commonHandler = new EventDelegate(this, "onButton");
		commonHandler.parameters[0].value = 0;
		EventDelegate.Set(nullButton.GetComponent<UIButton>().onClick, commonHandler);
		grid.AddChild(nullButton.transform);
		
		grid.Reposition();
		
		subTask = SubTask.Done;
	}

	public void showCommonIcon(bool show = true)
	{
		// Toggles the common button that initUI puts back under Grid.
		transform.Find("Grid/000").gameObject.SetActive(show);
	}

	public void onButton(int id) {
		if (onSelection != null) {
			onSelection.Invoke(id);
		}
	}
}
