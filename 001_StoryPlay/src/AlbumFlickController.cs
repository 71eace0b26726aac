/*
 * Turns Gestures flick events into right or left callbacks, firing only when the flick starts
 * inside the given collider and moves less than 90 vertically. initFlickData must run first: it
 * stores the camera and collider the handler needs and subscribes FlickEvent.
 */
using UnityEngine;

//=============================================================================																											
/// <summary>
/// アルバムコンテンツのフリック挙動を制御するクラス
/// </summary>
//=============================================================================
public class AlbumFlickController : MonoBehaviour
{
    /// <summary>
    /// Horizontal travel, in the same screen units as the flick points, that must be exceeded;
    /// asserted to be non-negative.
    /// </summary>
    public float flickThreshold;// フリック判定を行うために必要なフリック量
    public FlickRight flickRight;
    public FlickLeft flickLeft;

    private Gestures gestures;
    private Camera currentCamera;
    private BoxCollider collider;// フリック判定領域

    /// <summary>
    /// Vertical travel at or above this cancels the flick.
    /// </summary>
    private float flickadjust = 90.0f;

    //--------------------------------------------------------------
	#region MonoBehaviour methods
	//--------------------------------------------------------------
    /// <summary>
    /// 初期化処理
    /// </summary>
    public void initFlickData(Gestures gesture,BoxCollider coli, Camera camera)
    {
        collider = coli;
        Utility.ASSERT(collider);

        currentCamera = camera;
        Utility.ASSERT(currentCamera != null);

        Utility.ASSERT(flickThreshold >= 0);
        gestures = gesture;
        Utility.ASSERT(gestures);
        gestures.FlickEvent += FlickEvent;
    }

    public void FlickEvent(int touchNumber, Vector2 start, Vector2 end, float angle)
    {
        // フリックの開始地点をワールド座標に変換
        Vector3 worldPosition = currentCamera.ScreenToWorldPoint(new Vector3(start.x, start.y, 0));
        // フリックの制限(y軸のフリック量が90以上の時フリック判定をしない)
        float y = Mathf.Abs(end.y - start.y);
        // Example: start (100,200), end (300,260) gives y = 60, under 90, and dx = 200; with a
        // threshold of 50 this calls flickRight.
        if (y >= flickadjust )
        {
            return;
        }
        // Strictly greater, so travel equal to the threshold fires nothing.
        if((end.x - start.x) > flickThreshold)
        {
            if (GameUtility.IsHit(worldPosition, collider) == true)
            {
                if (flickRight != null)
                {
                    flickRight();
                }
            }
        }
        else if ((start.x - end.x) > flickThreshold)
        {
            if (GameUtility.IsHit(worldPosition, collider) == true)
            {
                if (flickLeft != null)
                {
                    flickLeft();
                }
            }
        }
        
    }
    #endregion
}
