/*
 * Adds a get_all character request, keyed by the saved user's sns_id, to the shared ApiRequest;
 * completion needs no handling.
 */
using System.Collections.Generic;

public class CharacterDataUnit : UnitBehaviour
{
	public override void PreRequest(ApiRequest request)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("sns_id", SaveData.I.UserID.ToString());
		request.AddPreRequest("/user/character/get_all", param);
	}

	public override void OnRequestCompleted()
	{
	}
}
