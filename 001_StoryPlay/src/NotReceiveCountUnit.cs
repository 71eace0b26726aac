/*
 * Drives a badge for the receipt box's overall unreceived count. PreRequest queues the count
 * query, and OnRequestCompleted either hides the badge for zero or less or shows the count, capped
 * at viewMax, with a looping animation.
 */
using UnityEngine;

public class NotReceiveCountUnit : UnitBehaviour
{
	[SerializeField]
	public GameObject gameObject;

	[SerializeField]
	public UILabel label;

	[SerializeField]
	public UISimpleAnimation anime;

	[SerializeField]
	public int viewMax;

	public override void PreRequest(ApiRequest request)
	{
		ReceiptBoxManager.I.RequestNotReceiveCount(request);
	}

	public override void OnRequestCompleted()
	{
		int count = ReceiptBoxManager.I.NotReceiveCount;

		if( count <= 0 )
		{
			StopAnime();
			SetActive(false);

			label.text = string.Empty;
		}
		else
		{
			int val = count;
			if( val > this.viewMax )
			{
				val = this.viewMax;
			}

			label.text = val.ToString();
			SetActive(true);
			PlayAnime();
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	protected void SetActive(bool enable)
	{
		if( gameObject )
		{
			gameObject.SetActive(enable);
		}
	}

	protected void PlayAnime()
	{
		if( anime != null )
		{
			// The animation only starts when idle, so repeated completions with a positive count
			// do not restart the loop.
			if( !anime.IsPlay() )
			{
				anime.animeMode = UISimpleAnimation.PlayMode.Loop;
				anime.Play();
			}
		}
	}

	protected void StopAnime()
	{
		if( anime != null )
		{
			anime.animeMode = UISimpleAnimation.PlayMode.Once;
			if( anime.IsPlay() )
			{
				anime.Stop();
			}
		}
	}
}
