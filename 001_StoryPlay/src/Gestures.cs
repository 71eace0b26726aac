/*
 * Turns raw touch input into tap and flick events, tracked separately for each fingerId. Each
 * frame, Update records where a touch began and marks it as a flick while its latest movement
 * sample is fast enough. On release it raises the flick event with a direction angle or, for short
 * movements, the tap event.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タップやフリックを処理するスクリプト
/// </summary>
public class Gestures : MonoBehaviour {

    private const int MAX_TOUCHES = 10; // max number of touches
    /// <summary>
    /// Measured in screen pixels per second and compared against deltaPosition divided by
    /// deltaTime.
    /// </summary>
    private const float FLICK_SPEED = 1000.0f; // set to whichever speed you want
    /// <summary>
    /// The largest distance in pixels between start and end at which a release still counts as a
    /// tap.
    /// </summary>
    private const float MAX_TAP_DISTANCE = 25.0f;

    private Dictionary<int, bool> triggerFlick;
    private Dictionary<int, Vector2> startPos;

    //-- event handling
    private TapHandler _TapEvent;
    public event TapHandler TapEvent
    {
        add { _TapEvent += value; }
        remove { _TapEvent -= value; }
    }
    private FlickHandler _FlickEvent;
    public event FlickHandler FlickEvent
    {
        add { _FlickEvent += value; }
        remove { _FlickEvent -= value; }
    }

    private void Start()
    {
        triggerFlick = new Dictionary<int, bool>();
        startPos = new Dictionary<int, Vector2>();

        // Pre-fills the flick flags for finger ids 0 to 9; start positions are added only on
        // Began.
        for (int i = 0; i < MAX_TOUCHES; ++i)
        {
            triggerFlick[i] = false;
        }
    }

    protected virtual void Update()
    {
        foreach (var touch in Input.touches)
        {
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    triggerFlick[touch.fingerId] = false;
                    startPos[touch.fingerId] = touch.position;
                    break;
                case TouchPhase.Moved:
                    // For example, moving 20 pixels in 0.016 seconds gives 1250, which is above
                    // 1000 and so marks a flick.
                    float speed = touch.deltaPosition.magnitude / touch.deltaTime;
                    if (speed > FLICK_SPEED)
                    {
                        triggerFlick[touch.fingerId] = true;
                    }
                    else
                    {
                        // A slower later sample clears the flag, so only the last Moved sample
                        // before release decides.
                        triggerFlick[touch.fingerId] = false;
                    }
                    break;
                case TouchPhase.Ended:
                    var pos = touch.position - startPos[touch.fingerId];
                    var dist = pos.magnitude;

                    // trigger flick event first
                    if (triggerFlick[touch.fingerId] && _FlickEvent != null)
                    {
                        pos = pos.normalized;
                        // Gives degrees counterclockwise from the positive x axis, in the range 0
                        // to 360. A straight downward flick gives atan2(-1, 0) = -90, and (-90 +
                        // 360) % 360 = 270.
                        var angle = (Mathf.Atan2(pos.y, pos.x) * Mathf.Rad2Deg + 360) % 360;
                        _FlickEvent(touch.fingerId, startPos[touch.fingerId], touch.position, angle);
                    }
                    else if (pos.magnitude <= MAX_TAP_DISTANCE && _TapEvent != null) // slight movement threshold before it considers a tap
                    {
                        _TapEvent(touch.fingerId, touch.position);
                    }
                    break;
                // Stationary and Canceled touches land here; a canceled touch raises no event.
                default:
                    break;
            }
        }
    }
}
