/*
 * Keeps a row of tab buttons, one per ESelectMenu entry before Num, with one tab in the "on" state
 * at a time. Start sets every button to "off" and selects All. SetBtnOn switches the old tab off
 * before switching the new one on, and GetCurrentBtn reports the tab last selected.
 */
using UnityEngine;

public class AvatarSelectMenuController : MonoBehaviour
{
    public enum ESelectMenu
    {
        All = 0,        //  一覧
        Wearing,        //  装着中
        Mission,        //  ミッション
        HairMake,       //  ヘアメイク
        SetClothes,     //  セットコーデ
        Tops,           //  トップス
        Bottoms,        //  ボトムス
        Accessories,    //  アクセサリー
        Bg,             //  背景
        Num,
    };

    /// <summary>
    /// Member names are passed through ToString as the state names each UIButtonSelector switches
    /// between, so they must match those state names.
    /// </summary>
    private enum EBtnType
    {
        off = 0,
        on,
    }

    private ESelectMenu eCurrent;
    public UIButtonSelector[] btn;

    // Use this for initialization
    void Start()
    {
        Utility.ASSERT_MESS(btn.Length == (int)ESelectMenu.Num, "InValid Param");

        foreach (UIButtonSelector b in btn)
        {
            b.SetAllDeActive();
            b.SetActive(EBtnType.off.ToString());
        }

        eCurrent = ESelectMenu.All;
        SetBtnOn(eCurrent);
    }

    // Update is called once per frame
    void Update()
    {
    }


    public ESelectMenu GetCurrentBtn()
    {
        return eCurrent;
    }
    
    public void SetBtnOn(ESelectMenu eBtnId)
    {
        int id = (int)eBtnId;
        // Ids at or past the array length are ignored and leave the current tab unchanged; with
        // nine buttons, Num (9) is one such id.
        if(id < btn.Length)
        {
            SetBtnOff(eCurrent);
            eCurrent = eBtnId;
            btn[id].SetDeActive(EBtnType.off.ToString());
            btn[id].SetActive(EBtnType.on.ToString());
        }
    }

    private void SetBtnOff(ESelectMenu eBtnId)
    {
        int id = (int)eBtnId;
        if (id < btn.Length)
        {
            btn[id].SetDeActive(EBtnType.on.ToString());
            btn[id].SetActive(EBtnType.off.ToString());
        }
    }
}
