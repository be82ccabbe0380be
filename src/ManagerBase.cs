using UnityEngine;

/// <summary>
/// マネージャーベースクラス
/// </summary>
public abstract class ManagerBase<Type> : ManagerBehaviour where Type : ManagerBase<Type>
{
	/// <summary>
	/// 自身のインスタンス保持用
	/// </summary>
	private static Type s_cThis = null;
	/// <summary>
	/// 自身のインスタンス保持用チェック判定
	/// </summary>
	private static bool s_bSelf = false;

	/// <summary>
	/// 保持マネージャー判定
	/// </summary>
	public abstract EMANAGER_TYPE ManagerType();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected ManagerBase() { }

	/// <summary>
	/// マネージャーインスタンス判定
	/// </summary>
	public static bool IsInstance{ get{ return s_bSelf; } }
	/// <summary>
	/// マネージャーインスタンス
	/// </summary>
	public static Type Instance{ get{ return s_cThis; } }

	/// <summary>
	/// アウェイク
	/// </summary>
	protected virtual void Awake()
	{
		SetupManager( ManagerType() );

		// eNONE managers are deactivated without setting Instance or registering.
		if ( EMANAGER_TYPE.eNONE == ManagerType() )
		{
			gameObject.SetActive( false );
		}
		else
		{
			// Statics are per closed generic type: one slot per manager type, overwritten by a
			// later Awake.
			s_cThis		= this as Type;
			// Null only if a subclass passes another type argument; IsInstance then stays false.
			s_bSelf		= s_cThis != null;

			GameSystemManager.RegisterManager( this );

			// Runs after registration, so overrides can use Instance.
			DoAwake();
		}
	}

	/// <summary>
	/// アウェイク
	/// </summary>
	protected virtual void DoAwake()
	{
	}

	/// <summary>
	/// デストロイ
	/// </summary>
	protected virtual void OnDestroy()
	{
		DoDestroy();

		GameSystemManager.UnregisterManager( this );

		s_cThis = null;
		s_bSelf = false;
	}

	/// <summary>
	/// デストロイ
	/// </summary>
	protected virtual void DoDestroy()
	{
	}

	/// <summary>
	/// 有効化
	/// </summary>
	private void OnEnable()
	{
	}

	/// <summary>
	/// 無効化
	/// </summary>
	private void OnDisable()
	{
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
	}

	/// <summary>
	/// 固定更新
	/// </summary>
	private void FixedUpdate()
	{
	}

	/// <summary>
	/// 後更新
	/// </summary>
	private void LateUpdate()
	{
	}
}
