/// <summary>
/// Holds one receipt box entry as plain data: its stock id, the Item it carries, a deadline, how it
/// was obtained and a charm value. ECategory names the list tabs, and ReceiptBoxItemResult extends
/// the entry for received items.
/// </summary>
public class ReceiptBoxItem {

	public ReceiptBoxItem(){
		receiptBoxItemId = 0;
		itemData = null;
		limitTime = 0;
		itemGetType = 0;
		charm = 0;
	}

	public enum ECategory
	{
		All = 0,
		Dia,
		Item,
		Avatar,
		Interior,
		
		/// <summary>
		/// Num is not a category but the count of them, used to check the size of the tab button
		/// array.
		/// </summary>
		Num,
	}
	
	public enum EItemGetType
	{
		Admin = 99,
	}

    /// <summary>
	/// アイテムボックスのID
	/// ID
	/// </summary>
	private int receiptBoxItemId;
	public int ReceiptBoxItemId{
		set{
			receiptBoxItemId = value; 
		}
		get{
			return receiptBoxItemId;
		}
	}

	/// <summary>
	/// アイテム情報
	/// </summary>
	private Item itemData;
	public Item ItemData{
		set{
			itemData = value; 
		}
		get{
			return itemData;
		}
	}
	
	/// <summary>
	/// アイテムボックスの期限
	/// Time
	/// </summary>
	private long limitTime;
	/// <summary>
	/// Read by the row controller as seconds since the Unix epoch; zero or less means the entry has
	/// no deadline.
	/// </summary>
	public long ReceiptBoxItemLimit{
		set{
			limitTime = value; 
		}
		get{
			return limitTime;
		}
	}

    /// <summary>
	/// 取得方法
	/// GetType
	/// </summary>
	private int itemGetType;
	public int ItemGetType{
		set{
			itemGetType = value;
		}
		get{
			return itemGetType;
		}
	}

	/// <summary>
	/// 魅力値
	/// CharmValue
	/// </summary>
	private int charm;
	public int Charm{
		set{
			charm = value;
		}
		get{
			return charm;
		}
	}
}

public class ReceiptBoxItemResult : ReceiptBoxItem
{
    public ReceiptBoxItemResult(){
        oldCount = 0;
        newCount = 0;
    }

    /// <summary>
    /// 以前の個数
    /// </summary>
    private int oldCount;

    /// <summary>
    /// 取得後の個数
    /// </summary>
    private int newCount;
}
