/*
 * Plays the Animation's default clip and, in Loop mode, replays it after a random pause once it
 * has finished. Start decides whether a first play has already happened, Play records it, and
 * Update acts only after that, waiting a random delay between secondRandDelayStart and
 * secondRandDelayEnd before each replay. Stop marks the state so that Update stops replaying until
 * Play is called again.
 */
using UnityEngine;
using System;


// 単純アニメーションクラス.
// アニメのタイミング調整ができない
[RequireComponent(typeof(Animation))]
public class UISimpleAnimation : MonoBehaviour {

    public enum PlayMode : int {
        Once = 0,
        Loop,
    }
    private enum State : int {
        None = 0,
        Play,
        Stop,
    };

    private Animation animation;

    public PlayMode animeMode = PlayMode.Once;
    public float secondRandDelayStart = 0;
    public float secondRandDelayEnd = 0.0f;
    private float secondDelay;
    private float animeTime;
    /// <summary>
    /// True once any clip has played, or if the Animation plays automatically; Update does nothing
    /// until then.
    /// </summary>
    private bool firstPlay;
    private State eState;

    [System.NonSerialized]
    private bool firstPlayTakeOver;

    /// <summary>
    /// 再生済みをもらい受けるか
    /// </summary>
    public bool IsFirstPlayTakeOver { get { return firstPlayTakeOver; } set { firstPlayTakeOver = value; } }

    // Use this for initialization
    public virtual void Start() {

        Utility.ASSERT_MESS(secondRandDelayStart <= secondRandDelayEnd, "InValid Delay Param");

        animeTime = 0.0f;
        // When IsFirstPlayTakeOver is set before Start, the firstPlay value already held is kept
        // instead of being reset.
        if (!IsFirstPlayTakeOver) {
            firstPlay = false;
        }
        SetState(State.None);

        animation = this.GetComponent<Animation>();
        if (animation) {
            if (!IsFirstPlayTakeOver) {
                firstPlay = animation.playAutomatically | firstPlay;
            }
            animation.wrapMode = WrapMode.Once;
        }
    }

    // Update is called once per frame
    public virtual void Update() {

        if (!IsValid() || !IsFirstPlay()) {
            return;
        }

        if (!IsPlay() && IsLoopMode() && GetState() != State.Stop) {
            // An animeTime of 0 means no pause is being timed, so the first idle frame records the
            // time and picks a delay. With start 1 and end 3, a pick of 2.4 replays the clip 2.4
            // seconds later and clears the timer.
            if (animeTime == 0) {
                animeTime = Time.time;
                secondDelay = UnityEngine.Random.Range(secondRandDelayStart, secondRandDelayEnd);
            }

            if (Time.time - animeTime >= secondDelay) {
                Play();
                animeTime = 0;
            }
        }
    }

    /// <summary>
    /// 先頭から再生
    /// </summary>
    /// <returns></returns>
    public bool Play() {
        if (!IsValid()) {
            return false;
        }

        // Needs a default clip on the Animation; its name is what gets played.
        return Play(animation.clip.name);
    }


    /// <summary>
    /// アニメクリップの再生
    /// </summary>
    /// <param name="playName">再生する名前</param>
    public bool Play(string playName) {
        try {
            bool ret = animation.Play(playName);
            if (ret) {
                if (!firstPlay) {
                    firstPlay = ret;
                }
                SetState(State.Play);
            }
            return ret;
        } catch (Exception e) {
            // A missing clip or Animation ends up here, and the call returns false.
            Utility.ASSERT_MESS (false, "InValid Access " + e.Message);
        }
        return false;
    }
    /// <summary>
    /// アニメ停止
    /// </summary>
    public void Stop() {
        try {
            animation.Stop();
            SetState(State.Stop);
        } catch (Exception e) {
            Utility.ASSERT_MESS(false, "InValid Access " + e.Message);
        }
    }
    /// <summary>
    /// 状態設定
    /// </summary>
    /// <param name="setState"></param>
    private void SetState(State setState) {
        eState = setState;
    }

    /// <summary>
    /// 状態取得
    /// </summary>
    /// <returns></returns>
    private State GetState() {
        return eState;
    }
    /// <summary>
    /// ループ
    /// </summary>
    /// <returns></returns>
    public bool IsLoopMode() {
        return this.animeMode == PlayMode.Loop;
    }
    /// <summary>
    /// 再生中かどうか
    /// </summary>
    /// <returns></returns>
    public bool IsPlay() {
        return IsValid() && animation.isPlaying;
    }

    public bool IsFirstPlay()
    {
        return firstPlay;
    }

    /// <summary>
    /// 有効かどうかぁー
    /// </summary>
    /// <returns></returns>
    public bool IsValid() {
        return (animation != null);
    }


}
