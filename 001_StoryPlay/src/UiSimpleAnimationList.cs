/*
 * Plays a list of clips in order on one Animation, each entry playing once or a set number of
 * times, and restarts the list when playMode is Loop. Start registers each entry's clip under its
 * own name and optionally starts entry 0. Update notices when playback has ended while the state
 * is still Play, then repeats the entry, moves to the next one or wraps to the first. Stop sets
 * the Stop state, which halts this sequencing until StartAnime or a successful blend sets Play
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
[RequireComponent(typeof(Animation))]
public class UISimpleAnimationList : MonoBehaviour {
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
    /// <summary>
    /// 再生するアニメの設定
    /// </summary>
    [System.Serializable]
    public class SimpleAnime {
        public AnimationClip clip = null;
        /// <summary>
        /// アニメのモード
        /// </summary>
        public PlayMode mode = PlayMode.Once;
        /// <summary>
        /// ループの回数
        /// </summary>
        public int loopCount = 0;
        /// <summary>
        /// 現在のループ回数 inspectorには公開しないよ
        /// </summary>
        [HideInInspector]
        public int loopCurent;
        [HideInInspector]
        public bool inspectorFoldOut;
    };

    /// <summary>
    /// An entry's loopCount is its total number of plays in Loop mode: with 3, plays run at
    /// loopCurent 0, 1 and 2, while 0 or 1 plays it once. Once mode ignores it.
    /// </summary>
    public List<SimpleAnime> animeList = new List<SimpleAnime>();

    private SimpleAnime currentAnime = null;
    private int currentAnimeIndex = 0;

    public bool autoStart = false;
    public PlayMode playMode = PlayMode.Once;
    private State eState = State.None;

	public virtual void OnValidate () { }


    // Use this for initialization
    public virtual void Start() {

        animation = this.GetComponent<Animation>();
        Utility.ASSERT(animation != null);

        SetState(State.None);

        if (animation) {
            currentAnimeIndex = 0;
            // Automatic playback is turned off so nothing runs until StartAnime, and each clip
            // plays once so that Update can see when it ends.
            animation.playAutomatically = false;
            animation.wrapMode = WrapMode.Once;
            var limit = animeList.Count;
            for (int i = 0; i < limit; ++i) {
                // AddClip skips null clips, so such entries have no registered clip to play.
                AddClip(animeList[i].clip);
            }

            if (autoStart) {
                StartAnime(0);
            }
        }
    }


    // Update is called once per frame
    public virtual void Update() {

        if (!IsValid()) {
            return;
        }

        // Playback that has ended while the state is still Play means the clip finished on its own
        // rather than through Stop.
        if (!IsPlay() && GetState() == State.Play) {
            //ループカウントが存在するか
            if (currentAnime.mode == PlayMode.Loop && currentAnime.loopCurent + 1 < currentAnime.loopCount) {
                currentAnime.loopCurent++;
                Play(currentAnime.clip.name);
                return;
            }

            // After the last entry with playMode Once, neither branch runs and the sequence rests.
            if (currentAnimeIndex + 1 < GetAnimeCount()) {
                currentAnimeIndex++;
                StartAnime(currentAnimeIndex);
                return;
            } else if (playMode == PlayMode.Loop) {
                //リストの最後でループモードなら最初に戻す
                currentAnimeIndex = 0;
                StartAnime(currentAnimeIndex);
                return;
            }
        }
    }

    public bool IsValid() {
        return animation != null;
    }

    /// <summary>
    /// 登録されているアニメクリップの数
    /// </summary>
    /// <returns></returns>
    public int GetAnimeCount() {
        return animeList.Count;
    }

    /// <summary>
    /// アニメクリップ再生
    /// </summary>
    /// <param name="index"></param>
    public bool StartAnime(int index = 0) {

        if (!IsValid()) {
            return false;
        }

        currentAnime = GetAnime(index);
        // The repeat counter restarts whenever an entry is started, including when the list wraps.
        currentAnime.loopCurent = 0;
        Utility.ASSERT_MESS(currentAnime.clip != null, "InValid Param");
         return Play(currentAnime.clip.name);
    }

    /// <summary>
    /// アニメクリップ再生　ブレンド
    /// </summary>
    /// <param name="index"></param>
    public bool StartBlendAnime(int index = 0)
    {
        if (!IsValid())
        {
            return false;
        }

        currentAnime = GetAnime(index);
        currentAnime.loopCurent = 0;
        Utility.ASSERT_MESS(currentAnime.clip != null, "InValid Param");
        return Play(currentAnime.clip.name, true);
    }

    /// <summary>
    /// 再生中断
    /// </summary>
    public void Stop() {
        try {
            animation.Stop();
            SetState(State.Stop);
            
        } catch (Exception e) {
            Utility.ASSERT_MESS(false, "InValid Access " + e.Message);
        }
    }

    public bool IsPlay() {
        return IsValid() && animation.isPlaying;
    }

    private void SetState(State setState) {
        eState = setState;
    }

    private State GetState() {
        return eState;
    }

    private bool IsLoopMode() {
        return playMode == PlayMode.Loop;
    }

    /// <summary>
    /// アニメクリップの再生
    /// </summary>
    /// <param name="playName">再生する名前</param>
    private bool Play(string playName, bool blend = false) {
        if (!IsValid()) {
            return false;
        }

        try {
            bool ret = false;
            if (blend)
            {
                // Blend only fades a clip in over one that is running; with nothing playing it
                // returns false and leaves the state as it was.
                if (IsPlay())
                {
                    // A weight of 1 is the full target weight for the blended clip.
                    animation.Blend(playName, 1);
                    ret = true;
                }
                else
                {
                    //再生中でなければブレンドしない
                    ret = false;
                }
            }
            else
            {
                ret = animation.Play(playName);
            }

            if (ret) {
                SetState(State.Play);
            }
            return ret;
        } catch (Exception e) {
            Utility.ASSERT_MESS(false, "InValid Access " + e.Message);
        }
        return false;
    }
    /// <summary>
    /// アニメクリップをAnimation component に登録する
    /// </summary>
    /// <param name="clip">登録するアニメクリップ</param>
    /// <returns>成功:true 失敗:false</returns>
    private bool AddClip(AnimationClip clip) {
        if (IsValid() && clip != null) {
            animation.AddClip(clip, clip.name);
            return true;
        }
        return false;
    }
    /// <summary>
    /// アニメデータを取得する
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private SimpleAnime GetAnime(int index) {
        Utility.ASSERT_MESS(index < animeList.Count, "InValid Access");
        return animeList[index];
    }
   
}
