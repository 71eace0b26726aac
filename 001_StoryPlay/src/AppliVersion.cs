/*
 * Shows the app version, prefixed with "ver", in this object's UILabel.
 */
using UnityEngine;

public class AppliVersion : MonoBehaviour
{
    void Start()
    {
        UILabel Label = (UILabel)GetComponent("UILabel");
        Label.text = "ver" + NsPlugin.GetAppliVersion();
    }
}
