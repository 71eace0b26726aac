/*
 * Names the game's scenes as an enum whose member names double as the scene names handed to the
 * loader, and converts a member into that name.
 */
using UnityEngine;

public static class GameScene
{
	public static string GetSceneName(GameScene.EScene eScene)
	{
		// Only members declared before Num pass this check; StoryPlayEnd and Null come after Num
		// and so fail it.
		Utility.ASSERT_MESS(((int)eScene < (int)GameScene.EScene.Num), "InValid Access" );
		return eScene.ToString();
	}

	/// <summary>
	/// Games the scene.
	/// </summary>
	public enum EScene
	{
		SOLBENEXLogin,
		Top,
		MyPage,
		Story,
		StoryLoad,
		StoryEnd,
		House,
		HouseBoard,
		BattleTop,
		BattleMain,
		BattleResult,
		Dance,
		Gacha,
		EventTop,
		Closet,
		AvatarShop,
		ItemShop,
		Items,
		Mail,
		Friend,
		FriendMyPage,
		Ranking,
		AlbumTop,
		AlbumCharSelect,
		AlbumIllustMain,
		AlbumIllustShow,
		AlbumStoryTop,
		AlbumVoiceMain,
		AlbumVoiceLesson,
		AlbumTheaterMain,
		AlbumTheaterTop,
		AlbumLive2DMain,
		StoryLoadMap,
		Board,
		CharaSelect,
		CharaSelectDetail,
		Option,
        Support,
		MailAddressSave,
		DataTransfer,
		AgreementTop,
		MissionTop,
		MissionStart,
		MissionClear,
		ForceScriptEnd,
		Diagnosis,
		DevilHeroChat,
		DevilChat,
		Back,
		InputName,
		AvatarCreate,
		Prologue,
		//☆追加
		Debug,
		Start,
		InitialDownload,
		Maintenance,
		Fes1stBattleTop,
		Fes1stBattleMain,
		Fes1stBattleDance,
		Fes1stBattleResult,
		Fes1stFriend,
		Fes1stMyPage,
		Fes1stCharaSelect,
		Fes1stCharaSelectDetail,
		Fes1stStoryLoad,
		/// <summary>
		/// Num marks the end of the loadable range. Inserting a member before it renumbers every
		/// later member.
		/// </summary>
		Num,
	StoryPlayEnd,
		// 次シーン未指定.
		Null,
	}
}
