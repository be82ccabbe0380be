/*
 * Moves and turns the character toward the input axis for one frame per Start. With an animator it
 * only sets the Speed parameter. Without one, it switches idle to run or charge to charge-run and
 * moves the transform itself. It uses the base speed plus the power-up, or the fixed charge speed
 * while charge-running.
 */
using UnityEngine;

/// <summary>
/// 移動(入力軸の方向へ向いて走る)
/// アニメーターがあればルートモーション(AnimRootPosition)で動き、無ければ移動速度で動く
/// </summary>
public class InputAction_Move : Chara_InputAction
{
	// 移動速度
	private float m_fVel = 0.0f;

	// チャージ中の一定速度
	private float m_fConstVel = 0.0f;

	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="fVel">移動速度</param>
	/// <param name="fConstVel">チャージ中の一定速度</param>
	public InputAction_Move(float fVel, float fConstVel)
	{
		m_fVel = fVel;
		m_fConstVel = fConstVel;
	}

	/// <summary>
	/// Replaces the constructor values with the character's own speeds.
	/// </summary>
	public override void SetParam(Character cChara)
	{
		m_fVel = cChara.m_fVel;
		m_fConstVel = cChara.m_fConstVelValue;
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
		m_bStartFlag = false;

		// The axis length is clamped to 1, so a diagonal input is never faster than a full tilt.
		float fAxis = Mathf.Clamp01(cChara.m_vAxis.magnitude);
		EMOVE_DIRECTION eDir = InputAction_Direction.GetAxisDirection(ref cChara.m_vAxis);
		if (eDir == EMOVE_DIRECTION.eNONE)
		{
			return;
		}

		cChara.m_eDirection = eDir;

		Vector3 vMove = new Vector3(cChara.m_vAxis.x, 0.0f, cChara.m_vAxis.y);
		cChara.GetSelfTrans().localRotation = Quaternion.LookRotation(vMove);

		// アニメーターがあれば速度パラメータで走りへ遷移する
		if (cChara.m_cAnimator != null)
		{
			cChara.m_cAnimator.SetFloat("Speed", fAxis);
			return;
		}

		// 待機中なら走りへ
		if (cChara.m_eState == ECHARA_ANIM_TYPE.eIDLE)
		{
			cChara.m_eState = ECHARA_ANIM_TYPE.eRUN;
			cChara.CheckState();
		}
		else if (cChara.m_eState == ECHARA_ANIM_TYPE.eATTACK_CHARGE)
		{
			cChara.m_eState = ECHARA_ANIM_TYPE.eATTACK_CHARGE_RUN;
			cChara.CheckState();
		}

		// Example: speed 4 plus a power-up of 1 at half tilt gives 2.5 units per second, scaled by
		// the frame delta.
		float fVel = m_fVel + cChara.m_cStatus.m_fMoveSpeedPowerUp;
		if (cChara.m_eState == ECHARA_ANIM_TYPE.eATTACK_CHARGE_RUN)
		{
			// Charge-running ignores both the power-up and the base speed.
			fVel = m_fConstVel;
		}
		float fSpeed = fVel * fAxis * GlobalParam.s_DeltaTime;
		cChara.GetSelfTrans().localPosition += vMove.normalized * fSpeed;
	}
}
