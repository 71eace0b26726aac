/*
 * Keeps a pair of CharacterAnime curves for each ring slot: prev drives leftward rotation and next
 * drives rightward. Set reads the JSON array named after the character count and requires one
 * element per slot. Each getter checks the slot index and returns 0 or false when it is out of
 * range, which is also what a failed Set leaves behind.
 */
using System.Collections.Generic;
using LitJson;

public class CharacterAnimeList
{
	private List<CharacterAnime> prevlist;	// キャラの前方向のアニメーションを参照するList
	private List<CharacterAnime> nextlist;	// キャラの次方向のアニメーションを参照するList

	public CharacterAnimeList()
	{
		prevlist = new List<CharacterAnime>();
		nextlist = new List<CharacterAnime>();
	}

	public void Set(JsonData data, int count)
	{
		if(!Utility.VERIFY(data != null)){ return; }
		// Lists are cleared first, so a failed Set leaves them empty rather than holding old
		// entries.
		Clear();
		
		JsonData animeList = null;
		// The key includes the count, so 5 characters read animationList5 and each ring size reads
		// its own array.
		if(data.TryGetValue(string.Format("animationList{0}",count),out animeList))
		{
			if(!Utility.VERIFY(animeList.IsArray)){ return; }
			int animeNum = animeList.Count;
			if(!Utility.VERIFY(animeNum == count)){ return; }
			
			for (int i = 0; i < count; ++i) 
			{
				CharacterAnime prevAnime = new CharacterAnime(Utility.GetJsonData("prev", animeList[i], string.Empty));
				CharacterAnime nextAnime = new CharacterAnime(Utility.GetJsonData("next", animeList[i], string.Empty));

				prevlist.Add(prevAnime);
				nextlist.Add(nextAnime);
			}
		}else{
			DebugLogManager.I.DebugWarningLog("InValid JsonKey: "+ string.Format("animationList{0}",count));
		}
	}

	/// <summary>
	/// リストをリセットする
	/// </summary>
	public void Clear()
	{
		prevlist.Clear();
		nextlist.Clear();
	}
	
	/// <summary>
	/// 前の情報を取得する.
	/// 
	/// return = 現在の値.
	/// </summary>
	public float GetPrev(CharacterAnime.ECharaAnimeType type, int index , float time)
	{
		if(!Utility.VERIFY( prevlist.Count > index)){ return 0; }
		return prevlist[index].Get(type,time);
	}

	/// <summary>
	/// 次の情報を取得する.
	/// 
	/// return = 現在の値.
	/// </summary>
	public float GetNext(CharacterAnime.ECharaAnimeType type ,int index ,float time)
	{
		if(!Utility.VERIFY( nextlist.Count > index)){ return 0; }
		return nextlist[index].Get(type,time);
	}
	
	/// <summary>
	/// 前の情報は終端か
	/// </summary>
	public bool IsPrevEnd(int index, float time)
	{
		if(!Utility.VERIFY( nextlist.Count > index)){ return false; }
		return prevlist[index].IsEnd(time);
	}
	
	/// <summary>
	/// 次の情報は終端か
	/// </summary>
	public bool IsNextEnd(int index, float time)
	{
		if(!Utility.VERIFY( nextlist.Count > index)){ return false; }
		return nextlist[index].IsEnd(time);
	}
}
