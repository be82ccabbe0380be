using UnityEngine;

/// <summary>
/// デバッグ表示ライン
/// 
/// Editor、かつ、Debugビルド中のみ表示
/// Release中は"自動で"消えています
/// </summary>
public class DebugLine : MonoBehaviour
{

}
