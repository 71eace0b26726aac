/*
 * Scrolls a news label leftward as a ticker. Each frame in Move the label shifts by
 * newsXMoveSpeed. On reaching endX it pauses for newsStopTime seconds and then keeps moving. Once
 * the label has fully passed endX, it wraps back to startX. The news text is requested through
 * /user/infomation/news before the screen starts and is applied when the request completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoBarController : UnitBehaviour {

	private const float startX = 175f;
	private const float endX = -175f;
	[SerializeField]
	private	float newsStopTime = 3f;
	[SerializeField]
	private	float newsXMoveSpeed = 1f;
	[SerializeField]
	private GameObject newsLabelObject = null;
	private UILabel newsLabel = null;
	private float waitTime;
	private enum EStatus
	{
		None,
		Move,
		Wait,
	}
	private EStatus eStatus;

	protected override void Start()
	{
		base.Start();
		eStatus = EStatus.Move;

		Utility.ASSERT(newsLabelObject != null);
		newsLabel = newsLabelObject.GetComponent<UILabel>();
	}

	protected override void Update()
	{
		base.Update();
		
		//ニュースを移動
		if(IsNewsMove())
		{
			Vector3 pos = newsLabelObject.transform.localPosition;
			// The shift is per frame and not scaled by Time.deltaTime, so the speed depends on
			// frame rate.
			pos.x -= newsXMoveSpeed;
			// waitTime doubles as a flag: it is zero only before the pause, so the pause happens
			// once per pass. After the wait, x is already at endX and movement continues past it.
			if(pos.x <= endX && waitTime == 0f)
			{
				pos.x = endX;
				waitTime = Time.time;
				eStatus = EStatus.Wait;
			}
			
			// Wraps only after the whole label is past endX. For a width of 200, that is when x
			// drops below -375; waitTime is reset so the next pass pauses again.
			if(pos.x < endX + ( newsLabel.width * -1 ))
			{
				pos.x = startX;
				waitTime = 0f;
			}
			
			GameUtility.SetLocalXPosition(newsLabelObject.transform,pos.x);
		}
		
		if(IsNewsWait() && Time.time - waitTime > newsStopTime)
		{
			eStatus = EStatus.Move;
		}
	}
	
	//事前リクエスト
	public override void PreRequest(ApiRequest request)
	{
		request.AddPreRequest("/user/infomation/news",new Dictionary<string, string> { {"sns_id",SaveData.I.UserID.ToString()} });
	}
	
	//結果反映
	public override void OnRequestCompleted()
	{
		// ニュース更新
		string news = NewsManager.I.GetNews;
		if(newsLabel){
			newsLabel.text = news;
		}
	}

	public bool IsNewsMove()
	{
		return ( eStatus == EStatus.Move );
	}

	private bool IsNewsWait()
	{
		return ( eStatus == EStatus.Wait );
	}
}
