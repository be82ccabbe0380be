using UnityEngine;

/// <summary>
/// デバッグメニュー内の最上段のUI
/// 
/// Editor、かつ、Debugビルド中のみ表示
/// Release中は"自動で"消えています
/// </summary>
public class DebugMenuSelectView : UIPartsBase
{
}
