using System;
using System.Collections.Generic;

/// <summary>
/// Plain data holder for the state of one dance battle.
/// </summary>
public class DanceStatus {
	/// <summary>
	/// 体力.
	/// </summary>
	public int Vitality = 0;
	
	/// <summary>
	/// 踊りPtの初期値.
	/// </summary>
	public int ChatPoint;
	
	/// <summary>
	/// 取得した踊りPt.
	/// </summary>
	public int ChatPointGet = 0;

	/// <summary>
	/// 声の入り具合.
	/// </summary>
	public int VoicePercentage;
	
	/// <summary>
	/// サポートしてくれている人.
	/// </summary>
	public BattleSupporter Supporter = null;
	
	/// <summary>
	/// 対戦相手.
	/// </summary>
	public BattleSupporter Rival = null;

	/// <summary>
	/// ダンスバトルの結果.
	/// </summary>
	public bool battleResult = false;
	
	/// <summary>
	/// ロングブースト達成フラグ.
	/// </summary>
	public bool runBonusChance = false;

	/// <summary>
	/// ロードしたステージのファイル名.
	/// </summary>
	public string stageFile;

	/// <summary>
	/// カメラアニメのレイヤーが入ってる衣装ファイル名.
	/// </summary>
	public string dressFile;

	/// <summary>
	/// ロングブーストの成功・失敗結果.
	/// </summary>
	public bool[] bonusResults;

	/// <summary>
	/// バトルで獲得したアイテム.
	/// </summary>
	public Dictionary<string, string> battleItemGet;

	/// <summary>
	/// DBでのStamina回復時間.
	/// </summary>
	public DateTime staminaFillTime;
}
