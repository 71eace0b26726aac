// キャラ切り替え
public delegate void CharacterSwitchEvent(int characterID);
public delegate void CharacterSelectedHandler(int characterID);

// ガシャカウンター切り替え
public delegate void CounterControllerEventHandler(int value);

public enum DownloadGroup {
	All				= 0,
	BootGroup		= 1,
	BootPrologue	= 2,
	BootDiagnose	= 3,
	RouteGroup		= 100,
	GachaGroup		= 200,
	LoginBonusGroup	= 300,
	/// <summary>
	/// NotGroup is 32767, the largest short value, so it sits above every other group.
	/// </summary>
	NotGroup		= 32767,
};

/*
 * ダウンロードタイプを識別する共通定義
 */
public enum DownloadType {
	/// <summary>
	/// Numbering starts at 1, so a zero DownloadType matches no named member.
	/// </summary>
	AssetBundle		= 1,	//アセットバンドル
	Image			= 2,	//画像
	Script			= 3,	//台本
	Sound			= 4,	//音声
	AtlasImage		= 5,	//アトラス画像
};
