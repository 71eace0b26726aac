/*
 * A numeric stepper driven by plus and minus button events. onButtonDown applies one step at once
 * and arms a timer, Update repeats the step while a button stays held, first slowly and then fast,
 * and onButtonUp clears the held state and reports the final value through valueChanged. Every
 * change goes through the currentValue setter, which keeps the value between 0 and maxValue and
 * refreshes the number label. Awake must run before any value is set, because it finds the two
 * labels that the setter and setMaxValue write to.
 */
using UnityEngine;

public class CounterController : MonoBehaviour
{
    //========================================================================
    // Define
    //========================================================================
    /// <summary> 最初の変更速度 </summary>
    private const float CHANGE_SPEED_FIRST = 0.75f;

    /// <summary> 変化速度遅 </summary>
    private const float CHANGE_SPEED_SLOW = 0.25f;

    /// <summary> 変化速度高速 </summary>
    private const float CHANGE_SPEED_FAST = 0.05f;

    /// <summary> 早見表示に切り替わるまでのカウント </summary> 
    private const int CHANGE_SPEED_COUNT = 5;


    //========================================================================
    // Defient
    //========================================================================
    /// <summary> 値変更時のイベントハンドラ </summary>
    public PageControllerEventHandler valueChanged;


    //========================================================================
    // Field
    //========================================================================
    /// <summary> 現在値表示ラベル </summary>
    private UILabel valueLabel;

    /// <summary> 所持総量表示ラベル </summary>
    private UILabel ownLabel;


    /// <summary> +ボタン状態 </summary>
    private bool isPlusDown = false;

    /// <summary> -ボタン状態 </summary>
    private bool isMinusDown = false;

    /// <summary> タイマー </summary>
    private float changeTimer = 0f;

    /// <summary> カウント </summary>
    private float changeCount = 0f;


    //========================================================================
    // Public properties
    //========================================================================
    /// <summary> 所持総量表示の表示有無 </summary>
    public bool showTotalOwn = true;

    /// <summary> 現在値 </summary>
    private int _currentValue = 1;

    /// <summary> 最大値 </summary>
    public int maxValue = 15;

    /// <summary> カウントの間隔 </summary>
    public int subValue = 1;

    /// <summary> 単位前語句 </summary>
    public string unitStr = "所持";

    /// <summary> 単位語句 </summary>
    public string unitSign = "個";


    //========================================================================
    // Properties
    //========================================================================
    /// <summary> 変化速度 </summary>
    private float changeSpeed = CHANGE_SPEED_SLOW;

    /// <summary> 現在値 </summary>
    public int currentValue
    {
        get
        {
            return _currentValue;
        }
        set
        {
            // Out-of-range values are dropped, not clamped. With subValue 2, maxValue 15 and a
            // value of 14, a plus step asks for 16, so the value stays at 14 and never reaches 15.
            if(value > maxValue)
            {
                // 最大値は越えない
                return;
            }

            if(value < 0)
            {
                // 0以下はこない
                return;
            }

            // 値セット
            _currentValue = value;

            // 現在値ラベルセット
            valueLabel.text		= _currentValue.ToString();
        }
    }



    //========================================================================
    // Life cycle
    //========================================================================
    void Awake()
    {
        // 参照取得
        valueLabel = transform.Find("Number/Label").GetComponent<UILabel>();

        // Both child paths must exist under this object. showTotalOwn is read only here, so
        // changing it later does not show or hide the total label.
        ownLabel = transform.Find("Total").GetComponent<UILabel>();

        // 現在値ラベルセット
        valueLabel.text = currentValue.ToString();

        // 所持ラベルセット
        ownLabel.text = string.Format("{0}： {1}{2}" ,unitStr , maxValue.ToString() , unitSign);

        // 表示非表示セット
        ownLabel.gameObject.SetActive(showTotalOwn);
    }

    void Update()
    {
        // どちらかのボタンが押されていたら
        if (isPlusDown || isMinusDown)
        {
            // タイマー減少
            changeTimer -= Time.deltaTime;

            // Each press resets the timer to CHANGE_SPEED_FIRST and the count to
            // CHANGE_SPEED_COUNT. A held button steps at the press and again at about 0.75, 1.0,
            // 1.25, 1.5 and 1.75 seconds; by then the count has reached 0 and steps follow every
            // 0.05 seconds. The timer is reset rather than carried over, so at most one step
            // happens per frame.
            if (changeTimer <= 0f)
            {
                // カウント減少
                changeCount--;

                // タイマーをリフレッシュ
                changeTimer = changeCount <= 0f ? CHANGE_SPEED_FAST : CHANGE_SPEED_SLOW;

                // 状態から加減算
                currentValue += isPlusDown ? subValue : -subValue;
            }
        }
    }
    #region Event handler

    /// <summary>
    /// ボタンダウンイベント
    /// </summary>
    public void onButtonDown(GameObject button)
    {
        // タイマー開始        
        changeTimer = CHANGE_SPEED_FIRST;
        changeCount = CHANGE_SPEED_COUNT;

        // どちらが押されたか
        if (button.name == "PlusButton")
        {
            // Any button not named exactly PlusButton counts as minus. If both flags are ever set,
            // plus wins in the step below.
            isPlusDown = true;
        }
        else
        {
            isMinusDown = true;
        }

        // 単発だけジャンプで
        currentValue += isPlusDown ? subValue : -subValue;
    }

    /// <summary>
    /// ボタンアップイベント
    /// </summary>
    public void onButtonUp()
    {
        // Listeners are told once per release, with the final value, not on every step.
        isPlusDown = false;
        isMinusDown = false;

        if (valueChanged != null)
        {
            valueChanged(currentValue);
        }
    }
    #endregion

    #region Public func

    /// <summary>
    /// 最大値セット
    /// </summary>
    public void setMaxValue(int value)
    {
        this.maxValue = value;
        // The setter checks against the new maxValue and the clamp keeps the result inside it, so
        // lowering the maximum pulls the value down: 12 with a new maximum of 8 becomes 8.
        currentValue = Mathf.Clamp(currentValue, 0, maxValue);
        ownLabel.text = string.Format("{0}： {1}{2}", unitStr, maxValue.ToString(), unitSign);
    }


    public void setCurrentValue(int value)
    {

        // Clamping first means the setter never rejects this value: 20 with maxValue 15 becomes
        // 15, and -3 becomes 0.
        currentValue = Mathf.Clamp(value, 0, maxValue);

        //現在値ラベルセット
        valueLabel.text = currentValue.ToString();
    }

    /// <summary>
    /// 現在値取得
    /// </summary>
    public int getCurrentValue()
    {
        return currentValue;
    }
    #endregion 
}
