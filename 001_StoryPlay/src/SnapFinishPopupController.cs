/*
 * Shows a finishing popup with start and end animations and a label reporting coins gained.
 */
using UnityEngine;

public class SnapFinishPopupController : MonoBehaviour
{
	public UILabel uiLabelCoin;
	private UIStartEndAnimation uiAnime;
	
	public void Awake()
	{
		this.uiAnime = this.GetComponent< UIStartEndAnimation >();
	}
	
	//開く処理
	public void Open()
	{
		GameUtility.PlayUIStartAnime(this.uiAnime);
	}
	
	//閉じる処理
	public void Close()
	{
		GameUtility.PlayUIEndAnime(this.uiAnime);
	}

	//所持コイン変更の表示
	public void SetCoin( int coin )
	{
		// The label is cleared first, the gain line is added only for a positive coin, and the
		// daily-limit note is always appended; 50 gives "50コインGET!" plus the note.
		this.uiLabelCoin.text = string.Empty;

		//コインに変更があるならば
		if ( coin > 0 )
		{
			this.uiLabelCoin.text = coin.ToString() + "コインGET!";
		}

		this.uiLabelCoin.text += "\n※コインの獲得は1日1回までです";
	}
}
