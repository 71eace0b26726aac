/*
 * Holds the download file-list path and a settings key name, plus plain records describing DLC
 * entries grouped by a DownloadItem.
 */
using System.Collections.Generic;

public static class DownloadConfig {
	const string FILE_LIST_PATH		= "/filelist.bytes";

	public static string GetFileListPath
	{
		get{ return FILE_LIST_PATH; }
	}

	public const string PREFSKEYS_ASSETBUNDLE_VERSION = "assetbundle_version";
}

public class DlcItem {
	/*
	 * dlc_version_id 
で内部使用
DLCリソースのバージョンIDです
	 */
	public int m_dlc_version_id = 0;
	public int platform_id = 0 ;
	public int download_group = 0;
	/*
		dlc_type
		1は画像リソースファイル名一覧のテキストファイル
		2は個別ファイル
	 */
	public int dlc_type = 0;
	/*
		dlc_path
		2の場合のみの値。１の場合は、空白で来ます。
	 */
	public string dlc_path ;
	/*
		version
		個別ファイルのバージョンが入ります。
	 */
	public int version = 0;
	
	/*
	 * not in POST arguments
	 */
	public bool downloaded = false;
	/// <summary>
	/// Defaults to true until other code compares versions.
	/// </summary>
	public bool version_match_flag = true;
}

public class DownloadItem {
	/// <summary>
	/// Initialized so entries can be added without a null check.
	/// </summary>
	public List< DlcItem > dlcItems = new List< DlcItem >();
}
