/*
 * Animates the next-story clock button between ticket counts. SetTicket or StartTicketAnime set a
 * target. Each frame, while no UISimpleAnimation clip is playing, UpdateTicketAnime steps
 * fromTicket one towards toTicket, plays the matching add or subtract clip, and turns every story
 * background on. SetClock snaps the "MainClock" rotation and the arc mask to a ticket's preset
 * values without animating. Update keeps re-applying curRatio to the mask.
 */
using UnityEngine;

public class BtnMypageNextstoryButton : MonoBehaviour
{
    ArcMask arcMask;
    /// <summary>
    /// Public, and re-applied to the mask on every Update.
    /// </summary>
    public float curRatio = 0;		//  0->1
    public float[] mainClockAngle;
    public float[] mainMaskAngle;
    public UISprite[] storyBg;
    
    GameObject MainClock = null;

    /// <summary>
    /// Ticket currently shown; UpdateTicketAnime moves it one step per finished clip towards
    /// toTicket.
    /// </summary>
    int fromTicket = 0;
    int toTicket = 0;
    float fromAlpha = 0;
    float toAlpha = 0;   
    
    UISimpleAnimation simpleAnime;

	// Use this for initialization
    void Start()
    {
        GameObject obj = GameUtility.FindGameObject("BackgrounStorydCourse");
        arcMask = GameUtility.GetComponent<ArcMask>(obj);

        SetArcRatio(0);

        // Expects mainClockAngle and storyBg to have the same length, one entry per ticket index.
        Utility.ASSERT(mainClockAngle.Length == storyBg.Length);

        MainClock = GameUtility.FindGameObject("MainClock");

        GameObject anime = GameUtility.FindGameObject("BtnMypageNextstoryButton");
        simpleAnime = GameUtility.GetComponent<UISimpleAnimation>(anime);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateTicketAnime();
        SetArcRatio(curRatio);
    }

    public void SetTicket(int from, int to)
    {
        toTicket = to;
        fromTicket = from;
    }


    //----------------------------------------------------------------------
	public void SetStoryBg(bool enable)
	{
		for (int i = 0, num = storyBg.Length; i < num; i++) {
			if (storyBg [i] != null) {
				storyBg [i].enabled = enable;
			}
		}
	}

    public void ShowStoryBg(int index)
    {
        if (index < storyBg.Length)
        {
			SetStoryBg (false);

            storyBg[index].enabled = true;
        }
    }

    //----------------------------------------------------------------------
    /// 初期化時に時計とアークマスクの位置を
    /// ticketにあうように修正
    /// 
	public void SetClock(int ticket)
	{
		Utility.ASSERT(ticket < mainClockAngle.Length);
		// Rotates around Z only, to the angle preset for this ticket.
		MainClock.transform.localRotation = Quaternion.Euler (0, 0, mainClockAngle [ticket]);
		// mainMaskAngle[ticket] reaches Theta unchanged through SetArcRatio.
		SetArcRatio (mainMaskAngle [ticket]);
	}

    //----------------------------------------------------------------------
    /// (ticket) の値にあるアニメーションを呼ぶ
    /// 呼びだし後	(   IsPlay()  )でアニメーション停止まで待つ	
	public void StartTicketAnime(int nextTicket)
	{
		Utility.ASSERT(nextTicket < mainClockAngle.Length);
		// While a clip is playing the request is dropped, so callers wait for IsPlay to be false;
		// a negative target clamps to 0.
		if (simpleAnime.IsPlay () == false) {
			if (toTicket != nextTicket) {
				toTicket = nextTicket;

				if (toTicket < 0) {
					toTicket = 0;
				}
			}
		}
	}

	public void UpdateTicketAnime()
	{
		if (simpleAnime.IsPlay () == true) {
			return;
		}

		// e.g. going from 1 to 3 plays NextStoryAddAnime2, then NextStoryAddAnime3 once that clip
		// ends. Going down, the clip is named after the new lower value, so 3 to 2 plays
		// NextStorySubAnime2.
		if (fromTicket < toTicket) {
			fromTicket++;
					
			string name = "NextStoryAddAnime" + fromTicket.ToString ();
			simpleAnime.Play (name);

			SetStoryBg (true);
		} else if (fromTicket > toTicket) {
			fromTicket--;

            string name = "NextStorySubAnime" + fromTicket.ToString();
			simpleAnime.Play (name);

			SetStoryBg (true);
		}
	}

	/// <summary>
	/// すでに再生中かどうかを返す
	/// </summary>
	/// <returns><c>true</c> if this instance is play; otherwise, <c>false</c>.</returns>
	public bool IsPlay()
	{
		return simpleAnime.IsPlay ();
	}

	
    //----------------------------------------------------------------------
    /// 0->1 のバーを表示
    /// 
    public void SetArcRatio(float ratio)
    {
        // Ignored until Start has found the mask; the ratio is written as the theta without
        // scaling.
        if (arcMask != null)
        {
            curRatio = ratio;
            arcMask.Theta = curRatio;
        }
    }



}
