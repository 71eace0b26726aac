/*
 * Shows a selected item's name and charm in two labels and toggles its own GameObject; calling
 * SetActive without an argument shows it.
 */
using UnityEngine;

public class HouseClosetInteriorInfoUI : MonoBehaviour {

    public UILabel nameLabel;
    public UILabel charmLabel;

    public void SetActive(bool enable = true)
    {
        // main
        gameObject.SetActive(enable);
    }

    public void SetName(string avatarName)
    {
        nameLabel.text = avatarName;
    }

    public void SetCharm(int charm)
    {
        charmLabel.text = charm.ToString();
    }
}
