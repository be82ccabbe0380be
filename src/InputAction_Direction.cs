/*
 * Turns the character in place toward the input axis. Its stored direction snaps to one of four
 * values while the rotation follows the exact axis. GetAxisDirection is also used by the move
 * action.
 */
using UnityEngine;

/// <summary>
/// 向きだけ変える(入力方向の4方向に向く)
/// </summary>
public class InputAction_Direction : Chara_InputAction
{
	public InputAction_Direction()
	{
	}

	public override void Start(Character cChara)
	{
		m_bStartFlag = true;
	}

	public override void Update(Character cChara)
	{
		if (!m_bStartFlag)
		{
			return;
		}

		EMOVE_DIRECTION eDir = GetAxisDirection(ref cChara.m_vAxis);
		if (eDir != EMOVE_DIRECTION.eNONE)
		{
			cChara.m_eDirection = eDir;

			Vector3 vLook = new Vector3(cChara.m_vAxis.x, 0.0f, cChara.m_vAxis.y);
			cChara.GetSelfTrans().localRotation = Quaternion.LookRotation(vLook);
		}

		// The request is used up on each Update, so turning happens only on frames where Start was
		// called.
		m_bStartFlag = false;
	}

	/// <summary>
	/// 入力軸から4方向を求める(入力なしはeNONE)
	/// </summary>
	public static EMOVE_DIRECTION GetAxisDirection(ref Vector2 vAxis)
	{
		if (vAxis.sqrMagnitude <= 0.0f)
		{
			return EMOVE_DIRECTION.eNONE;
		}

		// Ties go to the horizontal axis; for example, (0.5, -0.5) returns eMIN.
		if (Mathf.Abs(vAxis.y) <= Mathf.Abs(vAxis.x))
		{
			return (0.0f < vAxis.x) ? EMOVE_DIRECTION.eMIN : EMOVE_DIRECTION.eLEFT;
		}

		return (0.0f < vAxis.y) ? EMOVE_DIRECTION.eTOP : EMOVE_DIRECTION.eBOTTOM;
	}
}
