/// <summary>
/// アバター関連の細かい定義
/// </summary>
public static class AvatarConfig {
	
	// 端末内の共有ディレクトリを探すためのfind文字列
	public const string AVATAR_SELF_DIR						= "avatar/self_img/";					// セルフイメージ用のディレクトリ
	/// <summary>
	/// Relative paths that each end in a slash, so a file name can be appended directly.
	/// </summary>
	public const string AVATAR_SELF_TMP_DIR					= "avatar/self_tmp_img/";				// 作成中のセルフイメージ用ディレクトリ
	public const string AVATAR_SELF_ITEM_DIR				= "avatar/self_item_img/";				// アバターアイテムイメージ用ディレクトリ

	/// <summary>
	/// セルフイメージの種類
	/// </summary>
	public enum ESelfImgType
	{
		/// <summary>
		/// Member names keep the leading underscore, and ToString returns them with it.
		/// </summary>
		_trans,
		_small,
		_thumb,
		_window,
		_smallsprite,
	};
}
