/*
 * Holds the player's mail address in a single shared instance and builds the requests around it.
 * getEmail queues the user-info call. setEmailData reads the response into mailAddress and treats
 * a missing field or the value UNKNOWN as empty. saveEmail queues a set call carrying a
 * MailSetParam. requestEmailToken builds a mailto URL and hands it to the OS mailer.
 */
using System;
using LitJson;
using UnityEngine;

public class MailAddressManager
{
	private static MailAddressManager instance = new MailAddressManager();

	public string mailAddress;
		
	/// <summary>
	/// Request body for the set-address call: the SnsId fields plus mail_address.
	/// </summary>
	public class MailSetParam : SnsId
	{
		public string mail_address;

		public MailSetParam(string address)
		{
			this.mail_address = address;
		}
	}

	public static MailAddressManager I
	{
		get
		{
			return MailAddressManager.instance;
		}
	}

	public void getEmail(ApiRequest request)
	{
		request.AddPreRequest("/user/sign/get_user_info");
	}

	// メールアドレスを読み込む.
	public void setEmailData(JsonData data)
	{
		// A null response or any result code other than 0 throws, and mailAddress is left
		// unchanged.
		if ((data == null) || ((int)data["result"] != 0))
		{
			throw new System.Exception("setEmailData failed");
		}

		this.mailAddress = String.Empty;
		// The out argument reuses data, so after a hit data holds the email_address value itself.
		if (data.TryGetValue("email_address", out data))
		{
			this.mailAddress = data.ToString();
		}
		// For example, "UNKNOWN" becomes "", and "a@b" stays as it is.
		this.mailAddress = (this.mailAddress != "UNKNOWN") ? this.mailAddress : string.Empty;
	}

	// 入力したメールアドレスを保存する.
	public void saveEmail(ApiRequest request, string emailAddress)
	{
		request.AddPreRequest("/user/sign/set_mail_address", new MailSetParam(emailAddress));
	}

	// メール送信情報を取得する.
	public void requestEmailToken(ApiRequest request)
	{
		openMailer(new JsonData());
	}

	// OSのメーラーを開く.
	private void openMailer(JsonData data)
	{
		// to.
		string toAddress = "mailer@app.example";
		// subject.
		string subject = "subject";
		// body.
		string body = "body";
		// URLスキーマを作成する.
		string url = string.Format("mailto:{0}?subject={1}&body={2}", toAddress, subject, body);
		// 作成したメール送信情報を元に、OSのメーラーを呼び出す.
		Application.OpenURL(url);
	}
}
