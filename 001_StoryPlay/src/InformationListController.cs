/*
 * Builds the tabbed news list. Each tab clears the rows, loads its category from
 * InformationManager, and clones either a text template or an image template for each entry.
 * Entries are shown in pages of three, and each press of the more button adds another page.
 * RepositionListItem stacks the rows downward with gaps chosen from the kinds of the previous and
 * the current row. It also grows the background sprite and its collider and moves the end block
 * and the more button below it. Update keeps the more button aligned and shows it when a page has
 * left entries hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class InformationListController : MonoBehaviour
{
	#region Attribute
	/// <summary>
	/// The active tab's sprite is drawn one depth above the inactive ones.
	/// </summary>
	private const int ACTIVE_DEPTH = 50;
	private const int INACTIVE_DEPTH = 49;
	/// <summary>
	/// These are the two row kinds; OneBeforeNum holds 0 when no row has been placed yet.
	/// </summary>
	private const int NO_IMG_IDENTIFICATION_NUM = 1;
	private const int IMG_IDENTIFICATION_NUM = 2;
	/// <summary>
	/// In these names the first letter is matched against the previous row's kind and the second
	/// against the current row's, with L used for image rows and S for text rows; these values are
	/// subtracted from the previous row's y.
	/// </summary>
	private const float L_TO_L_OBJECT_SPACE = 270;
	private const float L_TO_S_OBJECT_SPACE = 220;
	private const float S_TO_L_OBJECT_SPACE = 230;
	private const float S_TO_S_OBJECT_SPACE = 180;
	/// <summary>
	/// These values are added to the background height when a row of the matching pair is placed.
	/// </summary>
	private const int L_TO_L_BG_SPACE = 270;
	private const int L_TO_S_BG_SPACE = 190;
	private const int S_TO_L_BG_SPACE = 290;
	private const int S_TO_S_BG_SPACE = 180;
	/// <summary>
	/// The number of entries added by each page.
	/// </summary>
	private const int PAJER_ITEM_COUNT = 3;

	public GameObject infoTab;
	public GameObject updateTab;
	public GameObject otherTab;
	public GameObject listItem;
	public GameObject listItemImg;
	public GameObject itemList;
	public GameObject listBG;
	public GameObject listBGEnd;
	public GameObject endItems;
	public GameObject moreInfoButton;
	
	Information.ECategoryType type;
	List<Information> list;
	
	UISprite infoTabSprite;
	UISprite updateTabSprite;
	UISprite otherTabSprite;
	UISprite listBGSprite;
	Transform listBGEndTransform;
	Transform endItemsTransform;

	int listCount;
	int moreListCount;
	int OneBeforeNum;
	float OneBeforePositionY;
	bool moreBtnRepsitionFlag;

	private WebViewController webViewCtrl;
	#endregion
	#region MonoBehaviour Methods
	void Awake()
	{
		infoTabSprite = infoTab.GetComponent<UISprite>();
		updateTabSprite = updateTab.GetComponent<UISprite>();
		otherTabSprite = otherTab.GetComponent<UISprite>();
		listBGSprite = listBG.GetComponent<UISprite>();
		listBGEndTransform = listBGEnd.transform;
		endItemsTransform = endItems.transform;
		
		// This is the same empty layout that Init sets: height 190 + 40 = 230, end block at -260,
		// end items at -470 and the more button at -325.
		listBGSprite.height = L_TO_S_BG_SPACE + 40;
		listBG.GetComponent<BoxCollider>().size = new Vector3(382,listBGSprite.height, 1);
		listBGEndTransform.localPosition = new Vector3(-190,-(listBGSprite.height) - 30,0);
		endItemsTransform.localPosition = new Vector3(0,listBGEndTransform.localPosition.y - 210,0);
		moreInfoButton.transform.localPosition = new Vector3(0,listBGEndTransform.localPosition.y - 65,0);
		
		// This fixed child path must exist, otherwise reading gameObject here raises an exception.
		GameObject userInfoChildButton = transform.Find ("EndItems/Grid/RankingButton").gameObject;
		userInfoChildButton.SetActive(false);
		
		// The list stays hidden until Init activates it.
		Active(false);
	}
	#endregion

	#region private
	/// <summary>
	/// Init this instance.
	/// </summary>
	private void Init()
	{
		Active(true);
		
		// A zero OneBeforeNum sends the next row through the first-row branch of
		// RepositionListItem.
		OneBeforeNum = 0;
		OneBeforePositionY = 0;
		
		listBGSprite.height = L_TO_S_BG_SPACE + 40;
		listBGEndTransform.localPosition = new Vector3(-190,-(listBGSprite.height) - 30,0);
		listBG.GetComponent<BoxCollider>().size = new Vector3(382,listBGSprite.height, 1);
		endItemsTransform.localPosition = new Vector3(0,listBGEndTransform.localPosition.y - 210,0);
		
		// The two templates live under itemList and are kept by name; every other child is a
		// generated row and is removed.
		foreach(Transform child in itemList.transform)
		{
			if(child.gameObject.name != listItem.name && child.gameObject.name != listItemImg.name)
			{
				Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Positions the list item below the previous one and extends the list background.
	/// </summary>
	/// <param name="identificationNum">Identification number.</param>
	/// <param name="repositionItem">Item to reposition.</param>
	void RepositionListItem(int identificationNum, GameObject repositionItem)
	{
		// Example: a first text row goes to y 51 with height 130; an image row after it goes to 51
		// - 230 = -179, and the height becomes 130 + 290 = 420.
		int originBGheight = listBGSprite.height;
		switch(OneBeforeNum)
		{
		case NO_IMG_IDENTIFICATION_NUM:
			switch(identificationNum)
			{
			case NO_IMG_IDENTIFICATION_NUM:
				repositionItem.transform.localPosition = new Vector3(0, OneBeforePositionY - S_TO_S_OBJECT_SPACE, 0);
				OneBeforePositionY = repositionItem.transform.localPosition.y;
				listBGSprite.height = originBGheight + S_TO_S_BG_SPACE;
				OneBeforeNum = NO_IMG_IDENTIFICATION_NUM;
				break;
			case IMG_IDENTIFICATION_NUM:
				repositionItem.transform.localPosition = new Vector3(0, OneBeforePositionY - S_TO_L_OBJECT_SPACE, 0);
				OneBeforePositionY = repositionItem.transform.localPosition.y;
				listBGSprite.height = originBGheight + S_TO_L_BG_SPACE;
				OneBeforeNum = IMG_IDENTIFICATION_NUM;
				break;
			}
			break;
			
		case IMG_IDENTIFICATION_NUM:
			switch(identificationNum)
			{
			case NO_IMG_IDENTIFICATION_NUM:
				repositionItem.transform.localPosition = new Vector3(0, OneBeforePositionY - L_TO_S_OBJECT_SPACE, 0);
				OneBeforePositionY = repositionItem.transform.localPosition.y;
				listBGSprite.height = originBGheight + L_TO_S_BG_SPACE;
				OneBeforeNum = NO_IMG_IDENTIFICATION_NUM;
				break;
			case IMG_IDENTIFICATION_NUM:
				repositionItem.transform.localPosition = new Vector3(0, OneBeforePositionY - L_TO_L_OBJECT_SPACE, 0);
				OneBeforePositionY = repositionItem.transform.localPosition.y;
				listBGSprite.height = originBGheight + L_TO_L_BG_SPACE;
				OneBeforeNum = IMG_IDENTIFICATION_NUM;
				break;
			}
			break;
			
		default:
			switch(identificationNum)
			{
			case NO_IMG_IDENTIFICATION_NUM:
				repositionItem.transform.localPosition = new Vector3(0,21+30,0);
				OneBeforePositionY = repositionItem.transform.localPosition.y;
				listBGSprite.height = L_TO_S_BG_SPACE - 60;
				OneBeforeNum = NO_IMG_IDENTIFICATION_NUM;
				break;
			// A first image row stays where CreateItemList put it (0, 0, 0); only the height is
			// set, to 230.
			case IMG_IDENTIFICATION_NUM:
				listBGSprite.height = L_TO_S_BG_SPACE + 40;
				OneBeforePositionY = repositionItem.transform.localPosition.y;
				OneBeforeNum = IMG_IDENTIFICATION_NUM;
				break;
			}
			break;
		}
		
		// The collider follows the background height, and the end block, the end items and the
		// more button are placed relative to its bottom edge.
		listBG.GetComponent<BoxCollider>().size = new Vector3(382,listBGSprite.height, 1);
		listBGEndTransform.localPosition = new Vector3(-190,-(listBGSprite.height) - 30,0);
		endItemsTransform.localPosition = new Vector3(0,listBGEndTransform.localPosition.y - 210,0);
		moreInfoButton.transform.localPosition = new Vector3(0,listBGEndTransform.localPosition.y - 65,0);
	}
	
	/// <summary>
	/// Displaies the count of the item.
	/// </summary>
	/// <returns>The item count.</returns>
	private int DisplayItemCount()
	{
		// Each call shows one more page, so with 7 entries successive calls show 3, 6 and then 7
		// rows.
		moreListCount++;
		// The button stays hidden until Update shows it, which happens only when
		// moreBtnRepsitionFlag is set below.
		moreInfoButton.SetActive(false);
		
		// Three entries or fewer are all shown at once, with no more button.
		if (listCount <=PAJER_ITEM_COUNT)
		{
			return listCount;
		}
		
		int currentCount = PAJER_ITEM_COUNT * moreListCount;
		if(listCount <= currentCount)
		{
			return listCount;
		}
		
		moreBtnRepsitionFlag = true;
		return currentCount;
	}

	/// <summary>
	/// Creates the item list.
	/// </summary>
	private void CreateItemList()
	{
		// Rows are always built from index 0, because Init has already removed the earlier rows.
		int displayCount = DisplayItemCount();
		GameObject newListObject;
		int identificationNum = 0;
		
		for(int i=0; i<displayCount; i++)
		{
			//banner_file_nameに何も入ってないとき
			if(list[i].bannerUrl == string.Empty)
			{
				newListObject = (GameObject)Instantiate(listItem);//告知リストアイテムのオブジェクト
				identificationNum = NO_IMG_IDENTIFICATION_NUM;
			}else{
				newListObject = (GameObject)Instantiate(listItemImg);
				UITexture bannerImg = GameUtility.FindChildComponent<UITexture>(newListObject,"BannerImg");

				//batch Process
				{
					List<AvatarUtility.LoadItem> loadList = new List<AvatarUtility.LoadItem>
					{
						new AvatarUtility.LoadItem{
							imageURL = GameUtility.CreateFilePath(list[i].bannerUrl)
							,texture = bannerImg}
					};
					
					UITexture[] textureList = new UITexture[]
					{bannerImg};
					
					StartCoroutine(AvatarUtility.LoadImage(loadList,textureList));
				}
				identificationNum = IMG_IDENTIFICATION_NUM;
			}
			
			//タイプ
			UISprite infoType = newListObject.transform.FindChild("Type").GetComponent<UISprite>();
			// The sprite follows the EInfoType values; 0 and any unknown value hide the tag.
			switch(list[i].type){
			case 0:
				//デフォルト
				infoType.enabled = false;
				break;
			case 1:
				//イベント
				infoType.spriteName = "NewsBar02";
				break;
			case 2:
				//ガチャ
				infoType.spriteName = "NewsBar03";
				break;
			case 3:
				//キャンペーン
				infoType.spriteName = "NewsBar04";
				break;
			default:
				//デフォルト
				infoType.enabled = false;
				break;
			}
			
			//日時
			UILabel dateLabel = newListObject.transform.FindChild("UpdateTime").GetComponent<UILabel>();
			dateLabel.text = list[i].updateTime;
			
			//タイトル
			UILabel titleLabel = newListObject.transform.FindChild("Detail").GetComponent<UILabel>();
			titleLabel.text = list[i].detail;
			
			//URL
			InformationItem item = newListObject.GetComponent<InformationItem>();
			item.InfoURL = list[i].transitUrl;
			
			Transform itemTransform = newListObject.transform;
			// The row is parented, given unit scale and zeroed before repositioning, because a
			// first image row keeps this zero position.
			itemTransform.parent = itemList.transform;
			itemTransform.localScale = new Vector3(1,1,1);
			itemTransform.localPosition = new Vector3(0,0,0);
			
			RepositionListItem(identificationNum, newListObject);
			
			newListObject.SetActive(true);
		}
	}
	#endregion
	#region Event Method
	void Update()
	{
		Vector3 moreInfoButtonPosition = moreInfoButton.transform.localPosition;
		// The more button is kept 65 units below the end block on every frame.
		if(moreInfoButtonPosition.y != listBGEndTransform.localPosition.y - 65)
		{
			moreInfoButton.transform.localPosition = new Vector3(0,listBGEndTransform.localPosition.y - 65,0);
		}
		
		// The button is only revealed after it has been realigned, and the flag is cleared so this
		// happens once per page.
		if(moreInfoButton.transform.localPosition.y == listBGEndTransform.localPosition.y - 65 && moreBtnRepsitionFlag)
		{
			moreInfoButton.SetActive(true);
			moreBtnRepsitionFlag = false;
		}
	}
	#endregion
	#region Button
	/// <summary>
	/// Opens the info list.
	/// </summary>
	public void OpenInfoList()
	{
		Transform parent = transform.parent;
		// Resetting the scroll panel's position and clip offset together shows the list from the
		// top.
		parent.localPosition = new Vector3(0,0,0);
		parent.GetComponent<UIPanel>().clipOffset = new Vector2(0,0);
		
		OnInfoTab();
	}
	
	public void Active(bool active = false)
	{
		gameObject.SetActive(active);
	}
	
	// 情報タブ
	public void OnInfoTab()
	{
		Init();
		// Resetting the page count makes the tab start at its first page; the other two tabs do
		// the same.
		moreListCount = 0;
		infoTabSprite.spriteName = "NewsTab01";
		infoTabSprite.depth = ACTIVE_DEPTH;
		updateTabSprite.spriteName = "NewsTabGray02";
		updateTabSprite.depth = INACTIVE_DEPTH;
		otherTabSprite.spriteName = "NewsTabGray03";
		otherTabSprite.depth = INACTIVE_DEPTH;
		type = Information.ECategoryType.INFO;
		
		list = InformationManager.I.GetInformationList(type);
		listCount = list.Count;
		
		CreateItemList();
	}
	
	// 更新タブ
	public void OnUpdateTab()
	{
		Init();
		moreListCount = 0;
		infoTabSprite.spriteName = "NewsTabGray01";
		infoTabSprite.depth = INACTIVE_DEPTH;
		updateTabSprite.spriteName = "NewsTab02";
		updateTabSprite.depth = ACTIVE_DEPTH;
		otherTabSprite.spriteName = "NewsTabGray03";
		otherTabSprite.depth = INACTIVE_DEPTH;
		type = Information.ECategoryType.UPDATE;
		
		list = InformationManager.I.GetInformationList(type);
		listCount = list.Count;
		CreateItemList();
	}
	
	//その他タブ
	public void OnOtherTab()
	{
		Init();
		moreListCount = 0;
		infoTabSprite.spriteName = "NewsTabGray01";
		infoTabSprite.depth = INACTIVE_DEPTH;
		updateTabSprite.spriteName = "NewsTabGray02";
		updateTabSprite.depth = INACTIVE_DEPTH;
		otherTabSprite.spriteName = "NewsTab03";
		otherTabSprite.depth = ACTIVE_DEPTH;
		type = Information.ECategoryType.OTHER;
		
		list = InformationManager.I.GetInformationList(type);
		listCount = list.Count;
		CreateItemList();
	}

	/// <summary>
	/// List追加ボタン
	/// </summary>
	public void OnMoreListButton()
	{
		// Unlike the tabs, this keeps moreListCount, so the rebuilt list is one page longer.
		Init();
		CreateItemList();
	}

	/// <summary>
	/// 村 見取り図ボタン
	/// </summary>
	public void OnHouseBanner()
	{
		// One popup reference is shared by the three web view buttons, and each replaces the one
		// before it.
		if( webViewCtrl != null )
		{
			webViewCtrl.hide();
			DestroyImmediate( webViewCtrl );
		}
		webViewCtrl = PopupUtility.CreateWebViewPopup(WebViewConfig.WEBVIEW_HOUSE_FLOOR_MAP,true,"webview",null,true,true);
	}

	/// <summary>
	/// 村 カタログボタン
	/// </summary>
	public void OnManualButton()
	{
		if( webViewCtrl != null )
		{
			webViewCtrl.hide();
			DestroyImmediate( webViewCtrl );
		}
		webViewCtrl = PopupUtility.CreateWebViewPopup(WebViewConfig.WEBVIEW_HOUSE_MANUAL,true,"webview",null,true,true);
	}

	/// <summary>
	/// 質問ボタン
	/// </summary>
	public void OnQuestionButton()
	{
		if( webViewCtrl != null )
		{
			webViewCtrl.hide();
			DestroyImmediate( webViewCtrl );
		}
		webViewCtrl = PopupUtility.CreateWebViewPopup(LGWeb.GetFAQUrl(),true,"webview",null,true,true);
	}
	#endregion
}
