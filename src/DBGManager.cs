/*
 * Declares debug-only state: a global enable flag, a loop cap, a serialized UI text for touch
 * output and a 256-character string builder, with no methods acting on them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲーム内で選択できる機能クラス.
/// </summary>
public class DBGManager : MonoBehaviour
{
	private const int GAMEOBJECT_LOOP_MAX = 10000;

#pragma warning disable 414

	private static bool s_bDebugAllEnable = true;

#pragma warning restore 414

	[SerializeField]
	private Text m_cDebugTouch = null;

	private System.Text.StringBuilder m_strTouchName = new System.Text.StringBuilder( 256 );
}
