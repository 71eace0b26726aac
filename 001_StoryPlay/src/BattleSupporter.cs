/*
 * User record extended with friend flag, support times, present count and SNS id.
 */
using System;

[Serializable]
public class BattleSupporter : User
{
    public bool IsFriend = false;
    public int SupportReceiveTime = 0;
    public int SupportGiveTime = 0;
    public int Present = 0;
    public string SnsId = "";
}
