/// <summary>
/// アイテムクラス.
/// </summary>
public class Item
{
	/// <summary>
	/// ショップID
	/// </summary>
	private int					shopId;
	/// <summary>
	/// ショップID
	/// </summary>
	public int					ShopId
	{
		get { return shopId; }
		set	{ shopId = value; }
	}

	/// <summary>
	/// プロダクトコード.
	/// </summary>
	private string				productCode = string.Empty;
	/// <summary>
	/// プロダクトコード.
	/// </summary>
	public string				ProductCode
	{
		get { return productCode; }
		set	{ productCode = value; }
	}

	/// <summary>
	/// マスタID.
	/// </summary>
	private int					itemId;
	/// <summary>
	/// マスタID.
	/// </summary>
	public int					ItemId
	{
		get { return itemId; }
		set	{ itemId = value; }
	}

	private int avatarItemId;
	public int AvatarItemId {
		get { return avatarItemId; }
		set { avatarItemId = value; }
	}

	private int avatarHouseItemId;
	public int AvatarHouseItemId {
		get { return avatarHouseItemId; }
		set { avatarHouseItemId = value; }
	}

	/// <summary>
	/// アイテムの名前.
	/// </summary>
	private string				itemName;
	/// <summary>
	/// アイテムの名前.
	/// </summary>
	public string				ItemName
	{
		get { return itemName; }
		set	{ itemName = value; }
	}

	/// <summary>
	/// アイテムの詳細.
	/// </summary>
	private string				detail;
	/// <summary>
	/// アイテムの詳細.
	/// </summary>
	public string				Detail
	{
		get { return detail; }
		set	{ detail = value; }
	}

	/// <summary>
	/// コインで購入する際の値段.
	/// </summary>
	private int					buyCoin;
	/// <summary>
	/// コインで購入する際の値段.
	/// </summary>
	public int					BuyCoin
	{
		get { return buyCoin; }
		set	{ buyCoin = value; }
	}

	/// <summary>
	/// ダイヤで購入する際の値段.
	/// </summary>
	private int					buyDia;
	/// <summary>
	/// ダイヤで購入する際の値段.
	/// </summary>
	public int					BuyDia
	{
		get { return buyDia; }
		set	{ buyDia = value; }
	}

	/// <summary>
	/// 現金で購入する際の値段.
	/// </summary>
	private int					buyMoney;
	/// <summary>
	/// 現金で購入する際の値段.
	/// </summary>
	public int					BuyMoney
	{
		get { return buyMoney; }
		set	{ buyMoney = value; }
	}

	/// <summary>
	/// ダイヤの使い道（/item/self/use_diamond の usage）.
	/// </summary>
	public enum EDiaUsage
	{
		Interior		= 4,	// インテリア倉庫の拡張
	};

	/// <summary>
	/// アイテムの種類.
	/// 0:その他, 1:ダイヤ, 2:ラブパス, 3:戦績ポイント, 4:着せ替えアイテム枠数拡張
	/// 5:住宅アイテム枠数拡張, 6:問題解決ボックス, 7:イタズラボックス
	/// </summary>
	public enum EItem
	{
		/// <summary>
		/// Values 0..8 match the server item category numbers, as used by ItemData.GetData.
		/// </summary>
		NotType			= 0,
		Dia				= 1,
		LovePath		= 2,
		BattlePoint		= 3,
		ClosetExt		= 4,
		InteriorExt		= 5,
		Item			= 6,
		HuntItem		= 7,
		EventItem		= 8,

		/// <summary>
		/// Kinds from 256 up are outside the category range and are picked by GetData from specific
		/// id fields.
		/// </summary>
		Stamp			= 256,
		Avatar			= 257,

		Interior		= 258,
		ChatPoint		= 259,

		GachaPoint		= 260,
		LovePoint		= 261,
		Coin			= 262,
		/// <summary>
		/// Count sentinel, one past the last kind.
		/// </summary>
		Num			= Coin+1,
	};

	/// <summary>
	/// アイテムの種類.
	/// </summary>
	private EItem				itemType = Item.EItem.Dia;
	/// <summary>
	/// アイテムの種類.
	/// </summary>
	public EItem				ItemType
	{
		get { return itemType; }
		set	{ itemType = value; }
	}

	/// <summary>
	/// アイテム画像ファイル名.
	/// </summary>
	private string				imageFileName;
	/// <summary>
	/// アイテム画像ファイル名.
	/// </summary>
	public string				ImageFileName
	{
		get { return imageFileName; }
		set	{ imageFileName = value; }
	}

	/// <summary>
	/// リストからクリアする為の初期化処理
	/// </summary>
	public void Clear()
	{
		// Clear leaves shopId, productCode and the avatar ids unchanged.
		itemId				= 0;
		itemName			= null;
		detail				= null;
		buyCoin				= 0;
		buyDia				= 0;
		buyMoney			= 0;
		itemType			= EItem.NotType;
		imageFileName		= string.Empty;
	}
}
