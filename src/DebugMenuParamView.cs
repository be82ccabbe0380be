using UnityEngine;
using UnityEngine.UI;
using System.ComponentModel;

/// <summary>
/// デバッグメニュー内のパラメータ編集用View
/// 
/// Editor、かつ、Debugビルド中のみ表示
/// Release中は"自動で"消えています
/// </summary>
public class DebugMenuParamView : UIPartsBase
{
}
