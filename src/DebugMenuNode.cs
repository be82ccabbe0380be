using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デバッグメニュー内のボタン１つ分のクラス
/// 
/// Editor、かつ、Debugビルド中のみ表示
/// Release中は"自動で"消えています
/// </summary>
public class DebugMenuNode : UIScrollItemBase
{

}
