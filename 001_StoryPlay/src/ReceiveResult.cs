/*
 * Holds the outcome of receiving items. For each currency or storage it keeps the value before
 * receiving and the amount gained, plus counts of received entries. GetItemResultText turns these
 * values into display lines.
 */
using UnityEngine;

/// <summary>
/// 受け取ったアイテムの結果を格納するクラス
/// </summary>
public class ReceiveResult
{
	public int get_total_count;
	public ResultCountParam result = new ResultCountParam();
	
	/// <summary>
	/// アイテムの受け取り結果のパラメータ.
	/// </summary>
	public class ResultCountParam
	{
		//ダイヤ
		public int exchange_coin;
		/// <summary>
		/// Each get_ field is the gain added to the value above it, and a gain of zero hides that
		/// line in the result text.
		/// </summary>
		public int get_exchange_coin;

		//コイン
		public int appli_point;
		public int get_appli_point;

		//ガチャP
		public int gacha_point;
		public int get_gacha_point;

		//チャットpt
		public int chat_point;
		public int get_chat_point;

		//クローゼット
		public int avatar_item_count;
		public int get_avatar_item_count;

		//インテリア倉庫
		public int avatar_room_item_count;
		public int get_avatar_room_item_count;

		//ハントポイント
		public int hunt_point;
		public int get_hunt_point;

		//受け取り件数
		public int get_item_count;
		public int get_avatar_count;
		public int get_avatar_room_count;
	}
}
