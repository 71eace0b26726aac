/*
 * Colours the sprites under the "DecoLabel" object to mark which banner page of the scroll view is
 * centred. Start hooks onCenter into the UICenterOnChild on the first child and whites out sprite
 * 0. Each later centring picks a page number from the centred object's name and swaps white and
 * black between sprites 0 and 1. GetChild and SetColor ignore indexes past the label count.
 */
using UnityEngine;

public class BannerRoot : MonoBehaviour
{

    UIScrollView view;
    UICenterOnChild center;
    GameObject labelRoot = null;

    public float bannerTime;

    /// <summary>
    /// Time of the last centring or timer wrap; both Update and onCenter reset it.
    /// </summary>
    float countTime = 0;

	void Start () {
        view = GetComponent<UIScrollView>();

        GameObject child = transform.GetChild(0).gameObject;
        center = child.GetComponent<UICenterOnChild>();

        center.onCenter = onCenter;

        // Must be found before SetColor runs, since every label lookup goes through labelRoot.
        labelRoot = GameUtility.FindGameObject("DecoLabel");

        countTime = Time.time;

        // コールバック呼ぶとカラーできるが、
        // 全てのＳｐｒｉｔｅがホワイトになる
        // なのでindex[0]だけを表示
        SetColor(0, Color.white);
    }
	
	void Update () {

        if (Time.time - countTime > bannerTime)
        {
            countTime = Time.time;
        }
	}

    /// <summary>
    /// UICenterOnChild calls this with the centred object. Only the last character of its name is
    /// parsed, so "Banner1" yields 1, and a name that doesn't end in a digit makes int.Parse throw.
    /// </summary>
    public void onCenter(GameObject gameObject)
    {
        // オブジェ名取得
        string str = gameObject.name;
        // 最後の一文字取得
        string index = str.Substring(str.Length - 1);
        // int に変換
        int num = int.Parse(index);

        countTime = Time.time;
        
        // A name ending in 1 whites sprite 0 and blacks sprite 1; any other digit does the
        // reverse.
        if (num == 1)
        {
            // 選択中
            SetColor(0, Color.white);
            SetColor(1, Color.black);
        }
        else
        {
            SetColor(1, Color.white);
            SetColor(0, Color.black);

        }
    }

    // 文字
    public int GetChildCount()
    {
        return labelRoot.transform.childCount;
    }
    public GameObject GetChild(int index)
    {
        if (index < GetChildCount())
        {
            return labelRoot.transform.GetChild(index).gameObject;
        }
        return null;
    }

    public void SetColor(int index, Color color)
    {
        // Indexes at or above the child count are ignored; this relies on Start having set
        // labelRoot.
        if (index < GetChildCount())
        {
            GameObject child = GetChild(index);
            if (child != null)
            {
                UISprite sp = child.GetComponent<UISprite>();
                sp.color = color;
            }
        }
    }

   
}
