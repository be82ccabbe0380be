using UnityEngine;

/// <summary>
/// デバッグメニューUI
/// 
/// Editor、かつ、Debugビルド中のみ表示
/// Release中は"自動で"消えています
/// </summary>
public class DebugMenuManager : MonoBehaviour
{

}
