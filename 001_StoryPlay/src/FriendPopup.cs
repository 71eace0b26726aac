/*
 * Profile popup for a friend. SetPopup copies the name, ranks and stats from
 * FriendMyPageStartManager into labels and starts an asynchronous avatar image load for the given
 * SNS id. Open and Close play the start and end animations, fetching the animation component again
 * if Awake has not yet set it.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendPopup : MonoBehaviour {

	/// <summary>
	/// These values index the labels array, which needs at least six entries in this order.
	/// </summary>
	enum EText
	{
		Name =0,
		Degree,
		House,
		Charm,
		Love,
		Total,

	}

	[SerializeField]
	UIStartEndAnimation		uiAnime		= null;


	public UILabel[] labels;
	public UITexture uiTexture;

	int friendId;

    public void Awake()
    {   
        uiAnime = GetComponent<UIStartEndAnimation>();
    }
	
	public void SetPopup(int sns_id)
	{
		// friendId must be set before OnLoadTexture, which builds the image URL from it.
		friendId = sns_id;
		labels[(int)EText.Name].text = FriendMyPageStartManager.I.FullName;
		labels[(int)EText.Charm].text = FriendMyPageStartManager.I.Charam.ToString();
		labels[(int)EText.Love].text = FriendMyPageStartManager.I.Loveness.ToString();
		labels[(int)EText.Total].text = FriendMyPageStartManager.I.TotalLoveness.ToString();
		labels[(int)EText.Degree].text = FriendMyPageStartManager.I.RankName;
		labels[(int)EText.House].text = FriendMyPageStartManager.I.HouseRankName;

		OnLoadTexture();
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

	public void OnLoadTexture( )
	{

		List<AvatarUtility.LoadItem> loadItems = new List<AvatarUtility.LoadItem>();
		string imageURL = AvatarManager.GetSelfImageUrl(friendId);
		// One load item targets uiTexture, and the coroutine fills the image in later.
		loadItems.Add( new AvatarUtility.LoadItem() { imageURL = imageURL, texture = uiTexture } );
		UITexture[] textures = {uiTexture};
		StartCoroutine( AvatarUtility.LoadImage( loadItems, textures ) );

	}
}
