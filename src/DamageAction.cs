/*
 * Holds a character in its damage animation for a set time: Start raises the damage parameter,
 * Update raises it again each frame while elapsed time grows, and once the duration is reached it
 * calls DamageActionFinish and clears its timers.
 */
using UnityEngine;

public class DamageAction : Character_Action
{
    public DamageAction(){}

	/// <summary>
	/// m_fDamageTime keeps its earlier value here, which is 0 after Reset, in which case the next
	/// Update ends the action.
	/// </summary>
	public override void Start(Character cChara)
	{
		m_bStartFlag = true;
		AnimationManager.SetDamageParam(ref cChara.m_cAnimator, cChara.m_ePlayerNo, true);
	}

	public override void Start(Character cChara, float fValue)
	{
		m_bStartFlag = true;
		AnimationManager.SetDamageParam(ref cChara.m_cAnimator, cChara.m_ePlayerNo, true);
		m_fDamageTime = fValue;
	}

	public override void SetParam(Character cChara)
	{
		base.SetParam(cChara);
	}

	public override void Update(Character cChara)
	{
		if (m_bStartFlag == true)
		{
			m_fDeltaTime += GlobalParam.s_DeltaTime;

			// ダメージアクション終了まで Damageアニメーションループ
			if( m_fDeltaTime >= m_fDamageTime )
			{
				cChara.DamageActionFinish();
				Reset();
			}
			else 
			{
				AnimationManager.SetDamageParam( ref cChara.m_cAnimator, cChara.m_ePlayerNo, true );
			}
		}
	}

    private void Reset()
    {
        m_bStartFlag = false;
        m_fDeltaTime = 0.0f;
        m_fDamageTime = 0.0f;
    }

	float m_fDeltaTime;

	// ダメージアニメーション再生時間
	float m_fDamageTime;
}
