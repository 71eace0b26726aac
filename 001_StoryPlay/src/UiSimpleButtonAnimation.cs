/*
 * Plays one clip when the button is pressed and another when it is released. Start registers both
 * clips on the Animation with automatic playback off. OnPress, which NGUI sends to the object
 * whose collider was touched, stops whatever is playing and starts the matching clip.
 */
using UnityEngine;


//移動するアニメサンプル
[RequireComponent(typeof(BoxCollider)), ExecuteInEditMode, RequireComponent(typeof(Animation))]
public class UISimpleButtonAnimation : MonoBehaviour
{
    private Animation animation;

    public AnimationClip pressAnime = null;	//押した時のアニメ
    public AnimationClip releaseAnime = null; //離したときのアニメ

	public virtual void OnValidate () { }
   
    // Use this for initialization
    public virtual void Start () {
        animation = GetComponent<Animation>();

        Utility.ASSERT(animation != null);

        if (animation)
        {
            animation.playAutomatically = false;
            animation.wrapMode = WrapMode.Once;
            AddClip(pressAnime);
            AddClip(releaseAnime);
        }
    }

    /// <summary>
    /// ボタン押したときボタン側から呼んでもらう
    /// </summary>
    public void OnPress(bool isPressed)
    {
        if (!IsValid())
        {
            return;
        }
        // Stopping first lets a release cut a press clip short, and the other way round, instead
        // of waiting for it to finish.
        animation.Stop();
        if (isPressed)
        {
            Utility.ASSERT(pressAnime != null);
            animation.Play(pressAnime.name);
        }
        else
        {
            Utility.ASSERT(releaseAnime != null);
            animation.Play(releaseAnime.name);
        }
    }

    /// <summary>
    /// 再生中ですか
    /// </summary>
    /// <returns></returns>
    public bool IsPlay()
    {
        if (!IsValid())
        {
            return false;
        }

        return animation.isPlaying;
    }

    /// <summary>
    /// アニメクリップをAnimation component に登録する
    /// </summary>
    /// <param name="clip">登録するアニメクリップ</parram>
    /// <returns>成功:true 失敗:false</returns>
    private bool AddClip(AnimationClip clip)
    {
        if (IsValid() && clip != null)
        {
            // Clips are registered under their own names, which OnPress uses to play them.
            animation.AddClip(clip, clip.name);
            return true;
        }
        return false;
    }

    /// <summary>
    /// アニメーションが正常に行われるか
    /// </summary>
    /// <returns>成功:true 失敗:false</returns>
    public bool IsValid()
    {
        return animation != null;
    }
}
