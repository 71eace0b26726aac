/*
 * Asks the player how many of an item to use, with a CounterController child holding the chosen
 * amount. Set stores a callback that takes the pressed button and an amount, fills the title, body
 * and icon, starts the counter at 1 and caps it. Yes sends the counter's value, while No and the
 * cross button send 0. Every handler then closes the popup.
 */
using System;

public class CounterPopupController : CommonPopupBaseControllr
{
    public Action<ScriptPopupButton, int> counterAction;

    public UITexture iconTexture;
    public UISprite iconSprite;

    CounterController _counterContr;

    void Awake()
    {
        // The counter is looked up in both Awake and Start before the base collects its colliders.
        _counterContr = gameObject.GetComponentInChildren<CounterController>();
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        _counterContr = gameObject.GetComponentInChildren<CounterController>();
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// データのセット
    /// 　管理人さんに値段を表示せず注意を問うポップアップ
    /// 　所持数が0の場合に表示される
    /// </summary>
    /// <param name="title">標題</param>
    /// <param name="unitName">単位名</param>
    /// <param name="nowNum">プレイヤーの要求アイテムの所持数</param>
    /// <param name="body">説明文</param>
    public void Set(
        Action<ScriptPopupButton, int> act,
        string title, 
        Item.EItem type, 
        string unitName, 
        int nowNum, 
        int saleNum,
        string body, 
        UITexture texture = null, 
        int maxValue = -1)
    {
        // ボタン押下の時のアクションを受け取る
        counterAction = act;

        // テキスト設定
        TitleLabel.text = title;
        BodyLabel.text = body;

        // 使用アイテムコントローラーの設定
        _counterContr.unitStr = unitName;
        // The counter starts at 1. Its maximum is maxValue when given, or else the owned count:
        // maxValue -1 with nowNum 5 caps it at 5. saleNum goes to subValue.
        _counterContr.currentValue = 1;
        _counterContr.subValue = saleNum;

        //　引数でmaxValueが指定されているなら、それをsetMaxValueする。
        if (maxValue != -1)
        {
            _counterContr.setMaxValue(maxValue);
        }
        //　プレイヤーの所持数を最大値に設定する。
        else
        {
            _counterContr.setMaxValue(nowNum);
        }

        // 画像設定
        if (texture == null)
        {
            UIUtility.SetItemIcon(type, iconSprite);
            iconTexture.enabled = false;
            iconSprite.enabled = true;
        }
        else
        {
            // The passed-in widget's image is copied to iconTexture, and only iconTexture is
            // enabled.
            iconTexture.mainTexture = texture.mainTexture;
            iconTexture.enabled = true;
            iconSprite.enabled = false;
        }
    }

    public override void OnYesButton()
    {
        int currentValue = _counterContr.getCurrentValue();

        // counterAction is called without a null check, so Set must run before any button press.
        counterAction(ScriptPopupButton.Yes,currentValue);

        Close();
    }

    public override void OnNoButton()
    {
        // Cancelling always reports 0, whatever the counter shows.
        counterAction(ScriptPopupButton.No, 0);
        Close();
    }

    public override void OnCrossButton()
    {
        counterAction(ScriptPopupButton.Close, 0);
        Close();
    }
}
