/*
 * Drives a character face built from paired open and closed eye and mouth GameObjects, one pair
 * for each Emotion. Every state change goes through UpdateVisible: the object that CurrentEye and
 * CurrentMouth pick for the old state is hidden, one state field changes, and the object for the
 * new state is shown. This keeps one eye and one mouth object active, provided the scene starts
 * with only the current ones shown. A coroutine started from Start blinks at random intervals, and
 * StartSpeak runs a second coroutine that toggles the mouth a set number of times.
 */
using UnityEngine;
using System.Collections;

public class CharaAction : MonoBehaviour {
	
    public enum Emotion { Normal, Smile, Angry,Devil };

    [SerializeField] GameObject normalEye;
    [SerializeField] GameObject normalEyeClose;

    [SerializeField] GameObject angryEye;
    [SerializeField] GameObject angryEyeClose;

    [SerializeField] GameObject smileEye;
    [SerializeField] GameObject smileEyeClose;

    [SerializeField] GameObject devilEye;
    [SerializeField] GameObject devilEyeClose;

    [SerializeField] GameObject normalMouth;
    [SerializeField] GameObject normalMouthClose;

    [SerializeField] GameObject angryMouth;
    [SerializeField] GameObject angryMouthClose;

    [SerializeField] GameObject smileMouth;
    [SerializeField] GameObject smileMouthClose;

    [SerializeField] GameObject devilMouth;
    [SerializeField] GameObject devilMouthClose;

    [SerializeField] float blinkSpeed = 0.1f;

    /// <summary>
    /// Current emotion; together with blink and speak it is the whole state that CurrentEye and
    /// CurrentMouth read.
    /// </summary>
    Emotion emotion;
    /// <summary>
    /// Handle to the running Speak coroutine, so StopSpeak can stop that exact instance.
    /// </summary>
    IEnumerator speakState;
    bool blink;
    bool speak;

    IEnumerator Start()
    {
        // Turning the component off stops its per-frame callbacks but not this coroutine, which
        // keeps blinking while the object is active.
        enabled = false;

        while (true)
        {
            // The eyes stay open for a random 1 to 5 seconds, then close for blinkSpeed seconds
            // (0.1 by default).
            yield return new WaitForSeconds(Random.Range(1f, 5f));
            SetEyeClose(true);
            yield return new WaitForSeconds(blinkSpeed);
            SetEyeClose(false);
        }
    }

    /// <summary>
    /// 感情を設定する
    /// </summary>
    /// <param name="emo">感情</param>
    public void SetEmotion(Emotion emo)
    {
        // Hiding must come before the field changes, because CurrentEye and CurrentMouth choose
        // from the current fields; going from Normal to Angry hides normalEye and then shows
        // angryEye.
        UpdateVisible(false);
        emotion = emo;
        UpdateVisible(true);
    }

    /// <summary>
    /// 感情を出力する
    /// </summary>

    public Emotion GetEmotion()
    {
        return emotion;
    }

    /// <summary>
    /// 目を閉じるかセットする
    /// </summary>
    /// <param name="close">ｔｒｕｅで目を閉じる</param>
    public void SetEyeClose(bool close)
    {
        UpdateVisible(false);
        blink = close;
        UpdateVisible(true);
    }

    /// <summary>
    /// ロロのくちを閉じるかセットする
    /// </summary>
    /// <param name="close">trueで口を閉じる</param>
    public void SetMouthClose(bool close)
    {
        UpdateVisible(false);
        speak = close;
        UpdateVisible(true);
    }

    /// <summary>
    /// テストメソッド
    /// ロロのくちを動かす動作
    /// </summary>
    /// <param name="interval">口を動かす間隔</param>
    /// <param name="num">口を動かす回数</param>
    public void StartSpeak(float interval, int num)
    {
        // Stopping first keeps two Speak coroutines from toggling the mouth at the same time.
        StopSpeak();
        speakState = Speak(interval, num);
        StartCoroutine(speakState);
    }

    /// <summary>
    /// テストメソッド
    /// ロロが口を動かす動作を強制終了する
    /// </summary>
    public void StopSpeak()
    {
        if (speakState != null)
        {
            StopCoroutine(speakState);
        }
    }

    private IEnumerator Speak(float interval, int num)
    {
        // One WaitForSeconds instance is reused for every wait. With num 3 and interval 0.2 there
        // are six waits, 1.2 seconds in all, ending with SetMouthClose(false); num 0 or less does
        // nothing.
        YieldInstruction y = new WaitForSeconds(interval);

        for (int i = 0; i < num; i++)
        {
            SetMouthClose(true);
            yield return y;
            SetMouthClose(false);
            yield return y;
        }
    }

    /// <summary>
    /// ロロの状態を描画に反映させる
    /// </summary>
    /// <param name="visible">ｔｒｕｅで状態を反映</param>
    void UpdateVisible(bool visible)
    {
        GameObject e = CurrentEye();

        // Unity's bool test also skips an object that is unassigned or destroyed.
        if (e)
        {
            e.SetActive(visible);
        }

        GameObject m = CurrentMouth();

        if (m)
        {
            m.SetActive(visible);
        }
    }

    /// <summary>
    /// 現在のロロの目を取得する
    /// </summary>
    /// <returns>目の状態</returns>
    GameObject CurrentEye()
    {
        switch (emotion)
        {
            case Emotion.Devil:
                return blink ? devilEyeClose : devilEye;
            case Emotion.Angry:
                return blink ? angryEyeClose : angryEye;
            case Emotion.Normal:
                return blink ? normalEyeClose : normalEye;
            case Emotion.Smile:
                return blink ? smileEyeClose : smileEye;
        }

        // Reached only for a value outside the four named emotions; UpdateVisible then leaves the
        // eyes untouched.
        return null;
    }

    /// <summary>
    /// 現在のロロの口を取得する
    /// </summary>
    /// <returns>口の状態</returns>
    GameObject CurrentMouth()
    {
        switch (emotion)
        {
            case Emotion.Angry:
                return speak ? angryMouth : angryMouthClose;
            case Emotion.Normal:
                return speak ? normalMouth : normalMouthClose;
            case Emotion.Smile:
                return speak ? smileMouth : smileMouthClose;
            case Emotion.Devil:
                return speak ? smileMouth : smileMouthClose;
        }

        return null;
    }
}
