/*
 * Registers a fixed set of optional animation clips on the attached Animation component and
 * exposes one public method per clip, which FinishMessage and FlickResult call to trigger them.
 * Unassigned clips are skipped throughout: Init adds nothing for them, and Play returns false for
 * them. In play mode the component disables itself once the clips are registered, but the public
 * methods still work because they don't depend on Update. PlayStartEffectOutAnime can run a
 * callback after its clip's length, and PlayCharaMissAnime queues the loop clip to follow the miss
 * clip.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
[ExecuteInEditMode()]

public class DanceView : MonoBehaviour {

#region variables
	[SerializeField]
	private AnimationClip ClockGroupInAnime;

	[SerializeField]
	private AnimationClip StartEffectInAnime;

	[SerializeField]
	private AnimationClip StartEffectOutAnime;

	[SerializeField]
	private AnimationClip CharaLoopAnime;

	[SerializeField]
	private AnimationClip CharaMissAnime;

	[SerializeField]
	private AnimationClip FlickGuideInAnime;

	[SerializeField]
	private AnimationClip BalloonInAnime;

	[SerializeField]
	private AnimationClip BalloonOutAnime;

	[SerializeField]
	private AnimationClip FlickResultAnime;

	[SerializeField]
	private AnimationClip DevilEffectAnime;

	[SerializeField]
	private AnimationClip AngelEffectAnime;

	[SerializeField]
	private AnimationClip FinishInAnime;
#endregion

#region Mono func
	// Use this for initialization
	void Start () {
		Init(ClockGroupInAnime);
		Init(StartEffectInAnime);
		Init(StartEffectOutAnime);
		Init(CharaLoopAnime);
		Init(CharaMissAnime);
		Init(FlickGuideInAnime);
		Init(BalloonInAnime);
		Init(BalloonOutAnime);
		Init(FlickResultAnime);
		Init(DevilEffectAnime);
		Init(AngelEffectAnime);
		Init(FinishInAnime);

		// This runs after every Init call, so the clips are already registered when the component
		// turns itself off; under ExecuteInEditMode it stays enabled in the editor.
		if (Application.isPlaying) {
			enabled = false;
		}
	}

	void Init (AnimationClip clip) {
		if (clip) {
			animation.AddClip(clip, clip.name);
		}
	}
#endregion

	private bool Play (AnimationClip clip)
	{
		if (clip) {
			// Rewinding to zero makes a repeated call restart the clip from its start instead of
			// continuing where it left off.
			animation[clip.name].time = 0.0f;
			return animation.Play(clip.name);
		}

		return false;
	}

	private bool PlayReverse (AnimationClip clip)
	{
		if (clip) {
			AnimationState state = animation[clip.name];
			// A speed of -1 with the time set to the clip's length plays the clip from its end
			// back to its start.
			state.speed = -1.0f;
			state.time = clip.length;
			return animation.Play(clip.name);
		}

		return false;
	}

	private void OnClockAppeared ()
	{
		
	}

#region AnimationEvent func

	private void BeDisable()
	{
		gameObject.SetActive(false);
	}
#endregion

#region public func

	public void PlayClockGroupInAnime() {
		Play(ClockGroupInAnime);
	}

	public void PlayStartEffectInAnime() {
		Play(StartEffectInAnime);
	}

	public void PlayStartEffectOutAnime(System.Action endCB = null) {
		// The callback is scheduled only when Play succeeds, so endCB never runs if the clip is
		// unassigned or fails to play.
		if (Play(StartEffectOutAnime)) {
			if (endCB != null) {
				ScheduleAtAnimeEnd(endCB, StartEffectOutAnime);
			}
		}
	}

	public void PlayCharaLoopAnime() {
		Play(CharaLoopAnime);
	}

	public void PlayCharaMissAnime() {
		// The miss clip plays once and the loop clip is queued to follow it; if CharaLoopAnime is
		// unassigned, the character stays on the miss clip.
		if (Play(CharaMissAnime) && CharaLoopAnime) {
			animation.PlayQueued(CharaLoopAnime.name);
		}
	}

	public void PlayFlickGuideInAnime() {
		Play(FlickGuideInAnime);
	}

	public void PlayFlickGuideOutAnime() {

	}

	public void PlayBalloonInAnime() {
		Play(BalloonInAnime);
	}

	public void PlayBalloonOutAnime() {
		Play(BalloonOutAnime);
	}

	public void PlayFlickResultAnime() {
		Play(FlickResultAnime);
	}

	public void PlayDevilEffectAnime() {
		Play(DevilEffectAnime);
	}

	public void PlayAngelEffectAnime() {
		Play(AngelEffectAnime);
	}

	public void PlayFinishInAnime() {
		Play(FinishInAnime);
	}
#endregion

	private void ScheduleAtAnimeEnd(System.Action action, AnimationClip clip)
	{
		// The delay is the animation state's length, so the callback fires after one full pass of
		// the clip from when it was started.
		this.Schedule(action, animation[clip.name].length);
	}

#region Sound
	public void PlayVoice()
	{
		VoiceManager.I.PlayVoice(CharacterManager.I.BattleBonusVoiceFileName);
	}
#endregion
}
