/// <summary>
/// Holds the sound identifiers used by the game: enums whose member names SoundManager turns into
/// cue names through ToString(), plus two iterators that hand out fixed groups of voice members.
/// </summary>
public static class SoundConfig
{
	/// <summary>
	/// Yields the first four LocalVoice members in declaration order, and each enumeration starts
	/// again from the first.
	/// </summary>
	public static System.Collections.Generic.IEnumerable<LocalVoice> GetLogoVoices()
	{
		yield return LocalVoice.v_cm_01;
		yield return LocalVoice.v_kk_173;
		yield return LocalVoice.v_sk_165;
		yield return LocalVoice.v_st_170;
	}

	public static System.Collections.Generic.IEnumerable<LocalVoice> GetTitleVoices()
	{
		yield return LocalVoice.v_cm_02;
		yield return LocalVoice.v_kk_174;
		yield return LocalVoice.v_sk_166;
		yield return LocalVoice.v_st_171;
	}

	public enum BGM
	{
		/// <summary>
		/// Inherit is pinned to -2, so None is -1 and ach_bgm10 is 0. PlaySound returns early on
		/// Inherit, while None reaches PlayBGM by name and fades the current track out.
		/// </summary>
		Inherit = -2,
		None,
		ach_bgm10,
		ach_bgm11,
		/// <summary>
		/// Removing this member would shift the value of every later member down by one; the
		/// attribute only turns uses into compiler warnings.
		/// </summary>
		[System.Obsolete]
		Dont_use01,
		ach_bgm12,
		ach_bgm13,
		ach_bgm01,
		ach_bgm02,
		ach_bgm03,
		ach_bgm04,
		ach_bgm05,
		ach_bgm06,
		ach_bgm07,
		ach_bgm08,
		ach_bgm09,
		ach_bgm15,
		ach_bgm16,
		ach_bgm17,
	}

	public enum LocalVoice
	{
		v_cm_01,
		v_kk_173,
		v_sk_165,
		v_st_170,
		v_cm_02,
		v_kk_174,
		v_sk_166,
		v_st_171,
		v_kk_204,
		v_kk_201,
		v_kk_202,
		v_kk_203,
		v_sk_194,
		v_sk_195,
		v_sk_196,
		v_sk_193,
		v_st_201,
		v_st_198,
		v_st_199,
		v_st_200,
	}

	/// <summary>
	/// Each name has to match a cue in the se sheet, because PlaySound passes the member name as
	/// the cue name.
	/// </summary>
	public enum SE
	{
		se01,
		se02,
		se03,
		se04,
		se05,
		se06,
		se07,
		se08,
		se09,
		se10,
		se11,
		se12,
		se13,
		se14,
		se15,
		se16,
		se17,
		se18,
		se19,
		se20,
		se21,
		ser37,
		ser38,
		ser39,
		sea01,
		sea02,
		sea03,
		sea04,
		sea05,
		seh01,
		seh02,
		seh03,
		seh04,
		seh05,
		seh06,
		seh07,
		seh08,
		seh09,
		seh10,
		seh11,
		seh12,
		sen01,
		sen02,
		sen03,
		sen04,
		sen05,
		sen06,
		sen07,
		sen08,
		seo01,
		seo02,
		seo03,
		seo04,
		seo05,
		seo06,
		seo07,
		seo08,
		seo09,
		seo10,
		seo11,
		ser01,
		ser02,
		ser03,
		ser04,
		ser05,
		ser06,
		ser07,
		ser08,
		ser09,
		ser10,
		ser11,
		ser12,
		ser13,
		ser14,
		ser15,
		ser16,
		ser17,
		ser18,
		ser19,
		ser20,
		ser21,
		ser22,
		ser23,
		ser24,
		ser25,
		ser26,
		ser27,
		ser28,
		ser29,
		ser30,
		ser31,
		ser32,
		ser33,
		ser34,
		ser35,
		ser36,
		seu25,
		seu26,
		seu27,
		seu01,
		seu02,
		seu03,
		seu04,
		seu05,
		seu06,
		seu07,
		seu08,
		seu09,
		seu10,
		seu11,
		seu12,
		seu13,
		seu14,
		seu15,
		seu16,
		seu17,
		seu18,
		seu19,
		seu20,
		seu21,
		seu22,
		seu23,
		seu24,
		seh13,
	}
}
