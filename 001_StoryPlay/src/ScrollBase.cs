/*
 * Passes NGUI's OnPress(bool) message to OnPressEvent on press and OnReleaseEvent on release, each
 * only when set.
 */
using UnityEngine;

public class ScrollBase : MonoBehaviour {
    public System.Action OnPressEvent;
    public System.Action OnReleaseEvent;

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            if (OnPressEvent != null)
                OnPressEvent();
        }
        else
        {
            if (OnReleaseEvent != null)
                OnReleaseEvent();
        }
    }
}
