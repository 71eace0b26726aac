/*
 * Builds and runs the gacha result popup. Setting turns ResultData into one entry per pulled item
 * and picks the labels by item kind. It also counts avatars and items for the header and loads all
 * icons, setting IsSetting once the images are ready. Open stores the top controller that the
 * continue, collection sheet and receipt box buttons later call back into, and plays the start
 * animation behind an input blocker. Clicking an entry opens ItemDetailcontrollr for that item.
 */
using System;
using System.Collections;
using UnityEngine;

public class GachaPopupResultControllr : MonoBehaviour
{
	public GameObject mainTable;
	public GameObject itemPrefab;
	public GameObject popupPanel;
	public UIButtonSelector uiBtnSelector;
		
	private UIStartEndAnimation uiAnime;

	private bool bAllSet = false;
	private bool _IsSetting = false;
	public bool IsSetting{ get{ return _IsSetting; } }
	
	private GachaPopupItemDetailControllr _ItemDetailControllr = null;
	public GachaPopupItemDetailControllr ItemDetailcontrollr{get; set;}
	
	private GachaTopControllr topControllr;

	private ItemIconLoader loadIcon = null;

	public void Awake()
	{
		uiAnime = GetComponent<UIStartEndAnimation>();

		bAllSet = false;
		loadIcon = UIUtility.GetItemIconLoader();
		loadIcon.Load(null);
	}
	
	public bool IsLoading() {
		if (!loadIcon.IsFinish())
		{
			return false;
		}

		bAllSet = true;
		return bAllSet;
	}

	public void Setting()
	{
		gameObject.SetActive(true);

		_IsSetting = false;
		GameUtility.DestoryAllChildren(mainTable);
		// With no result items the table stays empty and IsSetting stays false, because the image
		// load that sets it never starts.
		if( GachaManager.I.ResultData.item_num <= 0 ) return;

		// The arrays are sized by item_num and index-aligned with item_data for LoadItemImage.
		UITexture[] uiTexture = new UITexture[GachaManager.I.ResultData.item_num];
		UISprite[] uiSprite = new UISprite[GachaManager.I.ResultData.item_num];

		int avatarCount = 0;
		int itemCount = 0;

		for( int i = 0; i < GachaManager.I.ResultData.item_num; i++ )
		{
			GachaManager.ItemData data = GachaManager.I.ResultData.item_data[i];

			GameObject obj = (GameObject)Instantiate(itemPrefab);
			uiTexture[i] = GameUtility.FindChildComponent<UITexture>( obj, "DecoGachaPopUpIcon/Texture" );
			uiSprite[i] = GameUtility.FindChildComponent<UISprite>( obj, "DecoGachaPopUpIcon/Sprite" );
			GameUtility.AddChild( obj,  mainTable );

			SendMessage sendScript = obj.AddComponent<SendMessage>();
			sendScript.sendItem = data;
			sendScript.itemAct = new Action<GachaManager.ItemData>(OnPushItemDetailButton);
			EventDelegate.Add(obj.GetComponentInChildren<UIEventTrigger>().onClick, sendScript.CbAction);

			// Charm items show their name in Text02 and the charm count in Text03 with the charm
			// sprite; every other item uses Text04.
			bool isCharm = data.charm > 0;
			
			Item.EItem type;
			int value;
			data.GetData(out type, out value);
			// NotType items are treated as album entries whose name holds two parts separated by
			// Environment.NewLine.
			bool isSetName = (type == Item.EItem.NotType);

			UILabel nameLabel = GameUtility.FindChildComponent<UILabel>(obj, "Text02");
			UILabel detailsLabel = GameUtility.FindChildComponent<UILabel>(obj, "Text04");
			if(isCharm)
			{
				nameLabel.text = string.Format("[000000]{0}[-]", data.name);
			}
			else if(isSetName)
			{
				// Split always returns at least one element, so nameSplit[0] always exists;
				// without a newline the second part is empty.
				var nameSplit = data.name.Split ( new []{ System.Environment.NewLine }, StringSplitOptions.None );
				string nameAvatar = string.Empty;
				if(nameSplit.Length > 1)
				{
					nameAvatar = nameSplit[1];
				}
				detailsLabel.text = string.Format("[000000]{0}[-]\n[E20065]『{1}』[-]\n[000000]がアルバムに保存されました[-]", nameSplit[0], nameAvatar);
			}
			else
			{
				// The value from GetData is shown only for other items: a name "Coin" with value
				// 100 displays "Coin 100", while any nonzero item, avatar or room item id forces
				// value to 0.
				if(data.m_item_id > 0 || data.m_avatar_item_id > 0 || data.m_avatar_room_item_id > 0)
				{
					// アイテム、アバター、カザリは数を表示しない
					value = 0;
				}
				detailsLabel.text = value <= 0 ? string.Format("[000000]{0}[-]", data.name) : string.Format("[000000]{0} {1}[-]", data.name, value);
			}

			nameLabel.enabled = isCharm;
			detailsLabel.enabled = !isCharm;

			nameLabel = GameUtility.FindChildComponent<UILabel>(obj, "Text03");
			if(isCharm)
			{
				nameLabel.text = string.Format("{0}", data.charm);
			}

			nameLabel.enabled = isCharm;
			GameUtility.FindChildComponent<UISprite>(obj, "DecoGachaPopUpCharm").enabled = isCharm;

			// Avatar and Interior count toward the avatar total; every other type, charm items
			// included, counts as an item.
			if(type == Item.EItem.Avatar || type == Item.EItem.Interior)
			{
				avatarCount++;
			}
			else
			{
				itemCount++;
			}
		}
		
		// One of four header texts is chosen: 2 avatars and 3 items give both lines, and 0 of both
		// gives an empty label.
		if(avatarCount > 0 && itemCount > 0)
		{
			GameUtility.FindChildComponent<UILabel>(popupPanel, "Text01").text = string.Format("{0}個のアバターをGET！\n{1}個のアイテムをGET！", avatarCount, itemCount);
		}
		else if(avatarCount > 0)
		{
			GameUtility.FindChildComponent<UILabel>(popupPanel, "Text01").text = string.Format("{0}個のアバターをGET！", avatarCount);
		}
		else if(itemCount > 0)
		{
			GameUtility.FindChildComponent<UILabel>(popupPanel, "Text01").text = string.Format("{0}個のアイテムをGET！", itemCount);
		}
		else
		{
			GameUtility.FindChildComponent<UILabel>(popupPanel, "Text01").text = string.Empty;
		}
		
		var bonusText = string.Format("{0}", GachaManager.I.ResultData.bonus_details);
		GameUtility.FindChildComponent<UILabel>(popupPanel, "Text05").text = bonusText;

		StartCoroutine( UIUtility.LoadItemImage( GachaManager.I.ResultData.item_num,
												 GachaManager.I.ResultData.item_data.ToArray(),
												 uiTexture,
												 uiSprite,
												 loadIcon,
												() => { _IsSetting = true; }
											   ) );

	}
	
	public void Open( GachaTopControllr controllr )
	{
		// topControllr is set only here, so OnContinue, CbCollectionSheetPopup and CbReceipBox
		// need Open to have run first.
		topControllr = controllr;
		mainTable.GetComponent<UITable>().Reposition();
		// The scroll view is taken from the table's parent; resetting it returns the list to its
		// start.
		mainTable.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
		GameUtility.PlayUIStartAnime(uiAnime);
		StartCoroutine(OnEndAnime());

		UIUtility.ShowBlocker(5000);
	}
	
	public IEnumerator OnEndAnime()
	{
		while(GameUtility.IsPlayUIAnime(uiAnime))
		{
			yield return null;
		}
		UIUtility.HideBlocker();
	}
	
	public void Close()
	{
		mainTable.GetComponent<UITable>().Reposition();
		GameUtility.PlayUIEndAnime(uiAnime);
		StartCoroutine(OnEndAnime());
		
		UIUtility.ShowBlocker(5000);
	}

	public void OnContinue()
	{
		// This is the number of pulls to request again: bonus items are subtracted and sale-list
		// entries added, so item_num 11 with one bonus_flag item and 2 sale items gives 12.
		int getItemNum = GachaManager.I.ResultData.item_num;

		foreach( var data in GachaManager.I.ResultData.item_data)
		{
			if( data.bonus_flag == 1 )
			{
				getItemNum--;
			}
		}
		getItemNum += GachaManager.I.GetSaleItemList().Count;

		GameUtility.PlayUIEndAnime(uiAnime);
		UIUtility.ShowBlocker(5000);
		topControllr.GachaRequest(getItemNum);
	}

	public void OnCollectionSheet()
	{
		GameUtility.PlayUIEndAnime(uiAnime);
		float seconds = uiAnime.endAnimeClip.length;
		// Invoke calls the method by name after the end clip's length, so the collection sheet
		// opens once this popup has animated out; renaming CbCollectionSheetPopup breaks this
		// silently.
		Invoke( "CbCollectionSheetPopup", seconds );

		gameObject.GetComponentInChildren<UITable>().Reposition();

		GameUtility.PlayUIEndAnime(uiAnime);
		UIUtility.ShowBlocker(5000);
	}
	
	public void OnReceipBox()
	{
		GameUtility.PlayUIEndAnime(uiAnime);
		float seconds = uiAnime.endAnimeClip.length;
		// The same delayed call by name, here opening the receipt box through CbReceipBox.
		Invoke( "CbReceipBox", seconds );
                
		Close();
	}

	private void CbCollectionSheetPopup()
	{
		topControllr.OnCollectionSheetPopup();
	}

	private void CbReceipBox()
	{
		topControllr.OnReceipBox();
	}

	private void OnPushItemDetailButton( GachaManager.ItemData itemData )
	{
		ItemDetailcontrollr.Open( itemData );
	}
}
