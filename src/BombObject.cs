/*
 * Throws a bomb from its current local position to a target cell along a curve, then explodes it
 * and returns it to the object pool. Initialize(ref target, speed) sets the target and speed,
 * enters eTHROW and sets the alive flag. Update then starts the Fall coroutine once. Update
 * refreshes m_fSystemTime each frame and Fall reads it to measure elapsed time. When the flight
 * finishes, Fall switches the state to eEXPLSTION. The next Update runs Explosion, which hits
 * matching player characters and calls Reset to stop everything and clear the flags for reuse.
 */
using UnityEngine;
using System.Collections;

public class BombObject : BaseObject 
{
	public enum ESTATE
	{
		eNONE = -1,
		eTHROW,
		eEXPLSTION,
	} 

	private float		m_fStartTime;					// タイマ用のタイム
	private float		m_fSystemTime;					// タイマ用のシステムタイム
	/// <summary>
	/// Set when the Fall coroutine starts so that it starts only once per throw; Reset clears it.
	/// </summary>
	private bool		m_bStartColFlag;
	private float		m_fSpeed;
	[SerializeField]private AnimationCurve	 	m_cAudienceThrowCurve = new AnimationCurve();			// 客席からの投擲曲線
	[SerializeField]private Vector3			 	m_vTargetPos = GlobalParam.vZero;	
	private ESTATE								m_eState = ESTATE.eNONE;
	private Coroutine							m_cCoroutine;

	protected override void DoAwake()
	{
		// Create runs before the base DoAwake.
		Create ();
		base.DoAwake ();
	}

	protected override void Create()
	{
		base.Create ();
	}

	public override void Initialize()
	{
		m_eState = ESTATE.eTHROW;
		// 有効化
		m_bIsAliveFlag = true;
	}

	public void Initialize(ref Vector3 vTargetPos,float fSpeed)
	{
		m_vTargetPos = vTargetPos;
		m_fSpeed	 = fSpeed;
		Initialize ();
	}

	protected virtual void Update()
	{
		// While the battle is not in progress, m_fSystemTime is not refreshed, so Fall sees no
		// elapsed time and the bomb holds its position.
		if (BattleManager.IsBattleFight () == false
			|| m_bIsAliveFlag == false) 
		{
			return;
		}
		m_fSystemTime = GlobalParam.s_Time;
		switch(m_eState)
		{
		case ESTATE.eTHROW:
			this.CheckFall();
			break;
		case ESTATE.eEXPLSTION:
			this.Explosion();
			break;
		}
	}

	private void CheckFall()
	{
		if (!m_bStartColFlag) {
			m_bStartColFlag = true;
			m_cCoroutine = StartCoroutine (Fall ());
		}
	}

	private void Explosion()
	{
		// =======================================
		// エフェクト
		Vector3 vPlayPos = this.transform.position;
		EffectManager.PlayEffect ( Effect.EEFFECTID.eID_THROW_BOMB, ref vPlayPos, true, true);
		SoundManager.PlaySE (SoundLabel.ESEID.eID_SE_PANEL_BOMB);
		// --------------------------------------


		// =======================================
		// キャラクタ
		int nCubeX = BattleUtility.RoundToInt(transform.localPosition.x);
		// Local z maps to the character address y, so the bomb cell is compared against m_cAddress
		// (x, y).
		int nCubeY = BattleUtility.RoundToInt(transform.localPosition.z);
		PlayerManager.PlayerCharacterData[] aPlayerData = PlayerManager.GetCharacters();
		for (int i = 0; i < aPlayerData.Length; i++) 
		{
			if (aPlayerData[i].m_bNullCharacter) {
				continue;
			}
			int nPlayerCubeX = aPlayerData [i].m_cCharacter.m_cAddress.x;
			int nPlayerCubeY = aPlayerData [i].m_cCharacter.m_cAddress.y;
			if (nPlayerCubeX == nCubeX
				&& nPlayerCubeY == nCubeY) 
			{
				aPlayerData[i].m_cCharacter.OnHitAudienceBomb ();	
			}
		}
		// --------------------------------------
		// リセット処理
		Reset();
	}

	/// <summary>
	/// アイテムを曲線に沿って投げる
	/// </summary>
	/// <returns>The fall.</returns>
	private IEnumerator Fall() 
	{
		var cFrame = new WaitForEndOfFrame ();
		Vector3 vPos  = transform.localPosition;
		Vector3 vTempPos = GlobalParam.vZero;	
		float   fTargetY = m_vTargetPos.y;
		float	fHeight  = 5.0f;
		// 毎フレーム位置を更新
		for (m_fSystemTime = GlobalParam.s_Time, m_fStartTime = GlobalParam.s_Time; ; )
		{

			// Progress is elapsed time divided by (10 - speed), so the speed must stay below 10
			// for the duration to be positive; for example, speed 5 gives a 5 second flight, and
			// at 2.5 s progress is 0.5.
			float   fDiff = (m_fSystemTime - m_fStartTime)/(10.0f - m_fSpeed);
			float 	fValue = m_cAudienceThrowCurve.Evaluate (fDiff);
			// 位置算出
			vTempPos = Vector3.Lerp (vPos, m_vTargetPos, fDiff);
			// The height comes from the curve: a curve value of 0 puts the bomb at the target
			// height and 1 puts it at height 5.
			vTempPos.y = Mathf.Lerp (fTargetY, fHeight, fValue);
			// 反映
			transform.localPosition = vTempPos;
			if (fDiff >= 1.0f)
			{
				break;
			}
			yield return cFrame;
		}

		// 爆発処理へ
		m_eState = ESTATE.eEXPLSTION;
	}

	public void SetTargetPos(ref Vector3 vTragetPos)
	{
		m_vTargetPos = vTragetPos;
	}

	public override void Reset()
	{
		m_eState = ESTATE.eNONE;
		// The coroutine is stopped before the flags are cleared so that a running Fall cannot
		// switch the state again after reuse.
		StopCoroutine (m_cCoroutine);
		// 無効化
		m_bIsAliveFlag = false;
		// 判定無効フラグ初期化
		m_bStartColFlag = false;
		// 目標位置初期化
		m_vTargetPos = GlobalParam.vZero;
		// 位置初期化
		m_cSelfTransform.position  = GlobalParam.s_vDisablePos3;
		// オブジェクトプールに戻す
		ObjectPoolManager.ResetGameObject (this.gameObject);
		base.Reset ();
	}
		
}
