/// <summary>
/// 振動ファイルの再生間隔の定義
/// 振動ファイル（200サンプル/秒）を60フレーム/秒で読み進める
/// </summary>
public static class VibrationAmplitudePattern
{
	/// <summary>
	/// 1フレームで進めるサンプル数
	/// </summary>
	public const int FRAME_PER_SAMPLES = 3;

	/// <summary>
	/// この間隔ごとに1サンプル余分に進める（3フレームで10サンプル）
	/// </summary>
	public const int DIFF_WIDTH = 10;
}
