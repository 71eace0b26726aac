/*
 * Prepares a battle that runs without the battle API. It loads save data, puts the inspector's
 * supporter and rival into the current user's dance status and hands the textures to
 * BattleDataManager. Only then does it load BattleTop additively, so that scene starts with this
 * data in place.
 */
using UnityEngine;

public class TutorialBattle : MonoBehaviour
{
    public Texture2D devilTexture;
    public Texture2D rivalTexture;
    public Texture2D rivalAvatarTexture;
    public BattleSupporter supporter;
    public BattleSupporter rival;

    void Awake()
    {
        SaveData.I.Load();

        var status = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
        status.danceStatus.Supporter = supporter;
        status.danceStatus.Rival = rival;

        BattleDataManager.I.DontUseBattleAPI = true;
        BattleDataManager.I.FriendTexture = devilTexture;
        BattleDataManager.I.RivalAvatarTexture = rivalAvatarTexture;
        BattleDataManager.I.RivalTexture = rivalTexture;
        Application.LoadLevelAdditive("BattleTop");
    }
}
