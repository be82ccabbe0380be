/*
 * Timer decorator that adds the frame delta to an accumulator on each check. It succeeds once the
 * total reaches the configured time and keeps succeeding until Reset zeroes it.
 */
using UnityEngine;

/// <summary>
/// インターバルデコレータ.
/// </summary>
public class Dec_Interval : Decorator_Base
{
	public Dec_Interval(ref NPC_Character cChara, ref NPC_Param cParam, ref SelroZa.BehaviorAIInfoMstd cInfo, float fCheckTime) : base(ref cChara, ref cParam, ref cInfo)
	{
        m_fCheckTime = fCheckTime;
	}
	
	private float m_fCheckTime;
	private float m_fDeltaTime;

	public override ETYPE GetDecoratorType()
	{
		return ETYPE.eCHECK_INTERVAL;
	}

	public override bool CheckIsSuccess()
	{
        // With a check time of 1.0 and a delta of 0.25 per call, the fourth call returns true.
        m_fDeltaTime += GlobalParam.s_DeltaTime;

        if (m_fDeltaTime >= m_fCheckTime) {
            return true;
        }

		return false;
	}

	public override void Reset()
	{
		base.Reset();

		m_fDeltaTime = 0.0f;
	}
}
