/*
 * Shows at most one of the inspector-assigned dance deco sprites at a time: Awake disables all of
 * them, and ShowDanceDeco hides the rest before enabling the one at the given index.
 */
using UnityEngine;

public class BtnMypageDanceButton : MonoBehaviour
{
    public UISprite[] danceDecoSprites;

    // Use this for initialization
    void Awake()
    {
        HideDanceDeco();
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

	void HideDanceDeco()
	{
		for (int i = 0, num = danceDecoSprites.Length; i < num; i++) {
			if (danceDecoSprites [i] != null) {
				danceDecoSprites [i].enabled = false;
			}
		}
    }

    public void ShowDanceDeco(int index)
	{
		if (index < danceDecoSprites.Length) {
			HideDanceDeco ();
			danceDecoSprites [index].enabled = true;
		}
	}
}
