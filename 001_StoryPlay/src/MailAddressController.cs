/*
 * Shows the player's stored mail address in a text input. PreRequest queues the user-info call
 * through MailAddressManager. When the JSON is parsed in WaitingForQueryApi, the input gets the
 * manager's address, or a fixed not-registered label when it is empty. A fade-in then starts, and
 * Update walks FadeIn, HeaderAnimation and Idle, waiting on the fade and then on the header and
 * footer animations. Save opens the OS mailer and returns to the previous scene, and Back only
 * returns.
 */
using UnityEngine;

public class MailAddressController : SceneController
{
	public UIInput address;

	private enum SubTask
	{
		WaitingForQueryApi,
		WaitingForResultApi,
		FadeIn,
		HeaderAnimation,
		Idle
	}

	/// <summary>
	/// Starts in WaitingForQueryApi. OnJsonParsed advances it to FadeIn, and Update advances it
	/// from there.
	/// </summary>
	private SubTask subTask;

	protected override void Start()
	{
		this.subTask = SubTask.WaitingForQueryApi;
		base.Start();
	}

	protected override void Update()
	{
		base.Update ();

		// The API-waiting states have no case here; they only change in OnJsonParsed.
		switch(this.subTask)
		{
		case SubTask.FadeIn:
			// フェードが終わるまで待つ.
			if (FadeController.IsExecFade()) {
				return;
			}
			// ヘッダーとフッターのアニメーション開始.
			this.StartHeaderAnime ();
			this.StartFooterAnime ();
			this.subTask = SubTask.HeaderAnimation;
			break;
			
		case SubTask.HeaderAnimation:
			// ヘッダーとフッターのアニメーションが終わるまで待ち不可.
			if(this.IsExecFooterAnime() || this.IsExecHeaderAnime())
			{
				return;
			}
			this.subTask = SubTask.Idle;
			break;
		}
	}

	protected override void PreRequest(ApiRequest request)
	{
		// Queues the user-info endpoint before the base adds its own requests.
		MailAddressManager.I.getEmail(request);
		base.PreRequest(request);
	}

	protected override void OnJsonParsed()
	{
		switch(this.subTask)
		{
		case SubTask.WaitingForQueryApi:
			// mailAddress is empty when setEmailData found no address field or the value UNKNOWN.
			if(MailAddressManager.I.mailAddress != string.Empty)
			{
				this.address.value = MailAddressManager.I.mailAddress;
			}
			else
			{
				this.address.value = "未登録";
			}
			// ゲーム画面にフェードイン.
			FadeController.FadeIn(0.3f);
			this.subTask = SubTask.FadeIn;
			break;

		case SubTask.WaitingForResultApi:
			this.subTask = SubTask.Idle;
			break;
		}
		// The state is changed first, so base parsing runs with the new state already in place.
		base.OnJsonParsed();
	}

	public void onSave()
	{
		// Opens the OS mail app through the manager, then sends whatever is queued on this scene's
		// request, then fades back.
		MailAddressManager.I.requestEmailToken(this.apiRequest);
		StartCoroutine(this.apiRequest.SendRequests());

		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Back, 0.3f, true);
	}

	public void onBack()
	{
		// Leaves without sending anything, using the same 0.3-second fade as save.
		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Back, 0.3f, true);
	}
}
