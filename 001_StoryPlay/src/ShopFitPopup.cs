/*
 * A popup that previews a shop item on the player's avatar. SetItem stores the item, title and
 * price, then loads a preview image from a URL that AvatarManager builds from the user ID and a
 * list of item IDs. SetFit toggles between the item over everything currently worn and the item
 * alone, reloading each time. Both buttons clear OnBtnEvent before the close animation, and only
 * the buy button invokes it first, so a subscribed handler fires at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ショップのポップアップ用クラス。
/// </summary>
public class ShopFitPopup : MonoBehaviour
{
#region メンバ変数

	private UIStartEndAnimation uiAnime;

	public UILabel uiLabel;
	public UITexture uiTexture;
	public PriceBox priceBox;

	private ShopItem itemData;
	private bool fitOnly;
#endregion

#region メソッド

	public delegate void OnBtnDelegate();
	
	public event OnBtnDelegate OnBtnEvent;


	public void SetItem(ShopItem item, string title)
	{
		// SetItem always starts in outfit mode, with the worn items included.
		fitOnly = false;

		itemData = item;
		uiLabel.text = title;
		priceBox.SetActive(itemData.ItemData.BuyMoney, itemData.ItemData.BuyDia, itemData.ItemData.BuyCoin);

		OnLoadTexture();
	}

	public void SetFit()
	{
		// Each call flips the mode; the first call after SetItem shows the item alone.
		fitOnly = !fitOnly;
		OnLoadTexture();
	}

	public void Awake()
	{
		uiAnime = GetComponent<UIStartEndAnimation>();
	}

	public void Open()
	{
		GameUtility.PlayUIStartAnime(uiAnime);
	}

	private void Close()
	{
		GameUtility.PlayUIEndAnime(uiAnime);
	}

	public void OnBtnClose()
	{
		if (OnBtnEvent != null)
		{
			// Clearing subscribers on close stops a handler registered for this item from firing
			// after the popup has been dismissed.
			OnBtnEvent = null; // 呼ばれても良いように
		}

		Close();
	}

	public void OnBuyBtn()
	{
		if (OnBtnEvent != null)
		{
			OnBtnEvent();
			OnBtnEvent = null;
		}

		Close();
	}

	/// <summary>
	/// ロードしてテクスチャを適応。
	/// </summary>
	public void OnLoadTexture()
	{
		// The texture is cleared first so the previous preview is not shown while the new one
		// loads.
		uiTexture.mainTexture = null;

		List<AvatarUtility.LoadItem> loadItemList = new List<AvatarUtility.LoadItem>();

		List<int> itemIds=new List<int>();

		if (!fitOnly)
		{
			UserStatus user = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
			List<Avatar.Closet> closets = user.avatar.closets;
			foreach (var closetItem in closets)
			{
				// Only closet entries with SET_FLAG 1 are included, each ID once.
				if (closetItem.SET_FLAG == 1)
				{
					if (!itemIds.Contains(closetItem.ITEM_ID))
					{
						itemIds.Add(closetItem.ITEM_ID);
					}
				}
			}
		}

		// The shown item goes last unless it is already worn. Worn {10, 12} plus item 12 stays
		// {10, 12}; plus item 15 becomes {10, 12, 15}.
		if (!itemIds.Contains(itemData.ItemData.ItemId))
		{
			itemIds.Add(itemData.ItemData.ItemId);
		}
	
		string imageURL = AvatarManager.GetSelfTmpImageUrl(SaveData.I.UserID, itemIds.ToArray());
		loadItemList.Add(new AvatarUtility.LoadItem { imageURL = imageURL, texture = uiTexture });

		UITexture[] tempTextureHolder = { uiTexture };

		StartCoroutine(AvatarUtility.LoadImage(loadItemList, tempTextureHolder, null, false));
	}

#endregion
}
