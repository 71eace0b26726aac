/*
 * Shows badges for an unreceived count and a friend count on a slide menu, and loops an animation
 * while either count is positive. A count above viewMax is shown as viewMax; for example, with
 * viewMax 99, a count of 150 displays "99". Each setter stops the animation when its own count is
 * zero or less, and each clears its label and hides its badge in that case.
 */
using UnityEngine;

public class Fes1stMyPageSlideMenu : MonoBehaviour {

    #region Editor Fields

    [SerializeField]
    private UISimpleAnimation anime;

    [SerializeField]
    private GameObject notReceiveCountObject;

    [SerializeField]
    private UILabel notReceiveCountLabel;

    [SerializeField]
    private GameObject friendCountObject;

    [SerializeField]
    private UILabel friendCountLabel;

    [SerializeField]
    private int viewMax;

    #endregion

    public void SetParameter(int not_receive_count, int friend_count)
    {
        SetNotReceiveCount(not_receive_count);
        SetFriendCount(friend_count);

        // Both setters have already run, and a zero friend count would have stopped a loop started
        // by the unreceived count, so this final check replays the loop when either count is
        // positive.
        if (not_receive_count <= 0 && friend_count <= 0)
        {
            StopAnime();
            return;
        }

        PlayAnime();
    }


    public void SetNotReceiveCount(int count)
    {
        if (count <= 0)
        {
            StopAnime();
            notReceiveCountObject.SetActive(false);
            notReceiveCountLabel.text = string.Empty;
            return;
        }

        int numCount = count;
        if (numCount > viewMax)
        {
            numCount = viewMax;
        }

        notReceiveCountLabel.text = numCount.ToString();
        notReceiveCountObject.SetActive(true);
        PlayAnime();
    }


    public void SetFriendCount(int count)
    {
        if (count <= 0)
        {
            StopAnime();
            friendCountObject.SetActive(false);
            friendCountLabel.text = string.Empty;
            return;
        }

        int numCount = count;
        if (numCount > viewMax)
        {
            numCount = viewMax;
        }

        friendCountLabel.text = numCount.ToString();
        friendCountObject.SetActive(true);
        PlayAnime();
    }


    protected void PlayAnime()
    {
        // Skipping the call while the clip is playing keeps a running loop from restarting.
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
            // The mode is set back to Once even when the clip is not playing.
            anime.animeMode = UISimpleAnimation.PlayMode.Once;
            if (anime.IsPlay())
            {
                anime.Stop();
            }
        }
    }
} // Fes1stMyPageSlideMenu
