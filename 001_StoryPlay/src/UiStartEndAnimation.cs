/*
 * Holds an opening clip and a closing clip for a UI element and plays them on request. Start
 * registers both on the Animation with automatic playback off, StartAnime and EndAnime play them
 * by name, and Stop and IsPlay control and report playback. Nothing runs on its own, because
 * Update is empty.
 */
using UnityEngine;

//開始と終了アニメーションだざー
[RequireComponent(typeof(Animation)), ExecuteInEditMode]
public class UIStartEndAnimation : MonoBehaviour {
    private Animation animation;
    public AnimationClip startAnimeClip = null;
    public AnimationClip endAnimeClip = null;

	public virtual void OnValidate () { }

    // Use this for initialization
    public virtual void Start() {

        animation = this.GetComponent<Animation>();
        if (animation) {
            animation.playAutomatically = false;
            // WrapMode.Once makes each clip stop at its end, so IsPlay turns false when the clip
            // is over.
            animation.wrapMode = WrapMode.Once;
            AddClip(startAnimeClip);
            AddClip(endAnimeClip);
        }
    }

    // Update is called once per frame
    public virtual void Update() {

    }

    /// <summary>
    /// 開始アニメを再生
    /// 
    /// <returns>成功:true 失敗:false</returns>
    public bool StartAnime() {

        // A missing start clip returns false quietly, unlike EndAnime, which asserts on a missing
        // end clip.
        if (!IsValid() || startAnimeClip == null) {
            return false;
        }

        Utility.ASSERT_MESS(startAnimeClip != null, "InValid Param");
        return Play(startAnimeClip.name);
    }
    /// <summary>
    /// 終了アニメを再生
    /// 
    /// <returns>成功:true 失敗:false</returns>
    public bool EndAnime() {
        if (!IsValid()) {
            return false;
        }
        Utility.ASSERT_MESS(endAnimeClip != null, "InValid Param");
        return Play(endAnimeClip.name);
    }

    /// <summary>
    /// アニメクリップの再生
    /// 
    /// <param name="playName">再生する名前</param>
    /// <returns>成功:true 失敗:false</returns>
    private bool Play(string playName) {
        if (!IsValid()) {
            return false;
        }

        try {
            // Animation.Play returns false when no clip of that name was registered, for example
            // when the clip field was null at Start.
            return animation.Play(playName);
        } catch (System.Exception e) {
            Utility.ASSERT_MESS(false, "InValid Access " + e.Message);
        }
        return false;
    }
    /// <summary>
    /// アニメ停止
    /// 
    /// 再生中に呼び出して停止する用
    /// </summary>
    public void Stop() {
        try {
            // Not guarded by IsValid; with no Animation, the exception is caught and reported
            // through the assert.
            animation.Stop();
        } catch (System.Exception e) {
            Utility.ASSERT_MESS(false, "InValid Access " + e.Message);
        }
    }
    /// <summary>
    /// 再生中ですか
    /// 
    /// <returns></returns>
    public bool IsPlay() {
        return IsValid() && animation.isPlaying;
    }

    /// <summary>
    /// アニメーションが正常に行われるか
    /// 
    /// <returns>成功:true 失敗:false</returns>
    public bool IsValid() {
        return animation != null;
    }

    /// <summary>
    /// アニメクリップをAnimation component に登録する
    /// 
    /// <param name="clip">登録するアニメクリップ</parram>
    /// <returns>成功:true 失敗:false</returns>
    private bool AddClip(AnimationClip clip) {
        if (IsValid() && clip != null) {
            animation.AddClip(clip, clip.name);
            return true;
        }
        return false;
    }
}
