/*
 * Scrolls a news label left by newsXMoveSpeed each frame and stops once at endX for newsStopTime
 * seconds. It then scrolls on until the label has fully passed and jumps back to startX.
 */
using UnityEngine;

public class Fes1stMyPageNewsBar : MonoBehaviour
{
    [SerializeField]
    private GameObject newsLabelObject;

    [SerializeField]
    private float newsStopTime = 3.0f;      //止まる時間

    [SerializeField]
    private float newsXMoveSpeed = 1;     //NEWSの動く速さ

    const float startX = 175.0f;
    const float endX = -175.0f;

    private UILabel newsLabel;
    private float waitTime;

    private enum EStatus
    {
        None,
        Move,
        Wait,
    }

    private EStatus eStatus;

    protected void Start()
    {
        eStatus = EStatus.Move;

        Utility.ASSERT(null != newsLabelObject);
        newsLabel = newsLabelObject.GetComponent<UILabel>();
    }

    protected void Update()
    {
        if (IsNewsMove())
        {
            Vector3 localPos = newsLabelObject.transform.localPosition;
            localPos.x -= newsXMoveSpeed;

            // A waitTime of 0 marks that this pass has not paused yet. It stays set after the
            // pause, so the bar does not stop again until the wrap resets it.
            if (localPos.x <= endX && waitTime == 0)
            {
                localPos.x=endX;
                waitTime = Time.time;
                eStatus = EStatus.Wait;
            }
            // Wraps once the label is a full width past endX, so a label of width 200 wraps below
            // -375.
            if (localPos.x < endX + newsLabel.width * -1)
            {
                localPos.x = startX;
                waitTime = 0;
            }

            GameUtility.SetLocalXPosition(newsLabelObject.transform, localPos.x);
        }

        if (IsNewsWait() && ((Time.time - waitTime) > newsStopTime))
        {
            eStatus = EStatus.Move;
        }
    }

    public void SetNews(string text)
    {
        if (newsLabel)
        {
            newsLabel.text = text;
        }
    }

    public bool IsNewsMove()
    {
        return (eStatus == EStatus.Move);
    }

    private bool IsNewsWait()
    {
        return (eStatus == EStatus.Wait);
    }

}
