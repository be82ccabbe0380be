/*
 * Serves as the abstract base for player-owned special cubes built on NormalCube. Create loads the
 * cube data for the subclass's GetCreateCubeID, and Initialize loads it again if it is still null,
 * then puts the block on the field in the default state. Initialize(ECHARACTER_NO) records the
 * owner before running the normal Initialize so subclass setup can use it. HitMetalAndResponseBox
 * holds the shared stop on a wall: halt movement and, unless at maximum charge, stop effects and
 * release carried characters.
 */
using UnityEngine;

public abstract class SpecialBlock : NormalCube
{
	/// <summary>
	/// Cube data for this block type; MyBlock reads params_int[0] from it as its damage threshold.
	/// </summary>
	protected SelroZa.CubeInfo m_cCubeInfo;
	public abstract override Stage.ECUBE_ID GetCreateCubeID();

	protected ECHARACTER_NO m_ePlayerNo = ECHARACTER_NO.eNONE;

	/// <summary>
	/// ブロックの種類
	/// </summary>
	public enum EBLOCK_TYPE
	{
		eNONE = -1,
		eBOMB,
		eTRACKING,
		eCOUNT,
		eDEC,
		eENDURANCE,
		eHISSATSU,
		eJUNK_BALL,
	}
	
	//==============================================================
	//ビヘイビア
	//==============================================================
	protected override void DoAwake()
	{
		// Does not call the base DoAwake; blocks start not alive because they stay inactive until
		// used.
		m_bCollisionFlag = true;

		// 生成から実際に使われるまで非アクティブになっているので先にfalse使わせる.
		m_bIsAliveFlag = false;
	}
	
	protected override void Create()
	{
		base.Create();

		m_cCubeInfo = StageManager.GetCubeData( GetCreateCubeID() );
	}

	public override void Initialize()
	{
		base.Initialize();

		if ( m_cCubeInfo == null )
		{
			// 一旦Createで読んでいたものが消え、Initializeで読み込まないと渡っていないタイミングが. 
			m_cCubeInfo = StageManager.GetCubeData( GetCreateCubeID() );
		}

		//フィールドにある状態で生成
		m_eState = ESTATE.eDEFAULT;
		
	}
	
	protected override void Update()
	{
		base.Update();
	}

	//==============================================================
	//メソッド
	//==============================================================	

	public abstract EBLOCK_TYPE GetBlockType();
	
	/// <summary>
	/// プレイヤー番号付きの初期化
	/// </summary>
	public virtual void Initialize(ECHARACTER_NO eNo)
	{
		// Set before Initialize so overrides such as MyBlock.SetMaterial see the right owner.
		m_ePlayerNo = eNo;
		Initialize();
	}

	/// <summary>
	/// キューブの消滅
	/// </summary>
	public override void DestroyCube(bool bIsItemCreate = false)
	{
		base.DestroyCube( bIsItemCreate );
	}

	/// <summary>
	/// 特技発動
	/// </summary>
	public abstract void SpecialSkill_Invoke();

	/// <summary>
	/// リセット
	/// </summary>
	public override void Reset()
	{
		base.Reset();
	}

	/// <summary>
	/// メタルかリスポンスボックスに衝突
	/// </summary>
	protected virtual bool HitMetalAndResponseBox()
	{
		// 移動を止める.
		m_cMoveAction.ResetSequence();
		
		// 最大チャージなら移動とかだけしてとどまる.
		if(m_bMaxChargePushState)
		{
			return true;
		}
		
		bool bIsStop;
		bIsStop = EffectManager.StopEffect(ref m_nChargePushEffectHandle);
		if (bIsStop == false)
		{
			m_nChargePushEffectHandle = EffectManager.ERROR_HANDLE;
		}
		
		// 移動エフェクトが残留しないように止める
		for (int i = 0; i < m_lstMoveEffectHandle.Count; ++i)
		{
			// A copy of the handle is passed, so the list entries keep their old values.
			int nHandle = m_lstMoveEffectHandle[i];
			EffectManager.StopEffect(ref nHandle);
		}
		
		
		// キャラクタのステータスをもどす
		for (int i = 0; i < m_lstInvolvedCharacter.Count; ++i)
		{
			m_lstInvolvedCharacter[i].cCharacter.DamageFinish();
			m_lstInvolvedCharacter[i].cCharacter.EndCollisionToMovedCube();
		}
		// Cleared after every character is released so none is released twice.
		m_lstInvolvedCharacter.Clear();
		
		return false;
	}

	public ECHARACTER_NO GetCharaNo()
	{
		return m_ePlayerNo;
	}
}
