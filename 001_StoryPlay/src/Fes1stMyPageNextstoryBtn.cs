/// <summary>
/// Drives a ticket gauge made of an arc mask, a clock object rotated per ticket, and a set of story
/// background sprites. SetTicket or StartTicketAnime sets the target toTicket, and each frame
/// UpdateTicketAnime moves fromTicket one ticket toward that target, but only while no clip is
/// playing; each step plays a numbered add or sub clip. SetArcRatio then reapplies curRatio to the
/// mask. Start expects mainClockAngle and storyBg to have equal lengths and looks up MainClock by
/// name, so SetClock depends on Start having run first.
/// </summary>
public class Fes1stMyPageNextstoryBtn : UnityEngine.MonoBehaviour {
	#region serialize
	[UnityEngine.SerializeField]
	private ArcMask arcMask;
	[UnityEngine.SerializeField]
	private UISimpleAnimation	simpleAnime;
	#endregion serialize
	#region member
	private float curRatio;
	public float[] mainClockAngle;
	public float[] mainMaskAngle;
	public UISprite[] storyBg;
	private UnityEngine.GameObject MainClock;
	private int	fromTicket;				///アニメーション用現在値
	private int	toTicket;				///目標値
	private float	fromAlpha;			///アニメーション用現在α値
	private float	toAlpha;			///目標α値
	#endregion member
	private void Start() {
		SetArcRatio(0.0f);
		Utility.ASSERT(mainClockAngle.Length == storyBg.Length);
		MainClock			= GameUtility.FindGameObject("MainClock");
	}
	private void Update() {
		this.UpdateTicketAnime();
		SetArcRatio(curRatio);
	}
	public void SetTicket(int from, int to) {
		toTicket			= to;
		fromTicket			= from;
	}
	public void SetStoryBg(bool enable) {
		for(int n = storyBg.Length, i = 0; i < n; ++i) {
			if(storyBg[i]) {
				storyBg[i].enabled = enable;
			}
		}
	}
	public void ShowStoryBg(int index) {
		if(index < storyBg.Length) {
			this.SetStoryBg(false);
			storyBg[index].enabled = true;
		}
	}
	public void SetClock(int ticket) {
		Utility.ASSERT(ticket < mainClockAngle.Length);
		// Rotate is relative to the current rotation, so calling SetClock(1) twice turns the clock
		// by twice mainClockAngle[1].
		MainClock.transform.Rotate(new UnityEngine.Vector3(0.0f, 0.0f, mainClockAngle[ticket]));
		SetArcRatio(mainMaskAngle[ticket]);
	}
	public void	StartTicketAnime(int nextTicket) {
		Utility.ASSERT(nextTicket < mainClockAngle.Length);
		// A new target is taken only when no clip is playing and it differs from the current
		// target; negative targets are clamped to 0.
		if(this.simpleAnime.IsPlay() == false
		&& toTicket != nextTicket) {
			toTicket = nextTicket;
			if(toTicket < 0) {
				toTicket = 0;
			}
		}
	}
	public void	UpdateTicketAnime() {
		if(this.simpleAnime.IsPlay() == true) {
			return;
		} else if(fromTicket < toTicket) {
			++fromTicket;
			// Example: with fromTicket 2 and toTicket 4, this plays "NextStoryAddAnime3", and on
			// the next idle frame "NextStoryAddAnime4".
			string Name		= "NextStoryAddAnime" + fromTicket.ToString();
			this.simpleAnime.Play(Name);
			SetStoryBg(true);
		} else if(fromTicket > toTicket) {
			--fromTicket;
			string	Name	= "NextStorySubAnime" + fromTicket.ToString();
			this.simpleAnime.Play(Name);
			SetStoryBg(true);
		}
		
	}
	public bool IsPlay() {
		return simpleAnime.IsPlay();
	}
	public void	SetArcRatio(float ratio) {
		if(arcMask != null) {
			this.curRatio		= ratio;
			// The arc runs from -360 to the ratio, so the ratio is an angle in degrees, not a
			// value from 0 to 1.
			arcMask.startAngle = -360f;
			arcMask.endAngle = curRatio;
		}
	}
}
