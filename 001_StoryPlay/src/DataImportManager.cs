using System;
using LitJson;

/// <summary>
/// データ引き継ぎのスクエアデータ
/// </summary>
public class DataImportData
{
	public int sns_id;
	public string first_name;
	public string last_name;
	public int appli_point;
	public int jewel_count;
	public int character_id;
}

/// <summary>
/// データ引き継ぎマネージャー
/// </summary>
public class DataImportManager
{
	public enum ResultStatus
	{
		None,
		Error,
		Success,
	}

	/// <summary>
	/// Shared by the lookup and the transfer calls; the index attributes put invite_code before
	/// password.
	/// </summary>
	private class RequestParam
	{
		[LitJson.IndexAttribute(0)]
		public int invite_code;
		[LitJson.IndexAttribute(1)]
		public string password;

		public RequestParam(int code,string pass)
		{
			invite_code = code;
			password = pass;
		}
	}

	private class PasswordParam
	{
		[LitJson.IndexAttribute(0)]
		public string password;

		public PasswordParam(string pass)
		{
			password = pass;
		}
	}

	/**
	 * コンストラクタ
	 */
	private DataImportManager() { }

	/// <summary>インスタンス</summary>
	static DataImportManager instance = new DataImportManager();
	public static DataImportManager GetInstance() { return instance; }
	public static DataImportManager I { get { return instance; } }

	/// <summary>
	/// 引き継ぎプロパティ
	/// </summary>
	private DataImportData resultParam;
	public DataImportData ImportResult{ get{ return resultParam; } }

	private int inviteCode;
	public int InviteCode{ get{ return inviteCode; } }

	/// <summary>引き継ぎパスワードの設定有無</summary>
	private bool isPasswordSet;
	public bool IsPasswordSet{ get{ return isPasswordSet; } }

	/// <summary>引き継ぎパスワードの設定成否</summary>
	private bool passwordApiResult;
	public bool PasswordApiResult{ get{ return passwordApiResult; } }

	private ResultStatus resultStatus;
	public ResultStatus Result { get{ return resultStatus; } }

	/// <summary>
	/// データ引継ぎ情報掲示
	/// </summary>
	public void RequestImportUser(ApiRequest request,int invite,string pass)
	{
		// Cleared so that the next SetImportUser starts from a fresh DataImportData instead of
		// filling the previous one.
		resultParam = null;

		request.AddPreRequest("/user/sign/get_transfer_user", new RequestParam(invite,pass));
	}

	/// <summary>
	/// データ引継ぎ情報セット
	/// </summary>
	public void SetImportUser(JsonData data)
	{
		if(data == null)
		{
			throw new Exception("request is failed." + data["error_msg"].ToString());
		}

		if(resultParam == null)
		{
			resultParam = new DataImportData();
		}

		int not_exist = 0;
		resultStatus = ResultStatus.None;
		JsonData temp;
		// A missing not_exist key is treated like 0. A value of 1 sets Result to Error and leaves
		// an empty DataImportData; any other non-zero value sets Error and throws; 0 goes on to
		// read the user.
		if(data.TryGetValue("not_exist",out temp))
		{
			not_exist = int.Parse(temp.ToString());
			if(not_exist == 1)
			{
				//存在していなかったのでエラー
				resultStatus = ResultStatus.Error;
				return;
			}
			else if(not_exist != 0)
			{
				resultStatus = ResultStatus.Error;
				throw new Exception("request is failed." + data["error_msg"].ToString());
			}
		}

		JsonData user;
		// If user is absent, the status still becomes Success with every field at its default.
		if(data.TryGetValue("user",out user))
		{
			resultParam.sns_id          = Utility.JsonToInt("sns_id", user, string.Empty);
			resultParam.appli_point     = Utility.JsonToInt("appli_point",user,string.Empty);
			resultParam.jewel_count     = Utility.JsonToInt("jewel_count",user,string.Empty);
			resultParam.character_id    = Utility.JsonToInt("character_id",    user,string.Empty);
			resultParam.first_name      = Utility.JsonToString("first_name", user, string.Empty);
			resultParam.last_name       = Utility.JsonToString("last_name", user, string.Empty);
		}
		resultStatus = ResultStatus.Success;
	}

	/// <summary>
	/// ユーザーイインポート依頼
	/// </summary>
	public void RequestUserImport(ApiRequest request,int invite,string pass)
	{
		request.AddPreRequest("/user/sign/transfer", new RequestParam(invite,pass));
	}

	/// <summary>
	/// ユーザーイインポートセット
	/// </summary>
	public void SetUserImport(JsonData data)
	{
		// A non-zero result aborts before anything local is touched. Otherwise the old save is
		// removed first, then the user is built from the response and saved.
		if(data == null || (int)data["result"] != 0)
		{
			throw new Exception("request is failed." + data["error_msg"].ToString());
		}

		// セーブデータ削除
		SaveData.I.Remove();
		
		// ユーザーデータ作成
		UserManager.I.OnCreateUser(data);
		
		// セーブ
		SaveData.I.Save();
	}

	/// <summary>
	/// ユーザ情報取得依頼
	/// </summary>
	public void RequestUserImport(ApiRequest request)
	{
		request.AddPreRequest("/user/sign/get_user_info" ,null);
	}

	public void SetImportInfo(JsonData data)
	{
		if(data == null || (int)data["result"] != 0)
		{
			throw new Exception("request is failed." + data["error_msg"].ToString());
		}

		JsonData temp;
		if(data.TryGetValue("invite_code",out temp))
		{
			inviteCode = int.Parse(temp.ToString());
		}
		if(data.TryGetValue("has_password",out temp))
		{
			// Only the text 1 counts as set. Keys that are missing leave the earlier invite code
			// or flag unchanged.
			isPasswordSet = temp.ToString() == "1";
		}
	}

	public void SetUserPassword(ApiRequest request,string password)
	{
		request.AddPreRequest("/user/sign/set_password",new PasswordParam(password));
	}

	public void SetPasswordSetResult(JsonData data)
	{
		if(data == null)
		{
			throw new Exception("request is failed." + data["error_msg"].ToString());
		}

		// True only for a result of 0; any other code records a failed password change.
		passwordApiResult = (int)data["result"] == 0;
	}
}
