/*
 * Loops the menu animation while unreceived receipt-box items plus received and accepted friend
 * requests add up to more than zero, and stops it otherwise.
 */
using UnityEngine;

/// <summary>
/// マイページスライドメニュー.
/// </summary>
public class MypageSlideMenuRootUnit : UnitBehaviour
{
    public UISimpleAnimation anime;

    public override void OnRequestCompleted()
    {
        int count = 0;
        count += ReceiptBoxManager.I.NotReceiveCount;
        var FriendCount = FriendRequestManager.I.GetInfo;
        count += FriendCount.recieveCount;
        count += FriendCount.acceptCcount;

        if (count > 0)
        {
            PlayAnime();
        }
        else
        {
            StopAnime();
        }
    }

    protected void PlayAnime()
    {
        // An animation already playing is left running rather than restarted.
        if (anime != null && !anime.IsPlay())
        {
            anime.animeMode = UISimpleAnimation.PlayMode.Loop;
            anime.Play();
        }
    }

    protected void StopAnime()
    {
        if (anime != null)
        {
            // Mode goes back to Once even when the animation is not playing.
            anime.animeMode = UISimpleAnimation.PlayMode.Once;
            if (anime.IsPlay())
            {
                anime.Stop();
            }
        }
    }

}
