/// <summary>
/// キャラクター画像の定義
/// </summary>
public static class CharacterInfo
{
	/// <summary>
	/// 画像の種類。値はアセットバンドルのバージョンとしても渡される（ヘッダーアイコンは 1）。
	/// </summary>
	public enum EImageType
	{
		eItHeaderIcon = 1,
	}
}
