/*
 * Displays one sale-list cell and loads its thumbnail only while the cell is visible in its
 * UIPanel. Update checks visibility every frame: it clears the texture when the cell leaves the
 * view and requests it again when the cell returns. SetItem must bind the SaleItem before loading
 * or clicking. OnClick toggles the item's sell flag and frame before notifying the click handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaleItemUI :MonoBehaviour {

	public void Start () {

		LoadTexture = false;
		itemTexture.mainTexture = null;
		itemTexture.gameObject.SetActive(true);

		transform = gameObject.transform;
		BoxCollider bc = GetComponent<BoxCollider>();
		widget = GetComponent<UIWidget>();

		// A missing camera only asserts, and curentCamera then stays null.
		Utility.ASSERT(Camera.allCamerasCount > 0);

		if (Camera.allCamerasCount > 0) {
			curentCamera = Camera.allCameras[0];
		}
	}

	public void Update () {
		if (IsOutOfView()) {
			if (LoadTexture == true
			    && itemTexture.mainTexture != null) {
				itemTexture.mainTexture = null;
				LoadTexture = false;
			}
		}
		else {
			// LoadTexture is set before the request, so frames that pass while the download is
			// still pending do not start another one.
			if (LoadTexture == false
			    && itemTexture.mainTexture==null) {
				LoadTexture = true;
				OnLoadTexture();
			}
		}
	}

	public bool IsOutOfView() {
		return !panel.IsVisible(widget);
	}

	public void SetItem(SaleItem item) {
		saleItem = item;

		LoadTexture = false;
		itemTexture.mainTexture = null;

		uiFrame.SetActive(false);

		// A negative Num leaves the count label empty.
		countLabel.text = item.Num < 0 ? string.Empty : item.Num.ToString();
	}


	public void OnLoadTexture() {

		List<AvatarUtility.LoadItem> list = new List<AvatarUtility.LoadItem>();

		// Closet items use the avatar thumbnail URL; every other sale type uses the house avatar
		// thumbnail layer.
		string url = saleItem.SaleType == SaleItem.ESaleType.Closet ?
			GetAvatarUrl(saleItem.ClosetItemId) : GetHouseAvatarUrl(saleItem.ClosetItemId);

		list.Add(new AvatarUtility.LoadItem(){
			imageURL = url, texture=itemTexture
		});

		UITexture[] textures = {itemTexture};
		StartCoroutine(AvatarUtility.LoadImage(list, textures));
	}

	public string GetAvatarUrl(int closetItemId) {
		return AvatarManager.GetThumbnailImageUrl(closetItemId);
	}

	public string GetHouseAvatarUrl(int closetItemId) {
		return HouseAvatarManager.GetLayerImageUrl(closetItemId, HouseAvatarManager.ImageType.Thumb);
	}

	public void SwitchFrame() {
		saleItem.SellFlag = !saleItem.SellFlag;
		uiFrame.SetActive(saleItem.SellFlag);
	}

	public void FrameOff() {
		saleItem.SellFlag = false;
		uiFrame.SetActive(saleItem.SellFlag);
	}

	public void SetNum(int num) {
		countLabel.text = num.ToString();
	}

	//コールバックのイベント定義
	public delegate void OnClickDelegate(SaleItem item, UITexture texture);
	OnClickDelegate clickHandler;
	public event OnClickDelegate clickEvent {
		add {clickHandler += value;}
		remove {clickHandler -= value;}
	}

	//クリック出来る側でイべントを呼ぶ
	public void OnClick () {
		SwitchFrame();

		if (clickHandler != null) {
			//呼び出し
			clickHandler(saleItem, itemTexture);
		}
	}

	UIWidget widget;

	public GameObject uiFrame;
	//アバターを表すテクスチャ
	public UITexture itemTexture;
	//アバターの個数表示
	public UILabel countLabel;

	//売却アバターの情報
	SaleItem saleItem;

	public UIPanel panel;

	//キャッシュ
	Transform transform;

	//テクスチャをロードしているか
	bool LoadTexture {
		get{return this.loadTex;}
		set{this.loadTex = value;}
	}
	bool loadTex;
	Camera curentCamera;
}
