/// <summary>
/// タイムラインで操作するアクターの定義
/// </summary>
public static class TimelineController
{
	/// <summary>
	/// ゲーム側から割り当てるアクターのトラックID
	/// </summary>
	public enum ECONTROL_ACTOR
	{
		eCONTROL_NONE = 0,
		/// <summary>
		/// 1P takes 11 and 4P takes 14, which keeps players clear of the enemy range 0 to 8.
		/// </summary>
		eCONTROL_POSE_STANDBY = 11,     // 待機ポーズのプレイヤー（1P～4Pで連番。ボス戦開始のイベントの 0～8 は敵が使う）
	}
}
