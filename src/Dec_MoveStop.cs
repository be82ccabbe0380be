/*
 * Stuck detector that succeeds between samples. Each time the accumulated delta exceeds the check
 * time, it compares the NPC's truncated local position with the last sample kept in NPC_Param.
 */
using UnityEngine;

using SelroZa;

public class Dec_MoveStop : Decorator_Base
{
	#region - Member -	
	private float m_fDeltaTime = 0.0f;
	private float m_fCheckTime = 2.0f;
	private FieldAddress m_cBeforeAddress = new FieldAddress(-999, -999);
	#endregion

	#region - Function -
	// コンストラクタ.
	public Dec_MoveStop(ref NPC_Character cSelf, ref NPC_Param cParam, ref BehaviorAIInfoMstd cBehaviorAI, float fCheckTime) : base(ref cSelf, ref cParam, ref cBehaviorAI)
	{
		m_fCheckTime = fCheckTime;
	}
	
	// フェイスタイプ取得.
	public override ETYPE GetDecoratorType() { return ETYPE.eMOVE_STOP; }

	public override bool CheckIsSuccess()
	{
		m_fDeltaTime += GlobalParam.s_DeltaTime;

		if (m_fDeltaTime > m_fCheckTime)
		{
			int nX = (int)m_cSelf.transform.localPosition.x;
			int nZ = (int)m_cSelf.transform.localPosition.z;

			// An unchanged tile fails without resetting the timer, so every later check keeps
			// failing until the NPC moves.
			if (m_cParam.m_cBeforeAddress.x == nX && 
				m_cParam.m_cBeforeAddress.y == nZ)
			{
				return false;
			}

			// A moved NPC records its new tile and restarts the interval.
			m_cParam.m_cBeforeAddress.x = nX;
			m_cParam.m_cBeforeAddress.y = nZ;
			m_fDeltaTime = 0.0f;
		}

		return true;
	}
	
	public override void Reset()
	{
		m_fDeltaTime = 0.0f;
		m_cBeforeAddress.x = -999;
		m_cBeforeAddress.y = -999;
	}

	public void SetCheckTime(float fTime)
	{
		m_fCheckTime = fTime;
	}
	#endregion	// Function.
}
