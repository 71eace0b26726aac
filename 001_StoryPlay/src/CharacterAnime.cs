/*
 * Holds one keyframed motion for a character slot. A JSON object with a time array and deg,
 * distance, offset_y and color arrays of equal length becomes four AnimationCurves that share
 * those key times. Get samples a curve with time clamped to the last key, and IsEnd reports when
 * that key is reached.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class CharacterAnime
{
	public enum ECharaAnimeType
	{
		deg			= 0,
		distance	= 1,
		offset_y	= 2,
		color		= 3,
		num,
	}
	
	private List<float> timeList;							// キーフレームで使用している時間リスト
	/// <summary>
	/// Indexed by ECharaAnimeType. Every slot gets an empty curve in the constructor, so Get never
	/// sees null.
	/// </summary>
	private AnimationCurve[] curveList = new AnimationCurve[(int)ECharaAnimeType.num];	// キャラの欲しいパラメタ単位のAnimationCurve
	
	public CharacterAnime(JsonData data = null)
	{
		// 初期化
		timeList = new List<float>();
		for(int i=0, iMax = (int)ECharaAnimeType.num;i<iMax;++i) curveList[i] = new AnimationCurve();
		
		// JSONを渡された場合は内容をセットする
		if(data != null) Set(data);
	}
	
	/// <summary>
	/// 内容を変更
	/// </summary>
	public void Set(JsonData data)
	{
		if(!Utility.VERIFY(data != null)){ return; }
		
		// 時間軸をリロード
		timeList.Clear();
		// Fresh curves drop the previous keys, so each Set fully replaces the animation.
		for(int i=0, iMax = (int)ECharaAnimeType.num;i<iMax;++i) curveList[i] = new AnimationCurve();
		SetTime(data);
		
		// 時間軸の用意がされていれば、それぞれのValueについてもリロード
		if(timeList.Count > 0)
		{
			SetValue(ECharaAnimeType.deg,data);
			SetValue(ECharaAnimeType.distance,data);
			SetValue(ECharaAnimeType.offset_y,data);
			SetValue(ECharaAnimeType.color,data);
		}
	}

	/// <summary>
	/// 欲しいパラメタを返す
	/// </summary>
	public float Get(ECharaAnimeType type, float time)
	{
		if(!Utility.VERIFY(curveList.Length > (int)type)){ return 0; }
		// Only the upper bound is clamped. With key times 0, 0.5 and 1.0, a time of 3 is evaluated
		// at 1.0, holding the final value.
		time = (time > GetEndTime())? GetEndTime() : time;
		return curveList[(int)type].Evaluate(time);
	}
	
	/// <summary>
	/// そのタイムは終端以上かどうか
	/// </summary>
	public bool IsEnd(float time)
	{
		// The end is the last entry of the time array as written, not its largest. With no times
		// it is 0, so any non-negative time counts as ended.
		if(time >= GetEndTime())
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 時間の終端値を返す
	/// </summary>
	private float GetEndTime()
	{
		int count = timeList.Count;
		if(count > 0)
		{
			return timeList[count-1];
		}
		return 0.0f;
	}
	
	/// <summary>
	/// 時間軸の取得
	/// </summary>
	private void SetTime(JsonData data)
	{
		if(!Utility.VERIFY(data != null)){ return; }
		JsonData timeData = null;

		if(data.TryGetValue("time",out timeData))
		{
			if(!Utility.VERIFY(timeData.IsArray)){ return; }
			
			int count = timeData.Count;
			for(int i=0; i<count; ++i)
			{
				float time = float.Parse(timeData[i].ToString());
				timeList.Add(time);
			}
		}else{
			DebugLogManager.I.DebugWarningLog("InValid JsonKey: time");
		}
	}
	
	/// <summary>
	/// Valueをぶち込む
	/// </summary>
	private void SetValue(ECharaAnimeType type, JsonData data)
	{
		if(!Utility.VERIFY(data != null)){ return; }
		JsonData jsonData = null;

		// JSON keys are the enum names, such as offset_y. A value array whose length differs from
		// the time array is rejected, and that curve stays empty.
		if(data.TryGetValue(type.ToString(),out jsonData))
		{
			if(!Utility.VERIFY(jsonData.IsArray)){ return; }
			
			int count = jsonData.Count;
			if(!Utility.VERIFY(timeList.Count == count)){ return; }
			
			for(int i=0; i<count; ++i)
			{
				float keyValue = float.Parse(jsonData[i].ToString());
				curveList[(int)type].AddKey(timeList[i], keyValue);
			}
		}else{
			DebugLogManager.I.DebugWarningLog("InValid JsonKey: "+ type.ToString());
		}
	}
}
