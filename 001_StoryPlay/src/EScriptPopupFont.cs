public enum EScriptPopupFont
{
	/// <summary>
	/// HeiseiMaruGothic is 0, the default value.
	/// </summary>
	HeiseiMaruGothic,		// 平成丸ゴシック
	Yugasou,				// 游画詩
}
