/*
 * Builds the grid of point rewards on the campaign top screen. PresentItemUnit takes one item row
 * out of the grid as a template and fills a list of PresentItem records with points, names and got
 * flags. It clones the template once per record into the grid, copies the values across,
 * repositions the grid, and marks the CampaignEntryController ready. Each clone writes its values
 * into its labels and icon in Start and shows its right half only when right_visible_flag is set,
 * so one row holds up to two rewards.
 */
using System.Collections.Generic;

using UnityEngine;

public class PresentItem : MonoBehaviour
{
	public CampaignEntryController campaignEntry;
    
    public UITexture leftIconTexture;
	public UISprite leftIconSprite;

    public UITexture rightIconTexture;
    public UISprite rightIconSprite;
    
    public bool left_get;
    public int left_point;
    public string left_name;
    
    public bool right_visible_flag;
    public bool right_get;
    public int right_point;
    public string right_name;
    
    private void Start(){

        // Child objects are looked up by fixed paths under Left and Right, so the row template
        // must contain them.
        UILabel PointText = this.transform.Find("Left/PointText").GetComponent<UILabel>();
        PointText.text = string.Format("【{0}】pt", this.left_point.ToString());
        
        UILabel ItemName = this.transform.Find("Left/ItemName").GetComponent<UILabel>();
        ItemName.text = this.left_name.ToString();

        UITexture DecoCPIconGet = this.transform.Find("Left/DecoCPIconGet").GetComponent<UITexture>();
        DecoCPIconGet.enabled = this.left_get;
        
        // Right is switched on or off explicitly on every row, because all rows are clones of one
        // template.
        if(right_visible_flag){
            
            GameObject Right = this.transform.Find("Right").gameObject;
            Right.SetActive(true);
            
            PointText = this.transform.Find("Right/PointText").GetComponent<UILabel>();
            PointText.text = string.Format("【{0}】pt", this.right_point.ToString());
            
            ItemName = this.transform.Find("Right/ItemName").GetComponent<UILabel>();
            ItemName.text = this.right_name.ToString();
            
            DecoCPIconGet = this.transform.Find("Right/DecoCPIconGet").GetComponent<UITexture>();
            DecoCPIconGet.enabled = this.right_get;
        
        } else {
            GameObject Right = this.transform.Find("Right").gameObject;
            Right.SetActive(false);
        }
        
    }

}

/// @file PresentItemUnit.cs
/// キャンペーントップ画面Unit
/// アイテムリスト配置処理
/// <summary>
/// キャンペーントップ画面Unit、アイテムリスト配置処理
/// </summary>
public class PresentItemUnit : UnitBehaviour
{
    public CampaignEntryController CampaignEntryController;
    private GameObject presentEntry;
    private List<PresentItem> presents;
    private ApiRequest request;
    
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake()
	{
        // The template is taken out of the grid and deactivated. Otherwise loadList, which
        // destroys every grid child, would delete it; detaching it also means each clone starts
        // inactive.
        this.presentEntry = this.transform.Find("ScrollView/Grid/Item").gameObject;
		this.presentEntry.transform.parent = null;
		this.presentEntry.SetActive(false);
        
        // DecoCPTicker/EndTimeCountText
        UILabel EndTimeCountText = this.transform.Find("DecoCPTicker/EndTimeCountText").gameObject.GetComponent<UILabel>();
        EndTimeCountText.text = "【残り時間】終了まであと[E5004F]100日10時間10分";
        
        // ScrollView/ScrollTop/DecoCPBoyfriendMessage/BoyFriendMessageText
        UILabel BoyFriendMessageText = this.transform.Find("ScrollView/ScrollTop/DecoCPBoyfriendMessage/BoyFriendMessageText").gameObject.GetComponent<UILabel>();
        BoyFriendMessageText.text = "[000000]コメント1\n[E5004F]コメント[-]2\nコメント3";
        
        this.LoadPresents();
        
	}
	
	/// <summary>
	/// 終了時処理.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// クリアしておかないと次のシーン遷移が出来ない
		BattleDataManager.I.Friends = null;
		
	}
 
    /// <summary>
    /// リスト情報読込処理
    /// </summary>
	private void loadList()
	{
        GameObject gridObject = this.transform.Find("ScrollView/Grid").gameObject;

        List<GameObject> removeChilds = new List<GameObject>();
		// Children are collected first and then detached and destroyed, so the grid is not changed
		// while it is being enumerated. Detaching also keeps them out of Reposition, because
		// Destroy takes effect only later in the frame.
		foreach (Transform t in gridObject.transform)
		{
			removeChilds.Add(t.gameObject);
		}
		foreach (GameObject obj in removeChilds)
		{
            obj.transform.parent = null;
			Destroy(obj);
		}
		
		foreach (PresentItem p in this.presents)
		{
			GameObject item = (GameObject)Instantiate(this.presentEntry);
	
            PresentItem PresentItem = item.GetComponent<PresentItem>();
            PresentItem.left_get = p.left_get;
            PresentItem.left_point = p.left_point;
            PresentItem.left_name = p.left_name;
            PresentItem.right_visible_flag = p.right_visible_flag;
            PresentItem.right_get = p.right_get;
            PresentItem.right_point = p.right_point;
            PresentItem.right_name = p.right_name;
            
            PresentItem.campaignEntry = this.CampaignEntryController;

			// リスト配置
			item.transform.parent = gridObject.transform;
			// Activated only after the values are copied, so PresentItem.Start reads the copied
			// values.
			item.SetActive(true);
		}

        // リスト整列
        gridObject.GetComponent<UIGrid>().Reposition();
        
        // Set only after the grid has been rebuilt and repositioned.
        this.CampaignEntryController.IsPresentReady = true;
        
	}

    // 絵見せ表示の取得
	private void LoadPresents()
	{
        //表示アイテムの一覧を登録
        this.presents = new List<PresentItem>();
        int count = 11;

        // Rows pair consecutive points. With count 11, roop is 11 / 2 + 1 = 6 rows. Row ii shows
        // point ii*2+1 on the left and ii*2+2 on the right while count > ii*2+2, so rows 0 to 4
        // show points 1 to 10 and row 5 shows only 11.
        int roop = ( count / 2 ) + 1;
        for(int ii = 0; ii < roop; ii++){
            PresentItem item = new PresentItem();
            item.left_point = ii * 2 + 1;
            item.left_name = "ワンピース";
            // Got flags are true for rows 0 to 6, so all six rows built here are marked as got.
            item.left_get = (ii < 7 );
            if(count > ii * 2 + 2 ){
                item.right_visible_flag = true;
                item.right_point = ii * 2 + 2;
                item.right_name = "ワンピース";
                item.right_get = (ii < 7 );
            } else {
                item.right_visible_flag = false;
            }
            this.presents.Add(item);
        }

        //表示リストの生成
        loadList();

	}

    /// <summary>
    /// 絵見せ表示処理
    /// </summary>
    /// <param name="request"></param>
    public override void PreRequest(ApiRequest request)
	{
		// Stores the request and rebuilds the whole list, replacing the rows that Awake placed.
		this.request = request;

		this.LoadPresents();
	}
}
