/*
 * Shows the result of a greet. SetPopup stores the greeted id and button type, shows one of two
 * button labels, fills three labels and starts loading that id's avatar image into uiTexture. Open
 * and Clsoe play the start and end animations, and OnBtn passes the stored type to OnBtnEvent
 * before closing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GreetPopup : MonoBehaviour {

    private enum EText    : int
    {
        Name,
        Point,
        Welcome,
    };

    public enum EType    : int
    {
        Next,
        End,
    };

    private UIStartEndAnimation uiAnime;
    public GameObject[] btnLabels;
    public UILabel[] labels;
    private EType btnType;
    public UITexture uiTexture;

    public delegate void OnBtnDelegate(EType type);
    public event OnBtnDelegate OnBtnEvent;

    private int greet_id;

    public void Awake()
    {
        uiAnime = this.GetComponent<UIStartEndAnimation>();
    }

    public void SetPopup(EType type, int sns_id, int point)
    {
        greet_id = sns_id;
        btnType = type;

        // Next shows btnLabels[0] and End shows btnLabels[1]; btnLabels needs two entries and
        // labels needs three.
        if (type == GreetPopup.EType.Next)
        {
            btnLabels[0].SetActive(true);
            btnLabels[1].SetActive(false);
        }
        else
        {
            btnLabels[0].SetActive(false);
            btnLabels[1].SetActive(true);
        }

		// The name and welcome text come from FriendMyPageStartManager, not from the arguments;
		// only the point count is passed in.
		labels[0].text = "[000000][db1375]" + FriendMyPageStartManager.I.Name + "さん[-]に\nあいさつしました[-]";
		labels[1].text = "[000000]あいさつで[db3175]" + point.ToString() + "コイン[-]GET[-]";
		labels[2].text = FriendMyPageStartManager.I.Welcome_comment;
        OnLoadTexture();
    }

    public void Open()
    {
		// Looks the animation up again in case Open runs before Awake has.
		if (uiAnime == null) uiAnime = this.GetComponent<UIStartEndAnimation>();

        GameUtility.PlayUIStartAnime(uiAnime);
    }

    public void Clsoe()
    {
        GameUtility.PlayUIEndAnime(uiAnime);
    }

    public void OnBtn()
    {
        if (OnBtnEvent != null)
        {
            // Listeners run before the end animation starts.
            OnBtnEvent(btnType);
        }

        Clsoe();
    }

    public void OnLoadTexture()
    {
        List<AvatarUtility.LoadItem> loadList = new List<AvatarUtility.LoadItem>();
        string url = AvatarManager.GetSelfImageUrl(greet_id);
        loadList.Add(new AvatarUtility.LoadItem() { imageURL = url, texture = uiTexture });
        UITexture[] textureList = { uiTexture };

        StartCoroutine(AvatarUtility.LoadImage(loadList, textureList, null, false));
    }

};
