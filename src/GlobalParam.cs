/*
 * Holds per-frame timing values, shared constant vectors, rotations and colors, and field corner
 * addresses as static fields for other code to read. When the component wakes, Init zeroes the
 * timing values and sets the four corner addresses from half of TileManager's tile counts, so
 * those counts must be set by then. Each frame Update calls TimeUpdate, which copies Unity's Time
 * values into the static fields. Code whose Update runs before this one's reads the previous
 * frame's values.
 */
using UnityEngine;



//!	@brief	グローバルパラメータ.
public class GlobalParam : MonoBehaviour
{
	//	単位時間当たりのゲームが進行した時間（秒）.
	//	ローカルなゲームの進行状況によりスケールされる.
	public static float	s_Time					= 0.0f;
	
	//	直前のUpdateが呼ばれてから現在までの時間（秒）.
	public static float	s_DeltaTime				= 0.0f;
	
	//	TimeScaleが１の時の直前のUpdateが呼ばれてから現在までの時間（秒）.
	public static float	s_UnscaledDeltaTime		= 0.0f;
	
	//	初期起動時からのフレーム数.
	public static int	s_FrameCount			= 0;

	/// <summary>
	/// Unscaled time since startup, copied from Time.unscaledTime.
	/// </summary>
	public static float	s_RealCurrentTime		= 0.0f;
	
	/// <summary>
	/// Holds the same value as s_UnscaledDeltaTime after each TimeUpdate.
	/// </summary>
	public static float	s_RealDeltaTime			= 0.0f;
	
	/// <summary>
	/// TimeUpdate sets it to the current time it just stored, so after each update it equals
	/// s_RealCurrentTime.
	/// </summary>
	public static float	s_RealPrevTime			= 0.0f;

	/// <summary>
	/// Init and TimeUpdate leave these two tick values untouched.
	/// </summary>
	public static long	s_lPrevTick				= 0;
	public static long	s_lGameTick				= 0;

	//	Vector3(0.0f, 0.0f, 0.0f)の定数
	public static readonly Vector3 vZero		= Vector3.zero;
	
	//	Vector3(1.0f, 1.0f, 1.0f)の定数
	public static readonly Vector3 vOne			= Vector3.one;
	
	//	Vector3(0.0f, 1.0f, 0.0f)の定数
	public static readonly Vector3 vUp			= Vector3.up;
	
	//	Vector3(0.0f, -1.0f, 0.0f)の定数
	public static readonly Vector3 vDown		= Vector3.down;
	
	//	Vector3(0.0f, 0.0f, 1.0f)の定数
	public static readonly Vector3 vForward		= Vector3.forward;
	
	//	Vector3(0.0f, 0.0f, -1.0f)の定数
	public static readonly Vector3 vBack		= Vector3.back;
	
	//	Vector3(1.0f, 0.0f, 0.0f)の定数
	public static readonly Vector3 vRight		= Vector3.right;
	
	public static readonly Quaternion qIdentity	= Quaternion.identity;

	//	Vector3(0.5f, 0.5f, 0.5f)の定数
	public static readonly Vector3 vHalf		= Vector3.one*0.5f;

	// Vector4(0.0f, 0.0f, 0.0f, 0.0f)の定数
	public static readonly Vector4 vZero4		= Vector4.zero;

	// Vector2(0.0f, 0.0f)の定数
	public static readonly Vector2 vZero2		= Vector2.zero;
	
	//	Quaternion.Euler(0, 90, 0)定数
	public static readonly Quaternion qY_Right	= Quaternion.Euler(0.0f, 90.0f, 0.0f);

	//	Quaternion.Euler(0, 180, 0)定数
	public static readonly Quaternion qY_Bottom	= Quaternion.Euler(0.0f, 180.0f, 0.0f);
	
	//	Quaternion.Euler(0, 0, 0)定数
	public static readonly Quaternion qY_Top	= Quaternion.Euler(0.0f, 0.0f, 0.0f);
	
	//	Quaternion.Euler(0, -90, 0)定数
	public static readonly Quaternion qY_Left	= Quaternion.Euler(0.0f, -90.0f, 0.0f);

	//	カラー定数
	public static Color	cColorGray		= Color.gray;
	/// <summary>
	/// These colors are not readonly, so reassigning one changes it for every reader.
	/// </summary>
	public static Color	cColorDebug		= Color.cyan;
	public static Color	cColorWhite		= Color.white;
	public static Color	cColorBlack		= Color.black;
	public static Color	cColorRed		= Color.red;
	public static Color	cColorBlue		= Color.blue;
	public static Color	cColorYellow	= Color.yellow;

	//	オブジェクト無効化座標
	public static Vector2 s_vDisablePos2	= new Vector2( 0, -10000 );
	public static Vector3 s_vDisablePos3	= new Vector3( 0, -10000, 0 );


	//	フィールド番地情報.
	public static FieldAddress	s_cLeftBottomAddress	= new FieldAddress();	//	左下.
	public static FieldAddress	s_cLeftTopAddress		= new FieldAddress();	//	左上.
	public static FieldAddress	s_cRightBottomAddress	= new FieldAddress();	//	右下.
	public static FieldAddress	s_cRightTopAddress		= new FieldAddress();	//	右上.

	//	オブジェクト(キューブ1マス)の大きさ.
	public static float	s_fOBJECT_SIZE			= 1.0f;


	//	@brief	初期化.
	private void	Awake()
	{
		// Awake runs before any Start, so the corner addresses are ready early; Init can be called
		// again to recompute them.
		Init();
	}



	//	@brief	初期化.
	public static void	Init()
	{
		//	変数.
		s_DeltaTime					= 0.0f;
		s_UnscaledDeltaTime	= 0.0f;
		s_Time							= 0.0f;
		s_FrameCount				= 0;
		s_RealCurrentTime		= 0.0f;
		s_RealDeltaTime			= 0.0f;
		s_RealPrevTime			= 0.0f;

		//	フィールド番地情報.
		int	nRange_X	= BattleUtility.RoundToInt( TileManager.s_TileNum_X/2 );
		// Each range is half the tile count on its axis, e.g. 16 tiles on X give a right edge of
		// 8.
		int	nRange_Z	= BattleUtility.RoundToInt( TileManager.s_TileNum_Z/2 );

		s_cLeftBottomAddress.Set(0, 0);
		// The corners span (0, 0) to (nRange_X, nRange_Z).
		s_cLeftTopAddress.Set(0, nRange_Z);
		s_cRightBottomAddress.Set(nRange_X, 0);
		s_cRightTopAddress.Set(nRange_X, nRange_Z);
	}



	//	@brief	ゲーム内時間を更新する.
	public static void	TimeUpdate()
	{
		// Scaled values follow Time.timeScale, while the unscaled ones keep advancing when it is
		// 0.
		s_Time						= Time.time;
		s_DeltaTime					= Time.deltaTime;
		s_UnscaledDeltaTime			= Time.unscaledDeltaTime;
		s_FrameCount				= Time.frameCount;
		s_RealCurrentTime			= Time.unscaledTime;
		s_RealDeltaTime				= Time.unscaledDeltaTime;
		s_RealPrevTime				= s_RealCurrentTime;
	}


	//	@brief	更新.
	void	Update()
	{
		TimeUpdate();
	}
}
