/*
 * Drives one row of the receipt box list: SetReceiptBoxItem fills the name, detail and deadline
 * labels, chooses whether Sell or Delete is visible, and starts the icon load. The icon coroutine
 * waits for the icon loader, then loads the image for the cached item into the row's texture and
 * sprite. Button callbacks hand the cached item to subscribers; selling first shows a confirmation
 * popup priced from the item's charm and the manager's sell rate.
 */
using UnityEngine;
using System.Collections;

//--------------------------------------------------
// ボックスアイテムコントローラー
//--------------------------------------------------
public class ReceiptBoxItemController : MonoBehaviour {

	/// <summary>
	/// テキストグループ
	/// </summary>
	public enum ETextGroup{
		Name,
		Detail,
		Time,
		Num
	}

	/// <summary>
	/// ボタン
	/// </summary>
	private enum EBtn
	{
		Delete,
		Sell,
		Num
	}

	//OBJECT参照
	public UITexture itemTexture;
	public UISprite itemSprite;
	/// <summary>
	/// Indexed by ETextGroup, and uiBtn by EBtn; Start asserts both lengths match the enum counts.
	/// </summary>
	public UILabel[] labels;
	public GameObject[] uiBtn;
    
    //icon loader
    ItemIconLoader iconLoader = null;

	//cache
	private ReceiptBoxItem boxItem;
	public ReceiptItemReceivePopup deletePopup;
	/// <summary>
	/// Keeps the open sale popup so a later press can destroy it and the popup callback can close
	/// it.
	/// </summary>
	private GameObject sellPopupInstance = null;

	//CALLBACK
	public delegate void OnReceiveBtnDelegate(ReceiptBoxItem item);
	public event OnReceiveBtnDelegate OnReceiveBtnEvent;

    public delegate void OnDeleteConfirmBtnDelegate(ReceiptBoxItem item);
    public event OnDeleteConfirmBtnDelegate OnDeleteConfirmEvent;

    public delegate void OnDeleteBtnDelegate(ReceiptBoxItem item);
    public event OnDeleteBtnDelegate OnDeleteBtnEvent;

	public delegate void OnSellBtnDelegate(ReceiptBoxItem item);
	public event OnSellBtnDelegate OnSellBtnEvent;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Start()
	{
		Utility.ASSERT(labels.Length == (int) ETextGroup.Num);
		Utility.ASSERT(uiBtn.Length == (int)EBtn.Num);
	}

	/// <summary>
	/// ボックスアイテムのセットアップ
	/// </summary>
	/// <param name="item">ボックスアイテム</param>
	public void SetReceiptBoxItem(ReceiptBoxItem item)
	{
		boxItem = item;

		//テキストセット
		labels[(int)ETextGroup.Name].text = boxItem.ItemData.ItemName;
		labels[(int)ETextGroup.Detail].text = "[000000]" + boxItem.ItemData.Detail;

		//個別ボタンドサポート
		bool bInterior= (item.ItemData.ItemType == Item.EItem.Avatar ||item.ItemData.ItemType == Item.EItem.Interior);
		// Avatar and Interior items can be sold, so they show Sell and hide Delete; every other
		// type shows Delete instead.
		uiBtn[(int)EBtn.Sell].SetActive(bInterior);
		uiBtn[(int)EBtn.Delete].SetActive(!bInterior);

		if (boxItem.ReceiptBoxItemLimit > 0){
			long unixTime = boxItem.ReceiptBoxItemLimit;
			System.DateTime dateTimeBaseOn = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			// The limit is seconds since the Unix epoch in UTC, then shifted to local time; for
			// example 86400 is 1970/01/02 00:00 UTC before the local offset.
			System.DateTime covertedTime = dateTimeBaseOn.AddSeconds(unixTime).ToLocalTime();
			labels[(int)ETextGroup.Time].text = string.Format("受取期限：{0}まで", covertedTime.ToString("yyyy/MM/dd HH:mm"));
		}else{
			labels[(int)ETextGroup.Time].text = string.Empty;
		}

        //画像セット
        SetTexture();
    }

    /// <summary>
    /// WaitLoad:OnLoadEnd
    /// </summary>
    /// <returns>IEnumerator</returns>
    private IEnumerator OnLoadEndIcon()
    {
        while (!iconLoader.IsFinish()) yield return null;
        
        //bonusItem set
        System.Collections.Generic.List<GachaManager.ItemData> aItemData = new System.Collections.Generic.List<GachaManager.ItemData>();
        // The loop above waits one frame at a time until the loader finishes; the box item is then
        // wrapped as a single template entry so it maps to the one texture and sprite passed
        // below.
        GachaManager.ItemData bonusItem = ReceiptBoxUtility.CreateItemTemplate(boxItem);
        aItemData.Add(bonusItem);
        
        StartCoroutine(UIUtility.LoadItemImage(
            aItemData.Count,
            aItemData.ToArray(),
            new UITexture[1] { itemTexture }, 
            new UISprite[1] { itemSprite }, 
            this.iconLoader, 
            null ));
    }

    /// <summary>
    /// UIへ画像をセットする
    /// </summary>
    public void SetTexture()
    {
        // The coroutine reads boxItem, so SetReceiptBoxItem must have cached an item before this
        // runs.
        iconLoader = UIUtility.GetItemIconLoader();
        iconLoader.Load(null);
        StartCoroutine(OnLoadEndIcon());
    }

	//CALLBACK
	#region BtnCallback

	/// <summary>
	/// アイテム受取ボタンコールバック
	/// </summary>
	public void OnGetBtn()
	{
		if (OnReceiveBtnEvent != null){
			OnReceiveBtnEvent(boxItem);
		}
	}

    /// <summary>
    /// 削除確認ボタンほコールバック
    /// </summary>
    public void OnDeleteConfirmBtn()
    {
        if (OnDeleteConfirmEvent != null)
        {
            OnDeleteConfirmEvent(boxItem);
        }
    }

	/// <summary>
	/// アイテム削除ボタンコールバック
	/// </summary>
	/// <param name="type">アイテムの運営からのプレゼントかどうか</param>
	public void OnDeleteBtn(ReceiptItemReceivePopup.EPopUpType type)
	{
		if (OnDeleteBtnEvent != null){
			OnDeleteBtnEvent(boxItem);
		}
	}

	/// <summary>
	/// アイテム売却ボタンコールバック
	/// </summary>
	public void OnSellBtn()
	{
		if (!Utility.VERIFY(boxItem.ItemData.ItemType == Item.EItem.Avatar || boxItem.ItemData.ItemType == Item.EItem.Interior)){
			return;
		}

		// Removes any popup left from an earlier press so only one sale dialog exists at a time.
		DestroyImmediate(sellPopupInstance);
		sellPopupInstance = PopupUtility.CreateSaleCheckPopup();

		float sellRate = ReceiptBoxManager.I.AvatarSellRate;
		string message ="このアバターを売却しますか？";
		if(boxItem.ItemData.ItemType == Item.EItem.Interior){
			sellRate = ReceiptBoxManager.I.HouseAvatarSellRate;
			message ="このインテリアを売却しますか？";
		}
		
		// Interiors use the house rate, others the avatar rate; the cast truncates, so charm 99 at
		// rate 0.5 gives 49.5 and a price of 49.
		int price =  (int)( (float)boxItem.Charm * sellRate);
		PopupUtility.ShowSaleCheckPopup(sellPopupInstance,OnSellCallback, boxItem.ItemData.ItemName,message, itemTexture.mainTexture, price, boxItem.Charm);
	}

	public void OnSellCallback(ScriptPopupButton btn){
		// Only Yes raises the sell event; the popup is destroyed whichever button closed it.
		if (btn == ScriptPopupButton.Yes)
		{
			if (OnSellBtnEvent != null){
				OnSellBtnEvent(boxItem);
			}
		}
		Destroy(sellPopupInstance);
	}


	#endregion
    
}
