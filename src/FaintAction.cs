/*
 * Holds a character stunned for the stan_time read from its character or enemy info. Start plays a
 * stun effect above the character, sets the animator's stun parameters and raises both flags.
 * Update counts time and, at the limit, stops the effect and hands off to FaintFinishFunc. Stop
 * and Finish end the stun early with different animator or state handling, and all three routes go
 * through Reset.
 */
using UnityEngine;

public class FaintAction : Character_Action
{
	private float m_fFaintTime;

	private float m_fCurrentTime;

	private bool m_bIsFaintFlag;

	private Vector3 m_vOffset = new Vector3(0f, 1f, 0f);

	private int m_nStunEffectID = -1;

	public override bool IsPlayAction()
	{
		return m_bIsFaintFlag;
	}

	public override void SetParam(Character cChara)
	{
		m_fFaintTime = cChara.m_cInfo.stan_time;
	}

	public override void SetParam(EnemyCharacter cEnemy)
	{
		m_fFaintTime = cEnemy.m_cEnemyInfo.stan_time;
	}

	public override void Start(Character cChara)
	{
		Transform parent = cChara.transform;
		// A stun effect is requested only while m_nStunEffectID is -1, so repeated Starts do not
		// stack effects.
		if (m_nStunEffectID == -1)
		{
			m_nStunEffectID = EffectManager.PlayEffect(Effect.EEFFECTID.eID_STURN, ref parent, ref m_vOffset, true, true);
		}
		// Animator stun flags are set only on entry, and Start never clears m_fCurrentTime, so a
		// repeated Start keeps the elapsed stun time.
		if (!m_bIsFaintFlag && cChara.m_cAnimator != null)
		{
			AnimationManager.SetStunParam(ref cChara.m_cAnimator, cChara.m_ePlayerNo, true, "FaintAction Start param is Stun");
			AnimationManager.SetStun_FinishParam(ref cChara.m_cAnimator, cChara.m_ePlayerNo, false, "FaintAction Start param is Stun_Finish");
		}
		cChara.m_bGetJunkFlag = false;
		m_bStartFlag = true;
		m_bIsFaintFlag = true;
	}

	public override void Update(Character cChara)
	{
		if (!m_bStartFlag)
		{
			return;
		}
		// Reset sets this flag, so after a faint ends, the next run spends its first Update
		// clearing a leftover Damage parameter without counting time.
		if (m_bUpdateInitializeFlag)
		{
			if (cChara.m_cAnimator != null && cChara.m_eState == ECHARA_ANIM_TYPE.eDAMANGE)
			{
				AnimationManager.SetDamageParam(ref cChara.m_cAnimator, cChara.m_ePlayerNo, false, "FaintAction Update param is Damage");
			}
			m_bUpdateInitializeFlag = false;
			return;
		}
		m_fCurrentTime += GlobalParam.s_DeltaTime;
		if (m_fCurrentTime >= m_fFaintTime)
		{
			EffectManager.StopEffect(ref m_nStunEffectID);
			cChara.FaintFinishFunc();
			Reset();
			m_bStartFlag = false;
		}
	}

	public override void Stop(Character cChara)
	{
		EffectManager.StopEffect(ref m_nStunEffectID);
		if (cChara.m_cAnimator != null)
		{
			AnimationManager.SetStunParam(ref cChara.m_cAnimator, cChara.m_ePlayerNo, false, "FaintAction Stop param is Stun");
		}
		else
		{
			cChara.m_eState = ECHARA_ANIM_TYPE.eIDLE;
			cChara.CheckState();
		}
		Reset();
		m_bStartFlag = false;
	}

	/// <summary>
	/// Unlike Stop, this falls back to eDEATH when there is no animator, also clears Damage, and
	/// resets constraints and the junk flag.
	/// </summary>
	public override void Finish(Character cChara)
	{
		EffectManager.StopEffect(ref m_nStunEffectID);
		if (cChara.m_cAnimator != null)
		{
			AnimationManager.SetStunParam(ref cChara.m_cAnimator, cChara.m_ePlayerNo, false, "FaintAction Finish param is Stun");
			AnimationManager.SetDamageParam(ref cChara.m_cAnimator, cChara.m_ePlayerNo, false, "FaintAction Finish param is Damage");
		}
		else
		{
			cChara.m_eState = ECHARA_ANIM_TYPE.eDEATH;
			cChara.CheckState();
		}
		Reset();
		cChara.ResetConstraints();
		cChara.m_bGetJunkFlag = false;
		m_bStartFlag = false;
	}

	private void Reset()
	{
		m_fCurrentTime = 0f;
		m_bIsFaintFlag = false;
		m_bUpdateInitializeFlag = true;
	}

	public float GetFaintTime()
	{
		return m_fFaintTime;
	}

	public float GetCurrentFaintTime()
	{
		return m_fCurrentTime;
	}
}
