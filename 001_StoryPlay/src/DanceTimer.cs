/*
 * Counts down one round on a clock face, firing GuideEvent once when remaining time drops under
 * guideTime and TimeUpEvent when it goes below zero. Update counts only while enabled, so
 * StartTimer, StopTimer and the RestartTimer animation switch counting on and off.
 */
using System.Collections;
using System;
using UnityEngine;
public class DanceTimer : MonoBehaviour {
	[SerializeField]
	private ArcMask		maskArea;
	[SerializeField]
	private Transform	clockHand;
	[SerializeField]
	private UILabel		timeLabel;
	[SerializeField]
	private ParticleSystem resetEffect;

	private float guideTime;
	
	public event Action TimeUpEvent;
	public event Action GuideEvent;

	private IEnumerator resetAnime;

	/// <summary>
	/// Below zero, so enabling without StartTimer fires TimeUpEvent on the next Update.
	/// </summary>
	private float leastTime = -0.01f;

	void Start () {
		resetEffect.renderer.sortingLayerName = "Overlay";
		enabled = false;
	}

	public void SetTime(float time)
	{
		maskArea.startAngle = 0;
		// At 30 degrees per second, 12 s fill the dial; the label shows 7.456 as 07:45.
		maskArea.Theta = time * 30;
		clockHand.localEulerAngles = new Vector3(0,0, - Mathf.Repeat(time * 30, 360));
		timeLabel.text = string.Format("{0:00}:{1:00}", (int)time, (int)(time * 100) % 100);
	}

	public void StartTimer(float time)
	{
		leastTime = time;
		SetTime( leastTime );
		enabled = true;
	}

	public float LeastTime
	{
		get{
			return leastTime;
		}
	}
	public void RestartTimer(float time)
	{
		if(resetAnime != null)
		{
			StopCoroutine( resetAnime );
			// An interrupted reset restarts from the target value, so no sweep is shown.
			leastTime = time;
		}
		enabled = false;
		StartCoroutine( resetAnime = RestartTimerImpl(time) );
		resetEffect.Play();
	}

	public void SetGuideTime(float time)
	{
		guideTime = time;
	}

	private IEnumerator RestartTimerImpl(float time)
	{
		float baseTime = leastTime;
		WaitForEndOfFrame waitHalf = new WaitForEndOfFrame();
		for(float t=0; t<0.75f; t +=Time.deltaTime)
		{
			// Lerp reaches the target after 0.375 s and holds it until 0.75 s.
			SetTime(Mathf.Lerp(baseTime, time, (t / 0.375f)));
			yield return waitHalf;
		}

		StartTimer(time);
		resetAnime = null;
	}

	void Update () {
		if(leastTime < 0)
		{
			enabled = false;
			if(TimeUpEvent != null)
			{
				TimeUpEvent();
			}
			return;
		}
		else if(leastTime < guideTime)
		{
			// Cleared so GuideEvent fires once until SetGuideTime sets a new value.
			guideTime = -1000;
			if(GuideEvent != null)
			{
				GuideEvent();
			}
		}

		leastTime -= Time.deltaTime;
		SetTime(Mathf.Max(leastTime, 0));
	}

	public void StopTimer()
	{
		if(resetAnime != null)
		{
			StopCoroutine( resetAnime );
			resetAnime = null;
		}
		enabled = false;
	}
}
