/*
 * Fades an NGUI panel by 0.1 alpha per frame. Static fields let the static methods request a fade
 * from anywhere while Update on the live instance carries it out: when open it fades toward clear,
 * otherwise it fades to opaque and then loads the requested scene once, by name when one was given
 * and by index otherwise. FadeOut darkens without loading, and isDone reports when the current
 * fade has finished.
 */
using UnityEngine;

public class NGUIFadeInAndOut : MonoBehaviour
{
    UIPanel panel;
    static bool open = true;
    static int action = -1;
    static string action_str = null;
    static bool loadNow = false;
    static bool isDoneFlag = false;

    void Start()
    {
        // A new instance clears any pending request and starts by fading in.
        action = -1;
        action_str = null;
        open = true;
        panel = this.GetComponent<UIPanel>();
    }

    void Update()
    {
        if (open)
        {
            if (panel.alpha > 0)
            {
                // From full alpha this takes about ten frames, after which isDone turns true.
                panel.alpha -= 0.1f;
            }
            else
            {
                isDoneFlag = true;
            }
        }
        else
        {//ボタンが押された時は以下のしょりを行う
            panel.alpha += 0.1f;
            if (panel.alpha == 1)
            {
                if (!loadNow)
                {
                    if (action_str == null)
                    {
                        if (GameObject.Find("InstanceGameObjectAtTouchPoint"))
                        {
                            Destroy(GameObject.Find("InstanceGameObjectAtTouchPoint").gameObject);
                        }

                        Application.LoadLevel(action);
                    }
                    else
                    {
                        if (GameObject.Find("InstanceGameObjectAtTouchPoint"))
                        {
                            Destroy(GameObject.Find("InstanceGameObjectAtTouchPoint").gameObject);
                        }

                        Application.LoadLevel(action_str);
                    }

                    // Marks the load as started so later frames at full alpha do not load again.
                    loadNow = true;
                }
                
                isDoneFlag = true;
            }
        }
    }

    // int 版（古い）
    // シーンを番号で指定する.
    public static void FadeOutApplicationLoadLevel(int act)
    {
        action = act;
        loadNow = false;
        open = false;
        isDoneFlag = false;
    }

    // string 版（新しい）
    // シーンを文字列で指定する.
    public static void FadeOutApplicationLoadLevel(string act)
    {
        action_str = act;
        loadNow = false;
        open = false;
        isDoneFlag = false;
    }

    // loadNow を true にして次のシーンに遷移しなくする
    public static void FadeOut()
    {
        loadNow = true;
        open = false;
        isDoneFlag = false;
    }


    public static bool isDone()
    {
        return isDoneFlag;
    }

}
