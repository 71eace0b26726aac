/// <summary>
/// Tutorial identifiers grouped in two enums. ETutorialFlag counts implicitly from
/// startFreeTutorial at 0 to boardTutorial at 14, while tutorialFlagMax is set explicitly to 64,
/// leaving a gap. ETutorialMessage counts from inputName at 0 in declaration order, so inserting or
/// reordering a member shifts every later value.
/// </summary>
public static class TutorialConfig
{
	public enum ETutorialFlag
	{
		startFreeTutorial,
		startGachaTutorial,
		coinGachaTutorial,
		diaGachaTutorial,
		startHouseTutorial,
		akumaTutorial,
		akumaTutorialEnd,
		chatTutorial,
		chatTutorialEnd,
		closetTutorial,
		mailTutorial,
		roadmapTutorial,
		friendTutorial,
		albumTutorial,
		boardTutorial,
		tutorialFlagMax = 64
	}

	public enum ETutorialMessage
	{
		inputName,
		avatarSelect,
		prologueEnd,
		characterSelect,
		tutorialMyPage,
		loveMission,
		lessonTop,
		lessonSuccess,
		bonusChance,
		bonusSuccsess,
		storyBackPage,
		friendMaxUp,
		avatarMission,
		launchBuyConfirmController,
		onAvatarBuyBtn,
		onAvatarBuyConfumeOk,
		onGoToAvatarMission,
		resultAvatarMission,
		myPage2,
		storySelect,
		loginBounsEnd,
		launchTutorialLesson,
		gachaSelect,
		gachaTop,
		gachaDirection,
		houseTop,
		houseItemSelect,
		alterationToHouse,
		devilChat,
		closet,
		mail,
		roadmap,
		friend,
		album,
		board
	}
}
