/*
 * Runs a debug console with one text buffer per ECONSOLEDATA value. Its state is kept in static
 * fields so that static calls from anywhere reach the instance stored by Awake. Writers append
 * colour-tagged text to the work console chosen by SetWorkConsole, and DrawConsole picks which
 * buffer the on-screen Text shows and shows or hides the panel and an animated arrow. Buffers keep
 * collecting text while hidden, and a buffer reaches the screen only while it is the selected one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デバックコンソールクラス
/// </summary>
public class DebugConsole : MonoBehaviour
{
	static readonly Vector3 ARROW_OFFSET = new Vector3( 0f, 2f, 0f );

	// Serialize
	[System.Serializable]
	public class DebugConsoleData
	{
		public GameObject		m_cConsoleObj = null;	// 親オブジェクト.
		public Text				m_cConsoleText = null;	// コンソール.
		public RectTransform	m_cConsoleScrollTrans = null;	// コンソールスクロールの座標(ここを動かして文字送りをするよ).
		public ScrollRect		m_cScrollRect = null;	// スクロールバー.
	}

	[SerializeField] DebugConsoleData	m_cDebugConsoleData = null;	// デバックコンソールデータ.

	// Serialize : 矢印のコンポーネント.
	[SerializeField] GameObject	m_cArrowBase = null;			// 矢印の生成元.
	[SerializeField] ArrowData	m_cArrowData = null;			// 矢印.

	Transform	m_cDebug_BattleSceneTrans = null;	// 矢印を親子付けするオブジェクトのTransform.

	// ** 共通関数 **

	// 値を出力する.
	static ECONSOLEDATA				s_eWorkConsole			= ECONSOLEDATA.eCHARA;		// 現在作業中のコンソール.
	/// <summary>
	/// Holds the full text of every console; Awake seeds all 8 keys (eCHARA 0 to eTWEEN 7), so the
	/// indexer reads in GetConsoleText always find an entry.
	/// </summary>
	static Dictionary<ECONSOLEDATA,string>	s_dicConsoleTextTable	= new Dictionary<ECONSOLEDATA,string>();

	/// <summary>
	/// Only the console named here is mirrored into m_cConsoleText; DrawConsole sets it when
	/// showing and resets it to eCHARA when hiding.
	/// </summary>
	static ECONSOLEDATA		s_eSelectConsole	= ECONSOLEDATA.eCHARA;	// 選択中のコンソール.
	static bool		s_bIsLock			= false;					// ロックフラグ.

	// ** ここから先はデバッグよう **

	static bool		s_bInitLockFlag				= false;
	static bool		s_bInitNextObjectFlag		= false;
	static bool		s_bOnNextFlag				= false;
	static bool		s_bInitBeforeObjectFlag		= false;
	static bool		s_bOnBeforeFlag				= false;
	static int		s_nContentIndex				= 0;
	static bool		s_bActive					= false;
	/// <summary>
	/// Instance whose Awake ran most recently; the static methods reach the serialized fields
	/// through it.
	/// </summary>
	static DebugConsole		s_cThis						= null;

	//=================================================
	//! @brief	初期化処理
	//=================================================
	private void Awake()
	{
		// Must be set before ConsoleTextAllClear below, which returns early while s_cThis is null.
		s_cThis = this;
		for( ECONSOLEDATA eData = ECONSOLEDATA.eMIN; eData < ECONSOLEDATA.eMAX; eData++ )
		{
			s_dicConsoleTextTable[eData] = string.Empty;
		}
		ConsoleTextAllClear( );
		m_cDebugConsoleData.m_cConsoleObj.SetActive( false );
		s_bActive = false;
	}

	//=================================================
	//! @brief	指定コンソールデータ取得関数
	//=================================================
	private string GetConsoleText( ECONSOLEDATA eData )
	{
		return s_dicConsoleTextTable[eData];
	}

	//=================================================
	//! @brief	指定したデータに対してデータを追加する関数
	//=================================================
	private void AddConsoleText( ECONSOLEDATA eData, string strText )
	{
		// The buffer grows on every write even when another console is selected, so selecting this
		// console later shows everything written so far.
		s_dicConsoleTextTable[eData] += strText;
		if( s_eSelectConsole != eData )
		{
			return;
		}

		SetConsoleData( eData );
	}

	//=================================================
	//! @brief	指定したデータに対してデータをセットする関数
	//=================================================
	private void SetConsoleText( ECONSOLEDATA eData, string strText )
	{
		s_dicConsoleTextTable[eData] = strText;
		if( s_eSelectConsole != eData )
		{
			return;
		}

		SetConsoleData( eData );
	}

	//=================================================
	//! @brief	指定したデータを表示関数
	//=================================================
	private void SetConsoleData( ECONSOLEDATA eData )
	{
		string strText = s_cThis.GetConsoleText( eData );
		// Replaces the whole Text content with the buffer instead of appending, so the display
		// always equals the stored string.
		s_cThis.m_cDebugConsoleData.m_cConsoleText.text = strText;
	}

	//=================================================
	//! @brief	作業対象コンソールを設定する関数
	//=================================================
	public static void SetWorkConsole( ECONSOLEDATA eData )
	{
		// Only decides where later ConsoleWrite, ConsoleWriteLine and ConsoleTextClear calls go;
		// what is displayed does not change.
		s_eWorkConsole = eData;
	}

	//=================================================
	//! @brief	コンソールを表示させる関数
	//=================================================
	public static void DrawConsole( ECONSOLEDATA eData, bool bActive )
	{
		s_bActive = bActive;
		if( bActive )
		{
			// 有効にされた場合処理.
			s_eSelectConsole = eData;
			s_cThis.m_cDebugConsoleData.m_cConsoleObj.SetActive( true );
			s_cThis.SetConsoleData( eData );
			// While shown, the arrow is parented under the scene object; hiding moves it back
			// under this object.
			s_cThis.m_cArrowData.PlayAnimation( );

			// Debug_BattleSceneがなかったら、探す.
			if( s_cThis.m_cDebug_BattleSceneTrans == null )
			{
				// The lookup by name runs once per show cycle; the cached Transform is cleared on
				// hide, so the next show searches again.
				GameObject cObject = GameObject.Find("Debug_BattleScene");
				s_cThis.m_cDebug_BattleSceneTrans = cObject.transform;
			}
			// 矢印を親子付けする.
			s_cThis.m_cArrowData.m_cSelfTrans.parent = s_cThis.m_cDebug_BattleSceneTrans;
		}
		else
		{
			// 無効にされた場合処理.
			s_eSelectConsole = ECONSOLEDATA.eCHARA;
			// Selection has just fallen back to eCHARA, so writes to eCHARA still refresh the
			// hidden Text while other consoles only buffer.
			s_cThis.m_cDebugConsoleData.m_cConsoleObj.SetActive( false );
			s_cThis.m_cArrowData.StopAnimation( );
			s_cThis.m_cDebug_BattleSceneTrans	= null;
			s_cThis.m_cArrowData.m_cSelfTrans.parent = s_cThis.transform;
			// Parks the arrow at the shared disabled position under this object until the next
			// show.
			s_cThis.m_cArrowData.m_cSelfTrans.localPosition = GlobalParam.s_vDisablePos3;
		}
	}

	//=================================================
	//! @brief	コンソールが表示されているかどうか調べる関数
	//=================================================
	public static bool IsDrawConsole( ECONSOLEDATA eData )
	{
		// Returns false before any Awake has run.
		if( s_cThis == null )
		{
			return false;
		}

		// 要求されたデータの表示が有効になっているか.
		if( s_eSelectConsole != eData )
		{
			return false;
		}
		// Being the selected console is not enough; activeSelf reflects only the panel's own
		// active flag, not whether its parents are active.
		return s_cThis.m_cDebugConsoleData.m_cConsoleObj.activeSelf;
	}

	//=================================================
	//! @brief	指定したコンソールに現在作業中のコンソールに出力する関数(改行あり)
	//=================================================
	public static void ConsoleWriteLine( string strText, Color cColor )
	{
		if( s_cThis == null )
		{
			return;
		}

		// ToHtmlStringRGBA gives eight hex digits, e.g. Color.red gives FF0000FF, so the text
		// appended to the work console is <color=#FF0000FF>text</color> followed by a newline.
		string strColorText = ColorUtility.ToHtmlStringRGBA( cColor );
		s_cThis.AddConsoleText( s_eWorkConsole, "<color=#" + strColorText + ">" + strText + "</color>" + "\n" );
	}

	//=================================================
	//! @brief	指定したコンソールに現在作業中のコンソールに出力する関数(改行なし)
	//=================================================
	public static void ConsoleWrite( string strText, Color cColor )
	{
		if( s_cThis == null )
		{
			return;
		}

		string strColorText = ColorUtility.ToHtmlStringRGBA( cColor );
		// Uses the same wrapping as ConsoleWriteLine but adds no newline, so consecutive calls
		// join on one line, each piece in its own colour.
		s_cThis.AddConsoleText( s_eWorkConsole, "<color=#" + strColorText + ">" + strText + "</color>" );
	}

	//=================================================
	//! @brief	文字列をクリアする関数(作業対象コンソール)
	//=================================================
	public static void ConsoleTextClear()
	{
		if( s_cThis == null )
		{
			return;
		}
		// Clears only the work console; the Text on screen is blanked only if that console is also
		// the selected one.
		s_cThis.SetConsoleText( s_eWorkConsole, string.Empty );
	}

	//=================================================
	//! @brief	文字列をクリアする関数(すべて)
	//=================================================
	public static void ConsoleTextAllClear()
	{
		if( s_cThis == null )
		{
			return;
		}
		// Runs from eMIN up to, but not including, eMAX, which covers all 8 consoles, and goes
		// through SetConsoleText so the selected console's Text is blanked too.
		for( ECONSOLEDATA eData = ECONSOLEDATA.eMIN; eData < ECONSOLEDATA.eMAX; eData++ )
		{
			s_cThis.SetConsoleText( eData, string.Empty );
		}
	}

	//=================================================
	// デバッグコンソール上で値を記入するための欄を出して、値を吸出す
	//=================================================
	public enum ECONSOLEDATA
	{
		/// <summary>
		/// eCHARA refers to eMIN, which is declared on the next line; both are 0, and eAI is pinned
		/// to 1 so the rest count up to eTWEEN at 7 and eMAX at 8.
		/// </summary>
		eCHARA = eMIN,
		eMIN = 0,

		eAI = 1,
		eEFFECT,
		eSAVE_DATA,
		eINPUT,
		eCUBE,
		eSOUND,
		eTWEEN,

		//----
		eMAX
	};


	/// <summary>
	/// Each of these sub-type enums ends with an eMAX equal to its number of real entries, e.g. 5
	/// here and 11 in EAI_RUSH_MODE_TYPE.
	/// </summary>
	public enum ECUBE_CONSOLE_TYPE
	{
		eAROUND_PLAYER_1,		// プレイヤーの周りのキューブ.
		eDEFAULT,			// デフォルト.

		eNULL_CHECKER,		// ヌルチェッカー.

		eSELECT_NORMALCUBE,		// 現在選択中のノーマルキューブを取得するコンソール.
		eSELECT_CREATE_CUBE,	// 現在選択中のドロップキューブを取得するコンソール.

		eMAX,
	}

	public enum ESOUND_CONSOLE_TYPE
	{
		eSE = 0,
		eBGM = 1,
		eMAX = 2,
	}

	//=================================================
	//! @brief	AIバトル番号.時.
	//=================================================
	public enum EAI_BATTLE_TYPE
	{
		eCPU_1 = 0,
		eCPU_2 = 1,
		eCPU_3 = 2,
		eCPU_4 = 3,

		eMAX = 4,
	}
	//=================================================
	//! @brief	AIボスバトル番号.時.
	//=================================================
	public enum EAI_BOSS_BATTLE_TYPE
	{
		eCPU_1 = 0,
		eCPU_2 = 1,
		eCPU_3 = 2,
		eCPU_4 = 3,
		eSMALL_BOSS = 4,
		eBIG_BOSS = 5,
		eMAX = 6,
	}
	
	public enum EAI_RUSH_MODE_TYPE
	{
		/// <summary>
		/// eDEFAULT takes 0, so each CPU entry's value matches its own number from 1 to 10.
		/// </summary>
		eDEFAULT = 0,
		eCPU_1 = 1,
		eCPU_2 = 2,
		eCPU_3 = 3,
		eCPU_4 = 4,
		eCPU_5 = 5,
		eCPU_6 = 6,
		eCPU_7 = 7,
		eCPU_8 = 8,
		eCPU_9 = 9,
		eCPU_10 = 10,
		eMAX = 11,
	}

	public enum ECHARA_CONSOLE_TYPE
	{
		ePLAYER_1,	// プレイヤー１番.
		ePLAYER_2,	// プレイヤー２番.
		ePLAYER_3,	// プレイヤー３番.
		ePLAYER_4,	// プレイヤー４番.
		eDEFAULT,	// デフォルト.

		eMAX,
	}

	//=================================================
	//! @brief	矢印クラス.
	//=================================================
	public class ArrowData
	{
		/// <summary>
		/// Wraps the arrow object; the constructor caches its Transform and Animation component
		/// once.
		/// </summary>
		public Animation	m_cAnimation	= null;
		public GameObject	m_cSelf			= null;
		public Transform	m_cSelfTrans	= null;
		public ArrowData( GameObject cSelf )	// コンストラクト.
		{
			m_cSelf			= cSelf;
			m_cSelfTrans	= cSelf.transform;
			m_cAnimation	= cSelf.GetComponent<Animation>();
		}

		public void PlayAnimation()
		{
			// QueueMode.PlayNow starts the "rotation" clip at once instead of waiting for the
			// other playing animations to finish.
			m_cAnimation.PlayQueued( "rotation", QueueMode.PlayNow );
		}

		public void StopAnimation()
		{
			// Stop with no argument halts every animation on the component.
			m_cAnimation.Stop();
		}
	}
}
