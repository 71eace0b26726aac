/// <summary>
/// サーバーが返すエラー種別・メッセージと、その説明文
/// </summary>
public static class Consts
{
	/// <summary>汎用エラーのタイトル</summary>
	public const string API_RESULT_CODE_ERR = "エラー";

	/// <summary>購入前にIDの確認が要る（応答の type）</summary>
	public const string API_ERROR_NEED_ID_CONFIRMATION = "need_id_confirmation";
	/// <summary>
	/// Shown when the response type is need_id_confirmation; the \n splits the popup text into two
	/// lines.
	/// </summary>
	public const string API_ERROR_NEED_ID_CONFIRMATION_DESCRIPTION = "購入の前にIDの確認が必要です\nIDを確認してから再度お試し下さい";

	/// <summary>受け取り済みのアイテムを先に反映する必要がある（応答の message）</summary>
	public const string API_ERROR_NEED_ITEM_REFLLECTION = "アイテムの反映が必要です";
	/// <summary>
	/// Each description is paired with the message constant just above it.
	/// </summary>
	public const string API_ERROR_NEED_ITEM_REFLLECTION_DESCRIPTION = "受け取ったアイテムを反映してから\n再度購入して下さい";
	public const string API_ERROR_NEED_AVATAR_ITEM_REFLLECTION = "アバターアイテムの反映が必要です";
	/// <summary>
	/// The avatar version names the closet as the place where the received avatar items must be
	/// applied first.
	/// </summary>
	public const string API_ERROR_NEED_AVATAR_ITEM_REFLLECTION_DESCRIPTION = "受け取ったアバターアイテムを\nクローゼットに反映してから\n再度購入して下さい";
}
