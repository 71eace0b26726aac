/*
 * Shows a badge with the number of friend requests. It queues the friend info request. When the
 * request completes, it hides the badge if the count is zero or less. Otherwise it shows the count
 * capped at viewMax and plays the animation if it is not already playing.
 */
using UnityEngine;

public class FriendRequestController : UnitBehaviour
{
	/// <summary>
	/// This public field hides the inherited gameObject property. SetActive toggles whatever object
	/// is assigned here, which need not be this component's own object.
	/// </summary>
	public GameObject gameObject;
	public UILabel label;
	public UISimpleAnimation anime;
	public int viewMax;
	
	public override void PreRequest( ApiRequest request )
	{
		FriendRequestManager.I.RequestFriendInfo( request );
	}

	public override void OnRequestCompleted ()
	{
		FriendRequestInfo info = FriendRequestManager.I.GetInfo;

		// The count is received plus accepted requests. For example, 3 + 4 = 7 with viewMax 5
		// shows "5".
		int totalRequest = info.recieveCount + info.acceptCcount;
		if( totalRequest <= 0 )
		{
			SetActive( false );
			label.text = string.Empty;
			return;
		}

		int showNum = totalRequest;
		if( showNum > viewMax )
		{
			showNum = viewMax;
		}
		label.text = showNum.ToString();
		SetActive( true );
		PlayAnime();
	}
	
	// Update is called once per frame.
	protected override void Update () 
	{
		base.Update();
	}

	protected void SetActive( bool enable )
	{
		if( gameObject )
		{
			gameObject.SetActive( enable );
		}
	}

	protected void PlayAnime()
	{
		if( anime != null && !anime.IsPlay() )
		{
			anime.Play();
		}
	}
}
