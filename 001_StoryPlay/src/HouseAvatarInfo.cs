/// <summary>
/// Holds one placed item's ids, layer and reverse flag. HouseLayer casts layerId to
/// HouseLayerInfo.Layer, falling back to BackGround when Utility.VERIFY on the nonzero check
/// returns false. Switch sets Reverse to 0 when it is 1 and to 1 for any other value, and Reset
/// zeroes all four fields.
/// </summary>
public class HouseAvatarInfo {

	private int		itemId			= 0;
	private int		closetId		= 0;
	private int		layerId			= 0;
	private int		reverse			= 0;	// 0:表 1:裏（ベッド下に外出し）

	public int ItemId	{ get{ return this.itemId;} set{ this.itemId = value;}	}
	public int ClosetId	{ get{ return this.closetId;} set{ this.closetId = value;}	}

	public int LayerId	{ get{ return this.layerId;} set{ this.layerId = value;}	}
	public HouseLayerInfo.Layer HouseLayer
	{
		get
		{
			return Utility.VERIFY(this.layerId != 0) ? (HouseLayerInfo.Layer)this.layerId : HouseLayerInfo.Layer.BackGround;
		}
		set { this.layerId = (int)value; }
	}
	public int Reverse	{ get{ return this.reverse;} set{ this.reverse = value;}	}

	public void Switch()
	{
		this.Reverse = this.reverse == 1 ? 0 : 1;
	}
	public void Reset()
	{
		this.ItemId = 0;
		this.ClosetId = 0;
		this.LayerId = 0;
		this.Reverse = 0;
	}
}
