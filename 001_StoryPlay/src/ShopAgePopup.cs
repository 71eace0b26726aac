/*
 * Age-range selection popup. Awake caches the animation component, and Open and Clsoe play its
 * start and end animations. Each of the three buttons reports its EType through OnBtnEvent and
 * then closes; Shop subscribes in its Start.
 */
using UnityEngine;

public class ShopAgePopup : MonoBehaviour {
    public enum EType
    {
        None,
        Small,
        Middle,
        Large
    }

    private UIStartEndAnimation uiAnime;
    public delegate void OnBtnDelegate(EType type);

    public event OnBtnDelegate OnBtnEvent;

	public void Awake () {
        uiAnime = GetComponent<UIStartEndAnimation>();
	}

    public void Open()
    {
        GameUtility.PlayUIStartAnime(uiAnime);
    }

    public void Clsoe()
    {
        GameUtility.PlayUIEndAnime(uiAnime);
    }

    public void OnBtnSmall()
    {
        // With no subscriber the button does nothing and the popup stays open.
        if (OnBtnEvent != null)
        {
            OnBtnEvent(EType.Small);
            Clsoe();
        }
    }

    public void OnBtnMiddle()
    {
        if (OnBtnEvent != null)
        {
            OnBtnEvent(EType.Middle);
            Clsoe();
        }
    }

    public void OnBtnLarge()
    {
        if (OnBtnEvent != null)
        {
            OnBtnEvent(EType.Large);
            Clsoe();
        }
    }
}
