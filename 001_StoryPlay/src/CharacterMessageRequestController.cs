/// <summary>
/// Requests a character message for the current character using the saved user ID. After the
/// request completes, it shows the message stored under character ID 1 in the label, and leaves the
/// label unchanged when there is none.
/// </summary>
public class CharacterMessageRequestController : TextRequestController
{
	public override void PreRequest( ApiRequest request )
	{
		int characterID = CharacterManager.I.CharacterId;
		request.AddPreRequest(
			requestUrl,
			new System.Collections.Generic.Dictionary<string,string>
		    {
				{ "sns_id"		, SaveData.I.UserID.ToString()	},
				{ "character_id"	, characterID.ToString()	},
			}
		 );
	}

	public override void OnRequestCompleted ()
	{
		int characterID = 1;
		CharacterMessage message = CharacterMessageManager.I.GetMessage( characterID );
		if( message != null )
		{
			label.text = message.messageText;
		}
	}
	
}
