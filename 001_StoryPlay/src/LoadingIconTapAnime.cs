/*
 * Loops a loading icon's motion. After the start (scale) animation ends, it picks a random number
 * of end (rotation) animations and plays them one after another. Once roopTime seconds have passed
 * since the scale animation finished, it replays the scale animation.
 */
using UnityEngine;

public class LoadingIconTapAnime : MonoBehaviour
{
    enum EStatus
    {
        None = 0,
        ScaleAnime,
        RotAnime,
    }

    //! アイコンを次の動き行うのに終える時間
    public float roopTime;
    public Vector2 randRange;

    private EStatus state = EStatus.ScaleAnime;

    private int randRotCnt;

    //! 終える時間
    private float timer;

    private UIStartEndAnimation uiAnime;

    // Use this for initialization
    private void Start()
    {
        uiAnime = GetComponent<UIStartEndAnimation>();

        GameUtility.PlayUIStartAnime(uiAnime);
    }

    // Update is called once per frame
    private void Update()
    {
        if (GameUtility.IsPlayUIAnime(uiAnime))
        {
            return;
        }

        if (state == EStatus.ScaleAnime)
        {
            state = EStatus.None;

            timer = Time.time;
            // The int Random.Range excludes its maximum, so randRange (2, 5) gives 2 to 4
            // rotations.
            randRotCnt = Random.Range((int)randRange.x, (int)randRange.y);
        }

        if (state == EStatus.RotAnime)
        {
            state = EStatus.None;
        }

        if (state == EStatus.None)
        {
            //ずっと時間計算して,ある時間以上経ったらScaleAnime
            if (Time.time - timer > roopTime)
            {
                GameUtility.PlayUIStartAnime(uiAnime);
                state = EStatus.ScaleAnime;

                // This reset is overwritten when the scale animation next finishes and the timer
                // restarts.
                timer = 0;
                return;
            }

            if (randRotCnt > 0)
            {
                randRotCnt--;
                GameUtility.PlayUIEndAnime(uiAnime);
                state = EStatus.RotAnime;
            }
        }
    }
}
