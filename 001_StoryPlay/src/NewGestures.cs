/*
 * Lets the base gesture update run only while a press is active and for a short time after
 * release. OnPress opens the gate, OnRelease starts a 5-frame countdown, and Update forwards to
 * base.Update only while press is true.
 */
using UnityEngine;

public class NewGestures : Gestures
{
    private bool press;
    private int count;

    /// <summary>
    /// ボタンが押されたときの処理
    /// </summary>
    public void OnPress()
    {
        // タッチフラグを立てる
        this.press = true;
    }

    /// <summary>
    /// ボタンが離されたときの処理
    /// </summary>
    public void OnRelease()
    {
        // 離してから、５フレーム終了する（ライブ画面で画面端をタッチしてドラッグした場合に関わるため）
        count = 5;
    }

    /// <summary>
    /// NGUIのUpdateに相当
    /// フレームごとの更新処理
    /// </summary>
    protected override void Update()
    {
        // カウントが0より大きいならば
        if (count > 0)
        {
            // カウントを0になるまで下げる
            count--;

            // カウントが0なら
            if (count == 0)
            {
                // タッチフラグをfalseにする
                this.press = false;
            }
            else
            {
                // タッチフラグをtrueにする
                this.press = true;
            }
        }
        // For example, release sets count to 5. The next four frames step it to 4, 3, 2 and 1 and
        // still forward; the fifth reaches 0 and stops.
        if (press == false)
        {
            // タッチしてないので、処理を終了する
            return;
        }
        else
        {
            // タッチしているので、処理を続ける
            base.Update();
        }
    }
}
