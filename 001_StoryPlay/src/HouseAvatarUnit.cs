/*
 * Shows a house built from stacked per-layer UITexture widgets and keeps track of which closet
 * items are shown on each layer. PreRequest asks HouseAvatarManager for the items of viewSnsId,
 * hides the panel and maps each layer value to a texture slot. The first OnRequestCompleted calls
 * SetupHouseTexture, which loads every item marked as set. When that load finishes,
 * PostSetupHouseTexture mirrors reversed layers, shows the panel and invokes loadEndCallBack. The
 * SetTexture and reset methods change single layers or all of them, and they record each change in
 * tmpClosets so that GetEditData and IsEditData can report the edits.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// マイハウス
/// </summary>
public class HouseAvatarUnit : UnitBehaviour
{
	//=========================================================================
	/// <summary>
	/// モード
	/// </summary>
	public enum Mode
	{
		Interior,
		Exterior
	}
	//=========================================================================


	//=========================================================================
	// Variables
	//=========================================================================
	public GameObject Background;
	public GameObject Roof;
	public GameObject Sf1;
	public GameObject Interior;
	public GameObject Exterior;
	public GameObject Others;

	private Mode displayMode;
	private UIPanel panel;
	/// <summary>
	/// Indexed by the integer value of HouseLayerInfo.Layer. A slot stays null when no widget
	/// exists for that layer, and every method that writes a texture checks for null before using
	/// the slot.
	/// </summary>
	private UITexture[] items;
	private UITexture selfAvatar;

	/// <summary>
	/// Holds the initial items and the edited items for each layer. Reset methods read the initial
	/// items back from here.
	/// </summary>
	private HouseAvatarTemporary tmpClosets;
	private ApiRequest apiRequest;
	private int viewSnsId;

	/// <summary>
	/// Makes sure the full house setup runs only on the first completed request, not on later ones.
	/// </summary>
	private bool firstFlag = true;
	//=========================================================================
	// Properties
	//=========================================================================
	public Mode DisplayMode {
		get {
			return displayMode;
		}
		// Interior mode shows both Interior and Others, and Exterior mode shows only Exterior, so
		// the two modes never show the same groups.
		set {
			displayMode = value;
			Interior.SetActive (value == Mode.Interior);
			Others.SetActive (value == Mode.Interior);
			Exterior.SetActive (value == Mode.Exterior);
		}
	}

	public int ViewSnsId {
		get {
			return viewSnsId;
		}
		set {
			viewSnsId = value;
		}
	}

	/// <summary>
	/// Stays false from PreRequest until PostSetupHouseTexture has finished.
	/// </summary>
	public bool Visible {
		get {
			return panel.enabled;
		}
	}
	//=========================================================================
	// Unity Events
	//=========================================================================
	protected override void Start()
	{
		base.Start ();
		// Because the mode starts as Exterior, the Interior and Others groups are hidden at first.
		DisplayMode = Mode.Exterior;
		tmpClosets = new HouseAvatarTemporary ();
	}
	//=========================================================================
	// overrides
	//=========================================================================
	public override void PreRequest(ApiRequest request) {
		apiRequest = request;
		// viewSnsId is read here, so it must be set before PreRequest runs.
		HouseAvatarManager.RequestItems(request, viewSnsId);
		panel = GetComponent<UIPanel> ();
		panel.enabled = false;
		var values = Utility.GetValues<HouseLayerInfo.Layer> ();
		// The array has one slot more than the number of layer values. For example, 3 layer values
		// give a length of 4 with indices 0 to 3.
		items = new UITexture[values.Count () + 1];
		var interior = Interior.transform;
		var exterior = Exterior.transform;
		// These three slots are filled from the public objects. The loop below replaces one of
		// them if a child is named after the layer whose value is that index.
		items [0x01] = Background.GetComponent<UITexture>();
		items [0x05] = Roof.GetComponent<UITexture>();
		items [0x02] = Sf1.GetComponent<UITexture>();
		foreach (var value in values) {
			// The layer's location decides whether the Interior or the Exterior transform is
			// searched for a child named after the layer.
			var parent = HouseLayerInfo.GetLocation(value) == HouseLayerInfo.Location.Inside ? interior : exterior;
			var item = parent.FindChild(value.ToString());
			if ( item ) {
				items[(int)value] = item.GetComponent<UITexture>();
			}
		}
	}

	public override void OnRequestCompleted() {
		if ( firstFlag ) {
			SetupHouseTexture();
			firstFlag = false;
		}
	}
	//=========================================================================
	// Setup
	//=========================================================================
	// 家のテクスチャを張る
	public void SetupHouseTexture() {
		// 家のクローゼットアイテム一覧を取得
		var userStatus = UserStatusManager.I.GetUserStatus(viewSnsId);
		if ( userStatus == null ) {
			return;
		}
		var houseAvatar = userStatus.houseAvatar;
		var closetList = houseAvatar.closets;

		var trans = transform;
		var loadItems = new List<AvatarUtility.LoadItem>();
		var value = Utility.GetValues<HouseLayerInfo.Layer> ();
		var overWrites = new bool[value.Count() + 1];

		// パネルを不可視に
		panel.enabled = false;

		// レイヤー毎に画像を張っていく
		foreach ( var closetItem in closetList ) {
			// Every item that is not a base item is recorded as initial data, whether or not it is
			// set. This lets the reset methods restore it later.
			if (!HouseAvatarManager.I.CheckBaseItem(closetItem.ITEM_ID)){
				tmpClosets.SetInitData((HouseLayerInfo.Layer)closetItem.LAYER_ID, closetItem.ITEM_ID, closetItem.CLOSET_ID, closetItem.REVERSE_FLAG);
			}
			// Only items with SET_FLAG equal to 1 are loaded for display.
			if ( closetItem.SET_FLAG != 1 ) {
				continue;
			}
			var texture = items[closetItem.LAYER_ID];
			if ( texture ) {
				// Every loaded layer except BackGround is flagged true here. The same rule is used
				// for the last argument in SetTexture and ReSetTexture.
				overWrites[closetItem.LAYER_ID] = ( closetItem.LAYER_ID == (int)HouseLayerInfo.Layer.BackGround ) ? false : true;
				var url = HouseAvatarManager.GetLayerImageUrl(closetItem.ITEM_ID, HouseAvatarManager.ImageType.Normal);
				loadItems.Add(new AvatarUtility.LoadItem{ imageURL = url, texture = texture });
			}
		}
		// PostSetupHouseTexture is passed as the completion callback, so mirroring and showing the
		// panel happen only after the load.
		StartCoroutine(AvatarUtility.LoadImage(Application.persistentDataPath + "/house/", loadItems, items, overWrites, null, PostSetupHouseTexture));
	}

	public void PostSetupHouseTexture() {
		// 家のクローゼットアイテム一覧を取得
		var userStatus = UserStatusManager.I.GetUserStatus(viewSnsId);
		if ( userStatus == null ) {
			return;
		}
		var houseAvatar = userStatus.houseAvatar;
		var closetList = houseAvatar.closets;

		// レイヤー毎に画像を張っていく
		foreach ( var closetItem in closetList ) {
			// This second pass changes only the items that are both set and reversed. The others
			// keep the rotation they already have.
			if ( closetItem.SET_FLAG != 1 || closetItem.REVERSE_FLAG != 1 ) {
				continue;
			}
			var texture = items[closetItem.LAYER_ID];
			if ( texture ) {
				// The texture is turned 180 degrees about Y to show it mirrored. The pivot is set
				// to Center while the rotation is applied, and TopLeft is set back afterwards.
				texture.pivot = UIWidget.Pivot.Center;
				var va = new Vector3(0, 180, 0);
				texture.transform.localEulerAngles = va;
				texture.pivot = UIWidget.Pivot.TopLeft;
			}
		}
		// パネルを可視に
		panel.enabled = true;
		// コールバック呼ぶ
		if ( loadEndCallBack != null ) {
			loadEndCallBack();
		}
	}

	public void TempClear() {
		tmpClosets.Clear ();
	}

	// ディスプレイのアバターテクスチャをセットする
	public void SetupAvatarTexture(int sns_id) {

		//自分の家しかアバターは貼らない。
		if( SaveData.I.UserID != sns_id ) {
			return;
		}

		var userStatus = UserStatusManager.I.GetUserStatus(sns_id);
		if ( userStatus == null ) {
			return;
		}
		// Both fixed slots get the same small self-image URL.
		var selfAvatarLeft = items[0x2B];
		var selfAvatarRight = items[0x44];
		var url = AvatarManager.GetSelfImageUrl(sns_id, AvatarManager.SelfImageType.small);
		var loadItems = new List<AvatarUtility.LoadItem>();
		loadItems.Add(new AvatarUtility.LoadItem{ imageURL = url, texture = selfAvatarLeft });
		loadItems.Add(new AvatarUtility.LoadItem{ imageURL = url, texture = selfAvatarRight });
		StartCoroutine(AvatarUtility.LoadImage(loadItems, new UITexture[]{selfAvatarLeft, selfAvatarRight}, null, true));
	}
	//=========================================================================
	// テクスチャセット
	//=========================================================================
	public void SetTexture(HouseAvatar.Closet closetItem, HouseLayerInfo.Layer layer, int reverseId) {
		// The edit is recorded before the slot is checked, so the edit data changes even when the
		// layer has no widget.
		tmpClosets.SetEditData (layer, closetItem.ITEM_ID, closetItem.CLOSET_ID, reverseId);
		var texture = items[(int)layer];
		if (texture) {
			// Item id 0 removes the layer's image and leaves its rotation unchanged.
			if (closetItem.ITEM_ID == 0) {
				texture.mainTexture = null;
				return;
			}
			var v = Vector3.zero;
			texture.pivot = UIWidget.Pivot.Center;
			// The rotation is written in both cases, so a 0 turns back an earlier mirror.
			if ( reverseId == 1 ) 
					v = new Vector3(0, 180, 0);
			texture.transform.localEulerAngles = v;
			texture.pivot = UIWidget.Pivot.TopLeft;
			var url = HouseAvatarManager.GetLayerImageUrl(closetItem.ITEM_ID, HouseAvatarManager.ImageType.Normal);
			var loadItems = new List<AvatarUtility.LoadItem>();
			loadItems.Add(new AvatarUtility.LoadItem{ imageURL = url, texture = texture });
			StartCoroutine(AvatarUtility.LoadImage(Application.persistentDataPath + "/house/", loadItems, new UITexture[]{texture}, null, (layer == HouseLayerInfo.Layer.BackGround ) ? false : true ));
		}		
	}

	/// <summary>
	/// Works like the closet overload, but it finds the slot with info.LayerId and records the edit
	/// with info.HouseLayer.
	/// </summary>
	public void SetTexture(HouseAvatarInfo info) {
		tmpClosets.SetEditData (info.HouseLayer, info.ItemId, info.ClosetId, info.Reverse);
		var texture = items[info.LayerId];
		if (texture) {
			if (info.ItemId == 0) {
				texture.mainTexture = null;
				return;
			}
			var v = Vector3.zero;
			texture.pivot = UIWidget.Pivot.Center;
			if ( info.Reverse == 1 ) 
				v = new Vector3(0, 180, 0);
			texture.transform.localEulerAngles = v;
			texture.pivot = UIWidget.Pivot.TopLeft;
			var url = HouseAvatarManager.GetLayerImageUrl(info.ItemId, HouseAvatarManager.ImageType.Normal);
			var loadItems = new List<AvatarUtility.LoadItem>();
			loadItems.Add(new AvatarUtility.LoadItem{ imageURL = url, texture = texture });
			StartCoroutine(AvatarUtility.LoadImage(Application.persistentDataPath + "/house/", loadItems, new UITexture[]{texture}, null, (info.HouseLayer == HouseLayerInfo.Layer.BackGround ) ? false : true )); 
		}		
	}

	public void ReSetTexture(HouseAvatarInfo info) {
		// The layer is recorded as empty, with item, closet and reverse all 0. The widget is
		// changed only if it is showing an image.
		tmpClosets.SetEditData (info.HouseLayer, 0, 0, 0);
		var texture = items[(int)info.HouseLayer];
		if (texture != null && texture.mainTexture != null ) {
			texture.mainTexture = null;
			texture.pivot = UIWidget.Pivot.Center;
			texture.transform.localEulerAngles = Vector3.zero;
			texture.pivot = UIWidget.Pivot.TopLeft;
		}
	}

	/// <summary>
	/// Only a layer that currently shows an image is switched on or off.
	/// </summary>
	public void SetTextureEnable(HouseLayerInfo.Layer layer, bool enable) {
		var texture = items[(int)layer];
		if (texture != null && texture.mainTexture != null ) {
			texture.enabled = enable;
		}
	}

	public bool IsSetTexture(HouseLayerInfo.Layer layer) {
		var texture = items[(int)layer];
		// IsSetTexture expects every layer it is asked about to have a widget slot.
		Utility.ASSERT(texture != null);
		return texture.mainTexture != null;
	}

	/// <summary>
	/// editリセット
	/// </summary>
	public void ReSetTexture() {
		// Puts each layer that is not a base or base-avatar layer back to its initial item,
		// reloading its image or clearing the layer when that item is 0.
		var values = Utility.GetValues<HouseLayerInfo.Layer> ();
		foreach (var value in values) {
			if ( HouseLayerInfo.IsBaseLayer(value) || HouseLayerInfo.IsBaseAvatarLayer(value) ) {
				continue;
			}
			var texture = items [(int)value];
			if (texture) {
				var itemId = tmpClosets.GetInitItemId(value);
				var userStatus = UserStatusManager.I.GetUserStatus(viewSnsId);
				// The mirror is used only when the layer has a non-zero initial item and the user
				// status holds a set, reversed item on that layer. For example, initial item 12
				// with a matching closet entry gives a rotation of 180.
				var reverse = itemId != 0 && userStatus != null && userStatus.houseAvatar.closets.Any(c => c.SET_FLAG == 1 && c.LAYER_ID == (int)value && c.REVERSE_FLAG == 1);
				texture.pivot = UIWidget.Pivot.Center;
				texture.transform.localEulerAngles = reverse ? new Vector3(0, 180, 0) : Vector3.zero;
				texture.pivot = UIWidget.Pivot.TopLeft;
				if ( itemId == 0 ) {
					texture.mainTexture = null;
				} else {
					var url = HouseAvatarManager.GetLayerImageUrl(itemId, HouseAvatarManager.ImageType.Normal);
					var loadItems = new List<AvatarUtility.LoadItem>();
					loadItems.Add(new AvatarUtility.LoadItem { imageURL = url, texture = texture });
					StartCoroutine(AvatarUtility.LoadImage(Application.persistentDataPath + "/house/", loadItems, new UITexture[] {texture}, null, ( value == HouseLayerInfo.Layer.BackGround ) ? false : true)); 
				}
			}
		}
	}

	/// <summary>
	/// Clears only the layers that are not base layers, and records an empty edit for each of them.
	/// Rotations are not reset.
	/// </summary>
	public void ReSetHouseTexture() {
		var values = Utility.GetValues<HouseLayerInfo.Layer> ();
		foreach (var value in values) {
			if ( HouseLayerInfo.IsBaseLayer(value) || HouseLayerInfo.IsBaseAvatarLayer(value) ) {
				continue;
			}
			tmpClosets.SetEditData (value, 0, 0, 0);
			var texture = items [(int)value];
			if (texture) {
				texture.mainTexture = null;
			}
		}
	}

	/// <summary>
	/// 家具全てを外してセットしてるアイテムの番号を返す
	/// </summary>
	public int[] AllReSetTexture() {
		// Clears every layer, including base layers, but records no edits in tmpClosets.
		var values = Utility.GetValues<HouseLayerInfo.Layer> ();
		foreach (var value in values) {
			var texture = items [(int)value];
			if (texture) {
				texture.mainTexture = null;
			}
		}
		// Returns the ids that tmpClosets holds as initially put on. The images cleared above do
		// not affect this result.
		return tmpClosets.GetInitPutOnClosetIds();
	}
	//=========================================================================
	// Class
	//=========================================================================
	class api : SnsId
	{
		/// <summary>
		/// Stores the item ids given through params, in the order they were passed.
		/// </summary>
		public int[] item_list;
		public api(params int[] items) {
			item_list = items;
		}
	};
	//=========================================================================
	//=========================================================================
	/// <summary>
	/// 編集データ取得
	/// </summary>
	public bool GetEditData(out int[] closetIds, out int[] layerIds, out int[] reverseIds, out int[] putOffClosetIds) {
		// All four arrays come from tmpClosets, so they show the edits recorded by the SetTexture
		// and reset methods.
		return tmpClosets.GetEditData(out closetIds, out layerIds, out reverseIds, out putOffClosetIds);
	}

	public bool IsEditData() {
		return tmpClosets.IsEditData();
	}

	/// <summary>
	/// ロードが終わったら呼ばれる
	/// </summary>
	public System.Action loadEndCallBack;
	//=========================================================================
}
