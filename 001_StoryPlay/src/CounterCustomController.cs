/*
 * A variant of the plus/minus stepper in which the held value is a count of units, each costing
 * useCount and giving effectCount. The setter refuses any count whose cost exceeds maxValue; the
 * number label shows the count times effectCount, and the total label shows the count times
 * useCount. Press, hold and release work as in the plain counter but always step by exactly 1, and
 * getCurrentValue reports the cost rather than the count. Awake formats both labels with whatever
 * useCount and effectCount hold at that moment.
 */
using UnityEngine;

public class CounterCustomController : MonoBehaviour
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
	
		/// <summary>
		/// If left at 0, useCount lets every non-negative count pass the maximum check, and
		/// effectCount makes the number label always read 0.
		/// </summary>
		public int useCount;
		public int effectCount;
	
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
		public int currentValue {
				get {
						return _currentValue;
				}
				set {
						// Example with useCount 3 and maxValue 15: a count of 5 costs 15 and is
						// kept, while a count of 6 costs 18 and is dropped.
						if (value * useCount > maxValue) {
								// 最大値は越えない
								return;
						}
			
						if (value < 0) {
								// 0以下はこない
								return;
						}
			
			
						// 値セット
						_currentValue = value;
			
						// ラベルセット
						valueLabel.text = (currentValue * effectCount).ToString ();
						// The bracketed codes are inline colour markup for the label; the figure
						// shown is the count times useCount.
						ownLabel.text = string.Format ("[000000]{0}:[e20065]{1}{2}[-][-]", unitStr, currentValue * useCount, unitSign);
				}
		}
	
	
	
		//========================================================================
		// Life cycle
		//========================================================================
		void Awake ()
		{
				// 参照取得
				valueLabel = transform.Find ("Number/Label").GetComponent<UILabel> ();
		
				// The child named Total must exist. Its colour is forced to white, and its
				// visibility follows showTotalOwn only at this point.
				ownLabel = transform.Find ("Total").GetComponent<UILabel> ();
		
				// 白　セット
				ownLabel.color = Color.white;
		
				// 現在値ラベルセット
				valueLabel.text = (currentValue * effectCount).ToString ();
		
				// 所持ラベルセット
				ownLabel.text = string.Format ("[000000]{0}:[e20065]{1}{2}[-][-]", unitStr, currentValue * useCount, unitSign);
		
				// 表示非表示セット
				ownLabel.gameObject.SetActive (showTotalOwn);
		}
	
		void Update ()
		{
		
				// どちらかのボタンが押されていたら
				if (isPlusDown || isMinusDown) {
						// タイマー減少
						changeTimer -= Time.deltaTime;
			
						// The timing matches the plain counter: a step at the press, a 0.75 second
						// wait, steps about every 0.25 seconds for five repeats, then a step every
						// 0.05 seconds.
						if (changeTimer <= 0f) {
								// カウント減少
								changeCount--;
				
								// タイマーをリフレッシュ
								changeTimer = changeCount <= 0f ? CHANGE_SPEED_FAST : CHANGE_SPEED_SLOW;
				
				
				
								// 状態から加減算
								currentValue += isPlusDown ? 1 : -1;
				
								// When the setter accepted the step it has already written these
								// labels; when it refused, they are rewritten with the unchanged
								// count.
								valueLabel.text = (currentValue * effectCount).ToString ();
				
								ownLabel.text = string.Format ("[000000]{0}:[e20065]{1}{2}[-][-]", unitStr, currentValue * useCount, unitSign);
						}
				}
		}
	
		#region Event handler
	
		/// <summary>
		/// ボタンダウンイベント
		/// </summary>
		public void onButtonDown (GameObject button)
		{
				// タイマー開始        
				changeTimer = CHANGE_SPEED_FIRST;
				changeCount = CHANGE_SPEED_COUNT;
		
				// どちらが押されたか
				if (button.name == "PlusButton") {
						isPlusDown = true;
				} else {
						isMinusDown = true;
				}
		
				// 単発だけジャンプで
				currentValue += isPlusDown ? 1 : -1;
		}
	
		/// <summary>
		/// ボタンアップイベント
		/// </summary>
		public void onButtonUp ()
		{
				isPlusDown = false;
				isMinusDown = false;
		
				if (valueChanged != null) {
						valueChanged (currentValue);
				}
		}
		#endregion
	
		#region Public func
	
		/// <summary>
		/// 最大値セット
		/// </summary>
		public void setMaxValue (int value)
		{
				this.maxValue = value;
				// The cap is in counts, so maxValue is divided by useCount with integer division:
				// maxValue 16 and useCount 3 give a cap of 5. A useCount of 0 or less uses
				// maxValue itself, which avoids dividing by zero.
				currentValue = Mathf.Clamp (currentValue, 0, useCount > 0 ? maxValue / useCount : maxValue);
				valueLabel.text = (currentValue * effectCount).ToString ();
				ownLabel.text = string.Format ("[000000]{0}:[e20065]{1}{2}[-][-]", unitStr, currentValue * useCount, unitSign);
		
		}
	
		/// <summary>
		/// 現在値取得
		/// </summary>
		public int getCurrentValue ()
		{
				// Returns the cost, not the count: a count of 4 with useCount 3 gives 12.
				return currentValue * useCount;
		}
		#endregion 
}
