using UnityEngine;

/// <summary>
/// Header bar with a text label, start/end animation, and a tap event that other code subscribes
/// to.
/// </summary>
public class CommonBarController : MonoBehaviour
{
	//!< テキスト
	public UILabel commonBarText;
	//!< アニメーション
	public UIStartEndAnimation uiCommonBarAnime;
	//!< コモンバータップ時のデリゲート
	public delegate void CommonBarBtnDelegate();
	public event CommonBarBtnDelegate OnBtnEvent;

	/*
	 * テキスト設定
	 * @param string strText      設定文字列
	 * @param int    fontSize     フォントサイズ
	 * @param Tyoe   textAlignment フォントの位置
	 */
	public void SetText(string strText, //!<設定文字列
						int fontSize, //!< フォントサイズ
						NGUIText.Alignment textAlignment = NGUIText.Alignment.Center//!< フォント位置
						)
	{
		// If the label is unassigned, the call does nothing.
		if (!commonBarText) return;
		
		commonBarText.text = strText;
		commonBarText.alignment = textAlignment;
		commonBarText.fontSize = fontSize;
	}

	/*
	 * 文字の間隔設定
	 * @param int space_x     水平方向の間隔
	 */
	public void SetSpacingX(int spaceX)//!< 水平方向の間隔
	{
		if (!commonBarText) return;
		
		commonBarText.spacingX = spaceX;
	}

	/*
	 * コモンバータップ時のイベント
	 */
	public void OnBackBtn()
	{
		// The handler is called only when someone has subscribed.
		if( OnBtnEvent != null )
		{
			OnBtnEvent();
		}
	}
	/*
	 * アニメーション開始
	 */
	public void ShowAnime()
	{
		GameUtility.PlayUIStartAnime(uiCommonBarAnime);
	}
	/*
	 * アニメーション終了
	 */
	public void HideAnime()
	{
		GameUtility.PlayUIEndAnime(uiCommonBarAnime);
	}

	/*
	 * アニメーション中か
	 */
	public bool IsAnime()
	{
		return GameUtility.IsPlayUIAnime(uiCommonBarAnime);
	}
}
