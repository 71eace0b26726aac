using LitJson;
using System.Collections.Generic;

public sealed class LoginBonusManager
{
	// クラス変数 //
	private static LoginBonusManager instance = new LoginBonusManager();

	// データ変数
	private LoginBonusStatus _Status = new LoginBonusStatus();
	public LoginBonusStatus Status { get { return _Status; } }

	private LoginBonusData _Data = new LoginBonusData();
	public LoginBonusData Data { get { return _Data; } }

	// ログインボーナスタイプ
	public enum ELoginType
	{
		/// <summary>
		/// login_bonus_type values from the server are compared against these members, 1 and 2.
		/// </summary>
		eNormal = 1, // 常設
		eBeginner,	// 初心者限定
	}

	private LoginBonusManager()
	{
		// 何もしない
	}

	public static LoginBonusManager GetInstance()
	{
		return instance;
	}

	public static LoginBonusManager I
	{
		get
		{
			return instance;
		}
	}

	public void SetLoginBonusData( JsonData data )
	{
		// Throws when the response is null or its result field is anything other than 0.
		if( data == null || (int)data["result"] != 0 ) { throw new System.Exception( "login bonus data request is failed." ); }

		_Data.clear();
		_Data.bonus_num = int.Parse( data[ "bonus_num" ].ToString() );

		JsonData jsonBonusList = data[ "bonus_list" ];
		// The loop count comes from bonus_num, not from the array's length. If bonus_list is not
		// an array, no entries are added while bonus_num keeps its parsed value.
		for( int i = 0; i < _Data.bonus_num; ++i )
		{
			if( !jsonBonusList.IsArray ) { continue; }

			LoginBonusData.LoginBonusList addData = new LoginBonusData.LoginBonusList();
			addData.login_bonus_type = int.Parse( jsonBonusList[ i ][ "login_bonus_type" ].ToString() );
			addData.login_count = int.Parse( jsonBonusList[ i ][ "login_count" ].ToString() );
			try
			{
				// A value that is not numeric becomes 0, which the LoginBonus component treats as
				// having no story.
				addData.script_file_name = int.Parse( jsonBonusList[ i ][ "script_file_name" ].ToString() );
			}
			catch( System.FormatException )
			{
				// 何もしない
				addData.script_file_name = 0;
			}
			addData.sheet_file_path = jsonBonusList[ i ][ "sheet_file_path" ].ToString();
			addData.bonus_item_num = int.Parse( jsonBonusList[ i ][ "bonus_item_num" ].ToString() );

			JsonData jsonItemList = jsonBonusList[ i ][ "bonus_item_list" ];
			if( jsonItemList.IsArray )
			{
				// Items are read only when bonus_item_list is an array, and bonus_item_num sets
				// how many are read.
				for( int n = 0; n < addData.bonus_item_num; ++n )
				{
					LoginBonusData.LoginBonusList.ItemList addItemData = new LoginBonusData.LoginBonusList.ItemList();
					addItemData.m_item_id = int.Parse( jsonItemList[ n ][ "m_item_id" ].ToString() );
					addItemData.m_avatar_item_id = int.Parse( jsonItemList[ n ][ "m_avatar_item_id" ].ToString() );
					addItemData.m_avatar_room_item_id = int.Parse( jsonItemList[ n ][ "m_avatar_room_item_id" ].ToString() );
					addItemData.item_category_type	= int.Parse( jsonItemList[ n ][ "item_category_type" ].ToString() );
					addItemData.name				= jsonItemList[ n ][ "name" ].ToString();
					addItemData.details				= jsonItemList[ n ][ "details" ].ToString();
					addItemData.item_file_name		= jsonItemList[ n ][ "item_file_name" ].ToString();
					addItemData.appli_point			= int.Parse( jsonItemList[ n ][ "appli_point" ].ToString() );
					addData.bonus_item_list.Add( addItemData );
				}
			}

			_Data.bonus_list.Add( addData );
		}

		// Playback starts again from the first bonus.
		_Status.listCounter = 0;
	}

	public class LoginBonusData
	{
		public LoginBonusData()
		{
			bonus_num = 0;
		}

		/// <summary>
		/// Empties each entry's item list before emptying the bonus list itself.
		/// </summary>
		public void clear()
		{
			bonus_num = 0;
			foreach( LoginBonusList data in bonus_list )
			{
				data.bonus_item_list.Clear();
			}
			bonus_list.Clear();
		}

		public int bonus_num;
		public List< LoginBonusList > bonus_list = new List< LoginBonusList >();

		public class LoginBonusList
		{
			public LoginBonusList()
			{
				login_bonus_type = 0;
				login_count = 0;
				script_file_name = 0;
				sheet_file_path = null;
				bonus_item_num = 0;
				bonus_item_list.Clear();
			}

			public int login_bonus_type;
			public int login_count;
			public int script_file_name;
			public string sheet_file_path;
			public int bonus_item_num;
			public List< ItemList > bonus_item_list = new List< LoginBonusData.LoginBonusList.ItemList >();
		
			public class ItemList
			{
				public ItemList()
				{
					m_item_id = 0;
					m_avatar_item_id = 0;
					m_avatar_room_item_id = 0;
					item_category_type = 263;
					name = null;
					details = null;
					item_file_name = null;
					appli_point = 0;
				}

				public int m_item_id;
				public int m_avatar_item_id;
				public int m_avatar_room_item_id;
				public int item_category_type;
				public string name;
				public string details;
				public string item_file_name;
				public int appli_point;
			}
		}
	}

	/// <summary>
	/// listCounter is the index of the bonus being presented. isPlayScript records whether that
	/// bonus launches a story.
	/// </summary>
	public class LoginBonusStatus
	{
		public LoginBonusStatus()
		{
			listCounter = 0;
			isPlayScript = false;
		}

		public void clear()
		{
			listCounter = 0;
			isPlayScript = false;
		}

		public int listCounter;
		public bool isPlayScript;
	}
}
