/*
 * Drives the house closet panel: twelve category tab buttons, a sortable scroll list of owned
 * items, an item info panel and a tool balloon. SetCategoryCallBack stores the item list and wires
 * each tab button to OnCategoryButton with its own index. OnCategoryButton sorts that shared list
 * in place, keeps items that match the tab and are not base items, and hands the rows to
 * ClosetScrollUI. SwitchClosetMode picks the interior or exterior tab set; eCurrent holds the
 * selected tab, with Num meaning none. Button handlers forward to events only when they have
 * subscribers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HouseClosetUI : UnitBehaviour
{
    //--------------------------------------------------------
    // enum
    //--------------------------------------------------------
	private enum EBtnType
	{
		off,
		on,
	};
	private enum EBalloonType
	{
		up,
		down,
	}
	public enum ESortType
	{
		None,
		High,
		Low,
		New,
		Old,
	};
    public delegate void OnClickAvatarInfoDelegate(HouseAvataClosetItem closetItemUI);
    public delegate void OnAvatarRotateDelegate(HouseAvatarInfo info);
    public delegate void OnAvatarPutOffDelegate(HouseAvatarInfo info);
    //--------------------------------------------------------
    // public property
    //--------------------------------------------------------
    public HouseClosetMenuCategory.ESelectMenuBtn ActiveButton
    {
		get {
			return eCurrent;
		}
	}
    //--------------------------------------------------------
    // inspecter property2D
    //--------------------------------------------------------
    public ClosetScrollUI   closetScrollUI = null;
    public UIButtonSelector[]   categoryButton = null;
    public HouseTargetToolBalloon   toolBalloon = null;
    private bool    isInterior;
    //-----------
    // info
    public HouseClosetInteriorInfoUI    infoUI = null;
    //-----------
    // scroll
    public UIScrollView     scrollView = null;
    //-----------
    // avatarnum
    public GameObject uiNumLabel;
    //-----------
    // 設定ボタン
    public UICommonButtonDisable uiBtnDisable = null;
    //--------------------------------------------------------
    // コールバック登録
    //--------------------------------------------------------
    public event OnClickAvatarInfoDelegate OnClickInfoEvent =null;
    public event OnAvatarRotateDelegate OnAvatarRotateEvent = null;
    public event OnAvatarPutOffDelegate OnAvatarPutOffEvent = null;
    public event System.Action OnSellEvent = null;
    public event System.Action OnResetEvent = null;
    public event System.Action OnAllRestEvent = null;
    public event System.Action OnDecideEvent = null;
    //--------------------------------------------------------
    // private
    //--------------------------------------------------------
	private HouseClosetMenuCategory.ESelectMenuBtn eCurrent;
    private UserStatus userStatus = null;
    public  System.Action OnFooterSwitch = null;
    // 並び替えのキャッシュ
    private ESortType currentSortType = 0;
    private HouseAvatarClosetItemList currentItemList = null;
    
    // ------------------------------------
    // 並び替え
    // ------------------------------------
    private static int CompareHigh(HouseAvataClosetItem a, HouseAvataClosetItem b)
    {
        return b.Charm - a.Charm;
    }
    private static int CompareLow(HouseAvataClosetItem a, HouseAvataClosetItem b)
    {
        return a.Charm - b.Charm;
    }
    private static int CompareNew(HouseAvataClosetItem a, HouseAvataClosetItem b)
    {
        // ClosetIds[0] is an item's largest closet id because SetClosetItem adds ids in descending
        // order. ToArray makes a new array on each comparison.
        return b.ClosetIds[0] - a.ClosetIds[0];
    }
    private static int CompareOld(HouseAvataClosetItem a, HouseAvataClosetItem b)
    {
        return a.ClosetIds[0] - b.ClosetIds[0];
    }

    //--------------------------------------------------------
    // API
    //--------------------------------------------------------
    /// <summary>
    /// リクエスト完了時コールバック
    /// </summary>
    public override void OnRequestCompleted()
    {
        base.OnRequestCompleted();

        // ルームコーデのセット数設定
        User user = UserManager.I.Me;
        // Shows the count over the maximum, for example "12/50".
        string numText = user.AvatarRoomItemCount.ToString() + "/" + user.AvatarRoomItemCountMax.ToString();
        SetHouseAvatarNumText(numText);
    }
    //--------------------------------------------------------
    // override
    //--------------------------------------------------------
    public void SwitchClosetMode( bool closet )
    {
        isInterior = closet;
        // Resets the selection to Num, so no tab stays marked after a mode switch.
        eCurrent = HouseClosetMenuCategory.ESelectMenuBtn.Num;
        // Hides every button, then shows one in the off state only if its index equals a value of
        // the mode's menu enum. Interior shows 0 to 6 and 10; exterior shows 7 to 11.
        for ( int i = 0 ; i < categoryButton.Length ; ++i)
        {
            UIButtonSelector btn = categoryButton[i];
            btn.SetAllDeActive();
            if( isInterior )
            {
                // インテリアの準備
                foreach(HouseClosetMenuCategory.EInteriorMenu val in Enum.GetValues(typeof(HouseClosetMenuCategory.EInteriorMenu)))
                {
                    if ( i == (int)val )
                    {
                        btn.SetActive( EBtnType.off.ToString() );
                    }
                }
            }
            else
            {
                // エクステリアの準備
                foreach ( HouseClosetMenuCategory.EExteriorMenu val in Enum.GetValues(typeof(HouseClosetMenuCategory.EExteriorMenu)))
                {
                    if( i == (int)val )
                    {
                        btn.SetActive( EBtnType.off.ToString() );
                    }
                }
            }
        }

        // スクロールリセット
        scrollView.ResetPosition();

        HideTool();
    }
    protected override void Start()
    {
		base.Start ();

        // カテゴリボタンが十二個であること
        Utility.ASSERT_MESS( categoryButton.Length == 12 , "InValid Param");

        // ユーザー情報取得
        userStatus = UserStatusManager.I.GetUserStatus( UserManager.I.Me.Id );

		// カテゴリ全選択状態を強制
        eCurrent = HouseClosetMenuCategory.ESelectMenuBtn.Num;
		OnCategoryButton ( (int)HouseClosetMenuCategory.ESelectMenuBtn.All , ESortType.None , null );

        // 見た目を初期化
		SwitchClosetMode(isInterior);

        // ---------------------
        // 登録
        // ---------------------
        // 工具
        toolBalloon.OnAvatarRotateEvent += OnAvatarRotateCallback;
        toolBalloon.OnAvatarPutOffEvent += OnAvatarPutOffCallback;

        // 一番最初は設定ボタン押せない
        SetEnableDecideBtn( false );

        Utility.ASSERT( userStatus != null );
	}
    public void SetCategoryCallBack( HouseAvatarClosetItemList itemList = null )
    {
        // コールバック対策
        int arrayNum = 0;
        // Kept so SetBtnOn can re-run OnCategoryButton without being passed a list.
        currentItemList = itemList;
        // 各ボタンにコールバックを配置
        foreach ( UIButtonSelector selectBtn in categoryButton )
        {
            // ルームコーデピック内で被らない様に一度非選択にしてから
            selectBtn.SetAllDeActive();
            selectBtn.SetActive( EBtnType.off.ToString() );

            // 各ボタンにコールバックを配置
            int finalIndex = arrayNum;
            EventDelegate categoryEvent = new EventDelegate( delegate()
            {
                OnCategoryButton(finalIndex, currentSortType , itemList);
            });
            foreach ( UIButtonSelector.UIButtonObject selectChild in selectBtn.buttonList )
            {
                selectChild.gameObject.GetComponent<UIButton>().onClick.Add( categoryEvent );
            }

            ++arrayNum;
        }
    }
    public void OnCategoryButton( int index , ESortType sortType , HouseAvatarClosetItemList itemList = null)
    {
		// Does nothing before Start has loaded userStatus or when there is no list to show.
		if( userStatus == null)
			return;

        if (itemList == null) 
            return;
        // Remembered so later tab clicks from SetCategoryCallBack reuse the same sort.
        currentSortType = sortType;

        // ボタンのON/OFF切り替え
        SetBtnOff( this.eCurrent );
        this.eCurrent = (HouseClosetMenuCategory.ESelectMenuBtn)index;
        categoryButton[index].SetDeActive( EBtnType.off.ToString() );
        categoryButton[index].SetActive( EBtnType.on.ToString() );

        // スクロールビューにアイテム情報を載せるためのリスト作成
        List<HouseAvataClosetItem> list = itemList.ItemList;

        // 並び替え
        switch ( sortType )
        {
            case ESortType.None:
                list.Sort( CompareHigh );
                break;
            case ESortType.High:
                list.Sort( CompareHigh );
                break;
            case ESortType.Low:
                list.Sort( CompareLow );
                break;
            case ESortType.New:
                list.Sort( CompareNew );
                break;
            case ESortType.Old:
                list.Sort( CompareOld );
                break;
        }

        // 配置してよいかどうかの判定リスト
        List<ClosetScrollUI.Item> scrollItemInfoList = new List<ClosetScrollUI.Item>();
        {
            // 配置してよいか& スクロールビューにアイテム情報を載せられるような数に変える
            int num = list.Count;
            for (int i = 0; i < num; ++i)
            {
                var item = list[i];
                // Keeps items matching the current tab that are not base items. An item with
                // TotalNum 3 and UseNum 1 becomes a row with totalNum 3, num 2 and isSelected
                // true.
                if ( CheckCategory( item.AreaId , item.CategoryId , eCurrent )            // カテゴリが一致
                    && !CheckBaseItem( item.ItemId ) // ベースアイテムでない
                )
                {
                    scrollItemInfoList.Add( new ClosetScrollUI.Item() {
                        isSelected = item.SetFlag ,  // false 未選択   true 選択中
                        totalNum = item.TotalNum,// 総数
                        num = item.TotalNum - item.UseNum,    //残数
                        info = item,
                    });
                }
            }
        }

        // UIに情報を流す(アイテム配置をスクロールビューにやらせている)
        closetScrollUI.AddItems( scrollItemInfoList.ToArray() , OnAvatarInfoClick );
    }
    public void SetBtnOn( HouseClosetMenuCategory.ESelectMenuBtn eBtnId , ESortType type )
    {
        // Uses currentItemList from the last SetCategoryCallBack. Without one, OnCategoryButton
        // returns early, but the tab is still switched on below.
        int id = (int)eBtnId;

        // 不正でないか
        if (id < categoryButton.Length)
        {
            SetBtnOff(eCurrent);

            // ボタンのON/OFF切り替え
            this.OnCategoryButton( id , type , currentItemList );
            categoryButton[id].SetDeActive(EBtnType.off.ToString());
            categoryButton[id].SetActive(EBtnType.on.ToString());
        }                
    }
    private void SetBtnOff( HouseClosetMenuCategory.ESelectMenuBtn eBtnId )
    {
        // Skips Num and any index at or past the button count.
        int id = (int)eBtnId;

        // 不正でないか
        if (id < categoryButton.Length)
        {
            categoryButton[id].SetDeActive(EBtnType.on.ToString());
            categoryButton[id].SetActive(EBtnType.off.ToString());
        }
    }
    //--------------------------------------------------------
    // callback
    //--------------------------------------------------------
    public void OnPullButton()
    {
        if( OnFooterSwitch != null )
            OnFooterSwitch();
    }
	public bool SetHouseAvatarNumText( string text) 
	{
        return GameUtility.SetLabelText(uiNumLabel, text);
	}
    //--------------------------------------------------------
    // own methods
    //--------------------------------------------------------
    public bool CheckBaseItem(int itemId )
    {
        return HouseAvatarManager.I.CheckBaseItem(itemId);
    }
    public bool CheckCategory(int areaId, int categoryId, HouseClosetMenuCategory.ESelectMenuBtn eTabIndex)
    {
		// The integer ids are cast to enums. isInterior decides which union the All tab checks.
		HouseLayerInfo.Area area = (HouseLayerInfo.Area) areaId;
		HouseCategoryInfo.Category category = (HouseCategoryInfo.Category) categoryId;
		return HouseClosetMenuCategory.CheckCategory (area, category, eTabIndex, isInterior);
    }
    public void OnAvatarInfoClick( HouseAvataClosetItem closetItemUI )
    {
        // Shows the info panel before notifying listeners. The tutorial event then fires on every
        // click.
        infoUI.SetActive();
        infoUI.SetName( closetItemUI.Name );
        infoUI.SetCharm( closetItemUI.Charm );
        
        if( OnClickInfoEvent != null )
        {
            OnClickInfoEvent( closetItemUI );
        }
        //-----------------------------------------
        // コールバック
        //-----------------------------------------
        // アイテム選択時のチュートリアルトリガー
        TutorialEngine.FireEvent( TutorialConfig.ETutorialMessage.houseItemSelect.ToString() );
    }
    /// <summary>
    /// Fills the same info panel as a click but raises no event and no tutorial trigger.
    /// </summary>
    public void ShowTool( HouseAvatarInfo info , HouseAvataClosetItem closetItemUI )
    {
        infoUI.SetActive();
        infoUI.SetName( closetItemUI.Name );
        infoUI.SetCharm( closetItemUI.Charm );
        
        toolBalloon.ShowTool(info);
    }
    public void HideTool()
    {
        toolBalloon.HideTool();
    }
    /// <summary>
    /// Relays rotate and put-off requests from the tool balloon, subscribed in Start.
    /// </summary>
    public void OnAvatarRotateCallback( HouseAvatarInfo info)
    {
        // コールバック
        if( OnAvatarRotateEvent != null )
            OnAvatarRotateEvent( info );
    }
    public void OnAvatarPutOffCallback( HouseAvatarInfo info )
    {
        // コールバック
        if( OnAvatarPutOffEvent != null )
            OnAvatarPutOffEvent( info );
    }
    public void OnSellBtn()
    {
        if( OnSellEvent != null )
            OnSellEvent();
    }
    public void OnResetBtn()
    {
        if( OnResetEvent != null )
            OnResetEvent();
    }
    public void OnAllResetBtn()
    {
        if( OnAllRestEvent != null )
            OnAllRestEvent();
    }
    public void OnDecideBtn()
    {
        if( OnDecideEvent != null )
            OnDecideEvent();
    }
    public void SetEnableDecideBtn( bool enable )
    {
        // Toggles the decide button, which Start disables.
        uiBtnDisable.SetEnable( enable );
    }
}
