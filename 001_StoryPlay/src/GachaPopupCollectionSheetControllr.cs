/*
 * Shows the collection sheet for the current gacha: three rarity sections of item icons, plus the
 * character's message-board icon and comment. Setting clears and rebuilds the premium, rare and
 * normal tables. Each table's icon load ends in a callback that sets its own flag. Setting also
 * puts the state back to eLoading, so Update reloads the character asset, fills the icon and
 * comment, and stops at eFinish. IsSetting combines the three flags and that state. Open marks
 * items already obtained and plays the start animation behind an input blocker. Close plays the
 * end animation and clears the tables afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GachaPopupCollectionSheetControllr : MonoBehaviour {
	public UIScrollView scrollView;
	public UITable mainTable;

	public GameObject premiumUi;
	public GameObject premiumTable;

	public GameObject rareUi;
	public GameObject rareTable;

	public GameObject normalUi;
	public GameObject normalTable;

	public GameObject iconPrefab;
	
	public UITexture	charaIcon;
	public UILabel		charaComment;

	// 取得するassetのキー
	private AssetUtility assetUtility;
	public string assetKey = null;
	// 取得したassetBundle
	public AssetBundle assetBundle = null;


	private UIStartEndAnimation uiAnime;
	private bool IsSettingPremium { get; set; }
	private bool IsSettingRare { get; set; }
	private bool IsSettingNormal { get; set; }

	private bool bAllSet = false;
	/// <summary>
	/// This is true only after all three tables have reported their images loaded and Update has
	/// reached eFinish; Setting resets all four conditions.
	/// </summary>
	public bool IsSetting{ get{ return IsSettingPremium && IsSettingRare && IsSettingNormal && status == EStatus.eFinish; }}
	
	private GachaPopupItemDetailControllr _ItemDetailControllr = null;
	public GachaPopupItemDetailControllr ItemDetailcontrollr{get; set;}
		
	private ItemIconLoader loadIcon = null;

	private EStatus status;
	/// <summary>
	/// Starting at eLoading means Update begins loading the character asset as soon as the object
	/// is active, even before Setting is called.
	/// </summary>
	public void Awake()
	{
		uiAnime = GetComponent<UIStartEndAnimation>();
		loadIcon = UIUtility.GetItemIconLoader();
		loadIcon.Load(null);

		assetUtility = GameUtility.GetAssetUtility();
		status = EStatus.eLoading;
	}

	public void Update()
	{
		switch(status)
		{
			case EStatus.eLoading:
			{
				var charaId = GachaManager.I.CollectionData.m_chara_id;

				// The bundle may come back null through the out parameter; in that case eInit
				// fetches it by key once loading is done.
				assetKey = assetUtility.LoadHouseBoardCharacterUI(charaId, 0, out assetBundle);
				status = EStatus.eInit;
				break;
			}

			case EStatus.eInit:
			{
				// This is polled each frame; nothing changes until the asset for assetKey has
				// finished.
				if(assetUtility.IsDone(assetKey))
				{
					var charaId = GachaManager.I.CollectionData.m_chara_id;

					if(assetBundle == null)
					{
						assetBundle = assetUtility.GetAssetBundle(assetKey);
					}

			    	// ミニメッセージパス
					var iconPath = AssetUtility.CreateExternalSourceCharacterPath(charaId);
					// D3 pads the id to three digits, so charaId 7 gives
					// "character007_ui_messageboardicon".
					var iconName = string.Format("character{0:D3}_ui_messageboardicon", charaId);
					charaIcon.mainTexture = AssetBundleUtility.LoadTextureFromAssetBundle(assetBundle, iconPath, iconName, ".png");
					
					// [000000] is an NGUI colour tag, so the comment renders in black.
					charaComment.text = string.Format("[000000]{0}", GachaManager.I.CollectionData.chara_comment);

					status = EStatus.eFinish;
				}
			}
			break;
			
			case EStatus.eFinish:
			default:
			break;
		}
	}

	/// <summary>
	/// Returns false until the shared icon loader reports finished, then true; bAllSet only records
	/// that.
	/// </summary>
	public bool IsLoading() {
		if (!loadIcon.IsFinish())
		{
			return false;
		}

		bAllSet = true;
		return bAllSet;
	}

	/// <summary>
	/// Everything is hidden and the three flags are cleared before rebuilding, so IsSetting stays
	/// false until every table's load callback runs again.
	/// </summary>
	public void Setting()
	{
		gameObject.SetActive(true);

		premiumUi.SetActive(false);
		rareUi.SetActive(false);
		normalUi.SetActive(false);

		premiumTable.SetActive(false);
		rareTable.SetActive(false);
		normalTable.SetActive(false);

		IsSettingPremium = false;
		IsSettingRare = false;
		IsSettingNormal = false;

		List<GachaManager.ItemData> premiumData = GachaManager.I.getPremiumeItem( GachaManager.I.GachaStatus.targetGachaId );
		List<GachaManager.ItemData> rareData = GachaManager.I.getRareItem(  GachaManager.I.GachaStatus.targetGachaId );
		List<GachaManager.ItemData> normalData = GachaManager.I.getNormalItem(  GachaManager.I.GachaStatus.targetGachaId );

		// Each lambda flips only its own flag; CreateTable calls it with true once that table's
		// images finish loading.
		CreateTable( premiumUi, premiumTable, premiumData, new List<EventDelegate.Callback>(),(bool f) => { IsSettingPremium = f; } );
		CreateTable( rareUi, rareTable, rareData , new List<EventDelegate.Callback>(),(bool f) => { IsSettingRare = f; }  );
		CreateTable( normalUi, normalTable, normalData, new List<EventDelegate.Callback>(),(bool f) => { IsSettingNormal = f; }  );

		status = EStatus.eLoading;
	}

	public void Open()
	{
		// Open expects Setting to have built the tables already. It lays them out and adds a
		// collider that fits the widgets so the scroll area receives input.
		mainTable.GetComponentInChildren<UITable>().Reposition();
		NGUITools.AddWidgetCollider(mainTable.gameObject);

		// The lists are fetched again and matched by index to the icons that CreateTable named, so
		// their order and count must match the lists used in Setting.
		OpenNewIcon( premiumTable, GachaManager.I.getPremiumeItem( GachaManager.I.GachaStatus.targetGachaId ) );
		OpenNewIcon( rareTable, GachaManager.I.getRareItem(  GachaManager.I.GachaStatus.targetGachaId ) );
		OpenNewIcon( normalTable, GachaManager.I.getNormalItem(  GachaManager.I.GachaStatus.targetGachaId ) );

		GameUtility.PlayUIStartAnime(uiAnime);
		StartCoroutine(OnEndAnime());

		// The blocker stays up until OnEndAnime sees the start animation finish.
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
		GameUtility.PlayUIEndAnime(uiAnime);
		float seconds = uiAnime.endAnimeClip.length;
		// Invoke calls the method by name after the end clip's length, so the icons are cleared
		// only after the animation; renaming DestoryUi would silently stop this.
		Invoke( "DestoryUi", seconds );
	}
	
	private void CreateTable( GameObject rarity, GameObject table, List<GachaManager.ItemData> aItemData, List<EventDelegate.Callback> aCbFunc, Action<bool> act )
	{
		rarity.SetActive(true);
		table.SetActive(true);
		// Old icons are destroyed first, so calling Setting again does not duplicate entries.
		GameUtility.DestoryAllChildren( table );

		int count = aItemData.Count;
		// The texture and sprite arrays are index-aligned with aItemData, so LoadItemImage fills
		// slot i with the image for item i.
		UITexture[] uiTexture = new UITexture[count];
		UISprite[] uiSprite = new UISprite[count];

		for( int i = 0; i < count; i += 1 )
		{
			GameObject obj = (GameObject)Instantiate(iconPrefab);
			// Instantiate names the object after the prefab with "(Clone)", and this suffix makes
			// each name unique; index 3 gives "<prefab>(Clone)_3", which OpenNewIcon looks up
			// later.
			obj.name += string.Format("_{0}",i);
			uiTexture[i] = GameUtility.FindChildComponent<UITexture>( obj, "Texture" );
			uiSprite[i] = GameUtility.FindChildComponent<UISprite>( obj, "Sprite" );
			GameUtility.AddChild( obj,  table );

			// A click goes through SendMessage.CbAction, which holds this item and the callback
			// that opens the detail popup.
			SendMessage sendScript = obj.AddComponent<SendMessage>();
			sendScript.sendItem = aItemData[i];
			sendScript.itemAct = new Action<GachaManager.ItemData>(OnPushItemDetailButton);
			EventDelegate.Add(obj.GetComponentInChildren<UIEventTrigger>().onClick, sendScript.CbAction);
		}

		StartCoroutine( UIUtility.LoadItemImage( count,
												 aItemData.ToArray(),
												 uiTexture,
												 uiSprite,
												 loadIcon,
		                                         () => { act(true); }
												) );
		// Reposition runs right away, before the images have finished loading.
		table.GetComponentInChildren<UITable>().Reposition();
	}

	private void OpenNewIcon( GameObject table, List<GachaManager.ItemData> aItemData )
	{
		int count = aItemData.Count;
		var sb = new StringBuilder(64);
		// This must match the names CreateTable gives, so iconPrefab's clone name has to be this;
		// for i = 2 the lookup is "DecoGachaPopUpIcon(Clone)_2/GetIcon".
		var path = "DecoGachaPopUpIcon(Clone)_";

		for( int i = 0; i < count; i++ )
		{
			sb.Append(path);
			sb.Append(i.ToString());
			sb.Append("/GetIcon");

			UISprite getIcon = GameUtility.FindChildComponent<UISprite>( table, sb.ToString() );

			// The obtained mark shows only when get_flag is exactly 1.
			getIcon.gameObject.SetActive( aItemData[i].get_flag == 1 );

			// The builder is emptied so the next index starts a fresh path.
			sb.Remove(0, sb.Length);
			sb.Length = 0;
		}
	}
	
	void DestoryUi()
	{
		GameUtility.DestoryAllChildren( premiumTable );
		GameUtility.DestoryAllChildren( rareTable );
		GameUtility.DestoryAllChildren( normalTable );
	}

	private void OnPushItemDetailButton( GachaManager.ItemData itemData )
	{
		// ItemDetailcontrollr must be assigned from outside before any icon is clicked.
		ItemDetailcontrollr.Open( itemData );
	}

	private enum EStatus
	{
		eLoading,
		eInit,
		eFinish
	}
}
