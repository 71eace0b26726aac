/// <summary>
/// 外部（ダウンロード）リソースの分類。アセットバンドルのフォルダ番号で、読み込み時のバージョンにも使う。
/// </summary>
public static class EXTERNAL_SORCE_CATEGORY
{
	/// <summary>タイトル共通リソース（assets/assetbundle/1/）</summary>
	public const int Titleresource = 1;
}
