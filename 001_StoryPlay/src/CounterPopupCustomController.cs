/*
 * Lets the player choose an amount with a CounterCustomController child. Unlike
 * CounterPopupController, the start value comes from the caller, and useCount and effectCount are
 * passed to the counter. Set stores the callback, fills the title, body and icon, and caps the
 * counter at the owned count. Yes sends the counter's value, No and the cross button send 0, and
 * each then closes the popup.
 */
using System;

public class CounterPopupCustomController : CommonPopupBaseControllr
{
    public Action<ScriptPopupButton, int> counterAction;

    public UITexture iconTexture;
    public UISprite iconSprite;

    CounterCustomController _counterContr;

    void Awake()
    {
        // The counter is found in Awake and again in Start, before the base collects its
        // colliders.
        _counterContr = gameObject.GetComponentInChildren<CounterCustomController>();
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        _counterContr = gameObject.GetComponentInChildren<CounterCustomController>();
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
        int currentValue,
        int useCount,
        int effectCount,
        string body,
        UITexture texture = null)
    {
        // ボタン押下の時のアクションを受け取る
        counterAction = act;

        // テキスト設定
        TitleLabel.text = title;
        BodyLabel.text = body;

        // 使用アイテムコントローラーの設定
        _counterContr.unitStr = unitName;
        // The caller's start value, use count and effect count are handed over unchanged; the
        // maximum is always nowNum.
        _counterContr.currentValue = currentValue;
        _counterContr.useCount = useCount;
        _counterContr.effectCount = effectCount;
        _counterContr.setMaxValue(nowNum);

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

        // counterAction has no null check here, so Set must have run first.
        counterAction(ScriptPopupButton.Yes, currentValue);

        Close();
    }

    public override void OnNoButton()
    {
        // No and the cross button always report an amount of 0.
        counterAction(ScriptPopupButton.No, 0);
        Close();
    }

    public override void OnCrossButton()
    {
        counterAction(ScriptPopupButton.Close, 0);
        Close();
    }
}
