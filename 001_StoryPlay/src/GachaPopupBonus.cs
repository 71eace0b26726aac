/*
 * Shows one confetti popup per duplicate-bonus reward in the current gacha result. SetBonusGacha
 * collects items with bonus_flag 1 and starts loading their images. ShowPopup then starts Update's
 * cycle: it waits for the loader and images, shows the popup for bonusCount, and moves to the next
 * reward once the button is pressed and the popup closes. After the last one, it enters eFinish,
 * shows the blocker and rests in eWait.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaPopupBonus : MonoBehaviour
{
	private enum EState
	{
		eWait = 0,
		eCreate,
		eShow,
		eFinish,
	}

	private EState			eState			= EState.eWait;
	private GameObject 		itemBonusPopup	= null;
	private ItemIconLoader	loadIcon		= null;
	private UITexture[]		textures		= null;
	private UISprite[]		sprites			= null;
	private int				bonusCount		= 0;
	private bool			bClose			= false;
	private	bool			bItemImage		= false;
	
	public List<GachaManager.ItemData>	bonusDataList	= new List<GachaManager.ItemData>();

	public void Awake()
	{
		// The shared icon loader starts immediately, and IsLoading reports true until it finishes.
		loadIcon = UIUtility.GetItemIconLoader();
		loadIcon.Load( null );
		eState = EState.eWait;
	}

	void Update()
	{
		switch( eState )
		{
		case EState.eCreate:
			if( IsLoading() || !bItemImage )
			{
				return;
			}

			// bonusCount must index a loaded entry. With an empty list, SetBonusGacha starts no
			// load for this wait to end on.
			CreateBonusPopup( bonusDataList[ bonusCount ],textures[ bonusCount ] );
			
			//暗転を解除　ローディングを消す
            UIUtility.HideBlocker();
            LoadingIconManager.I.HideLoadingIconAnime();

			eState = EState.eShow;
			break;
		case EState.eShow:
			// Waits until the button has been pressed and the popup has deactivated before
			// creating the next one.
			if( itemBonusPopup.activeSelf || !bClose )
			{
				return;
			}
			eState = EState.eCreate;
			break;
		case EState.eFinish:
            UIUtility.ShowBlocker(5000);
			eState = EState.eWait;
			break;
		}
	}

    /// <summary>被りボーナスが確認された場合、指定条件をクリアしていれば、true をを戻す</summary>
    public bool IsBonus()
	{
		return 0 < bonusDataList.Count ? true : false;
	}

    /// <summary>データロード状態確認</summary>
    public bool IsLoading()
	{
        return !loadIcon.IsFinish ();
	}

    /// <summary>演出終了状態確認</summary>
    public bool IsFinish()
	{
		// Also true before ShowPopup, because the initial state is eWait.
		return (eState == EState.eFinish || eState == EState.eWait) ? true : false;
	}

	/// <summary>ボーナスポップアップ表示</summary>
	public void ShowPopup()
	{
		eState = EState.eCreate;
	}

	/// <summary>ガチャ被りデータ読み込み</summary>
	public void SetBonusGacha( GameObject root )
	{
		itemBonusPopup = PopupUtility.CreateConfettiPopup();

		// bonus_flag == 1 (ガチャ演出時に被った報酬情報)を見ている
		bonusCount = 0;
		bonusDataList.Clear();
		for( int iCount=0; iCount<GachaManager.I.ResultData.item_num; iCount++ )
		{
			GachaManager.ItemData data = GachaManager.I.ResultData.item_data[ iCount ];

			if( data.bonus_flag == 1 )//この部分
			{
				bonusDataList.Add( data );
			}
		}

		if( 0 < bonusDataList.Count )//登録ガチャ被りがある場合
		{
			int bonusListNum = bonusDataList.Count;
			textures = new UITexture[ bonusListNum ];
			sprites = new UISprite[ bonusListNum ];
			
			//アイテム画像の貼り付け
			for( int iCount = 0; iCount < bonusListNum; iCount++ )
			{
				// Each bonus gets a UITexture and a UISprite added to root as image targets,
				// index-aligned with bonusDataList.
				textures[ iCount ] = root.AddComponent< UITexture >();
				sprites[ iCount ] = root.AddComponent< UISprite >();
			}

			bItemImage = false;
			// bItemImage becomes true in the coroutine callback, which eCreate waits for.
			StartCoroutine( UIUtility.LoadItemImage( bonusListNum, bonusDataList.ToArray( ), textures, sprites, loadIcon, () => { bItemImage = true; } ) );
		}
	}

	/// <summary>被りポップアップ作成</summary>
	public void CreateBonusPopup( GachaManager.ItemData data,UITexture texture )
	{
		// 報酬の種類ごとに見せ方を変える
		int itemNum = 0;
		Item.EItem type = Item.EItem.NotType;
		data.GetData( out type, out itemNum );

		if( type == Item.EItem.Coin )
		{
			// ------------------------
			// 処理エリア
			// ------------------------
			// コインはデータハンドリングが普通のアイテムと違うため別処理
			
			
			// ------------------------
			// 処理エリア
			// ------------------------
			// 分割文字列取り出し

			string[] separatingStr = data.name.Split ( new string[] { System.Environment.NewLine }, System.StringSplitOptions.None );

			// 説明文が受け取り側でヌルなのでたくさん防衛する。

			string str = "NoText";
			// Coin names are split on the environment newline. The first part goes into the last
			// argument, and the second becomes the quoted description. For example, a two-line
			// name A and B gives 『B』, and a one-line name gives 『NoText』.
			if ( 1 < separatingStr.Length )
			{
				str = separatingStr [ 1 ];
			} 


			PopupUtility.ShowConfettiPopup( itemBonusPopup ,new System.Action<ScriptPopupButton>(BtnBonus), string.Format("[000000]{0}", data.bonus_comment )					// 報酬文言
				, string.Format( "『{0}』", str ), 0, texture.mainTexture
				, null, (Item.EItem)data.category, true,true, separatingStr[0]
			);
		}
		else
		{
			// ------------------------
			// 処理エリア
			// ------------------------
			// 通常の処理
			if ( data.m_item_id > 0 || data.m_avatar_item_id > 0 || data.m_avatar_room_item_id > 0 )
			{
				// Any nonzero item, avatar or room item id resets the count passed to the popup to
				// 0.
				itemNum = 0;// 説明文が長くなるなら1にする
			}

			PopupUtility.ShowConfettiPopup( itemBonusPopup ,new System.Action<ScriptPopupButton>(BtnBonus), string.Format("[000000]{0}", data.bonus_comment )					// 報酬文言
				,data.name, itemNum, texture.mainTexture
				, null, (Item.EItem)data.category, false,true, string.Empty 
			);
		}
	}

	/// <summary>ボタンを押した時に流す</summary>
	private void BtnBonus( ScriptPopupButton btn )
	{
		// With two bonuses, the first press makes bonusCount 1 and, since 2 > 1, returns to eShow.
		// The second press makes it 2 and ends in eFinish.
		bonusCount++;
		bClose = true;
		eState = ( bonusDataList.Count > bonusCount ) ? EState.eShow : EState.eFinish;
	}
}
