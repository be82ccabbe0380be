using UnityEngine.EventSystems;

/// <summary>
/// ScrapDoll用の入力モジュール
/// UIの移動・決定はScrapDollInputManager（UIPartsBase）側で行うため、
/// ここでは選択中オブジェクトへの更新通知とマウス入力だけを処理する
/// </summary>
public class ScrapDollInputModule : StandaloneInputModule
{
	/// <summary>
	/// 入力処理
	/// </summary>
	public override void Process()
	{
		SendUpdateEventToSelectedObject();
		// Touch events are not processed; only the mouse path runs.
		ProcessMouseEvent();
	}
}
