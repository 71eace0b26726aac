/*
 * Confirmation popup for a friend request. SetPopup writes the prompt, Open and Close play the
 * start and end animations, and OnBtn raises OnBtnEvent before closing.
 */
using UnityEngine;

public class FriendConfirmPopup : MonoBehaviour {

	public delegate void OnBtnDelegate();
	public event OnBtnDelegate OnBtnEvent;
	[SerializeField]
	UIStartEndAnimation		uiAnime		= null;

	public UILabel label;


	int friendId;

    public void Awake()
    {
        uiAnime = GetComponent<UIStartEndAnimation>();
    }

	public void SetPopup(int sns_id)
	{
		friendId = sns_id;
		// The name comes from FriendMyPageStartManager, not from sns_id. The bracket codes set the
		// label colours.
		label.text = "[000000][db3175]" + FriendMyPageStartManager.I.Name + "さん[-]に仲間申請します\nよろしいですか？[-]";
	}


	public void Open( )
	{
		if (uiAnime == null)
		{
			uiAnime = GetComponent<UIStartEndAnimation>();
		}
		GameUtility.PlayUIStartAnime( uiAnime );
	}

	public void Close()
	{
		GameUtility.PlayUIEndAnime( uiAnime );
	}

	public bool IsAnimation
	{
		get { return GameUtility.IsPlayUIAnime( uiAnime ); }
	}

	public void OnBtn()
	{
		if ( OnBtnEvent != null )
		{
			OnBtnEvent();
		}
		Close();
	}
}
