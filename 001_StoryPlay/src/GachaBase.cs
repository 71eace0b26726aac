/*
 * Base for gacha screens. StartConnect queues the collection list request on apiRequest, which a
 * subclass must assign. IsGachaListRequest stays true until a completed request finds
 * ListData.latest set.
 */
using System.Collections.Generic;

public class GachaBase : UnitBehaviour
{
	protected ApiRequest	apiRequest	= null;

	protected bool			IsGachaListRequest	{ get; private set; }

	public virtual void ShowUi()
	{
	}

	public virtual void CloseUi()
	{
	}

	public virtual void ReleaseUi()
	{
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	public override void OnRequestCompleted()
	{
		IsGachaListRequest = !GachaManager.I.ListData.latest;
	}

	/// <summary>ガチャ一覧の取得リクエスト</summary>
	public void StartConnect( bool autoRequest = false )
	{
		// With no apiRequest, nothing is queued and both flags stay unchanged.
		if ( apiRequest == null )
		{
			return;
		}

		apiRequest.AddPreRequest(
				"/gacha/collection/get_list",
				new Dictionary<string, string>()
				{
					{ "m_collection_series_id", "1" },
				}
			);

		IsGachaListRequest = true;
		GachaManager.I.ListData.latest = false;

		// Without autoRequest, the request is only queued and the caller must send it.
		if ( autoRequest )
		{
			StartCoroutine( apiRequest.SendRequests() );
		}
	}
}
