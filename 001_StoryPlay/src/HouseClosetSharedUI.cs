/*
 * Calls OnHouseBack when the back button is pressed, and only if a handler is assigned.
 */
using UnityEngine;

public class HouseClosetSharedUI : MonoBehaviour {

    public System.Action OnHouseBack = null;

    public void OnBackButton()
    {
        //戻るボタンが押された
        if(OnHouseBack != null)
        {
            OnHouseBack();
        }
    }
}
