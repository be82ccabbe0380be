/*
 * Returns a moving character to standing. With an animator it sets Speed to 0; otherwise run
 * becomes idle and charge-run becomes charge, and any other state is left as it is.
 */
using UnityEngine;

/// <summary>
/// 入力なし(移動を止めて待機に戻す)
/// </summary>
public class InputAction_NotMove : Chara_InputAction
{
	public InputAction_NotMove()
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

		// アニメーターがあれば速度パラメータで待機へ遷移する
		if (cChara.m_cAnimator != null)
		{
			cChara.m_cAnimator.SetFloat("Speed", 0.0f);
		}
		else if (cChara.m_eState == ECHARA_ANIM_TYPE.eRUN)
		{
			cChara.m_eState = ECHARA_ANIM_TYPE.eIDLE;
			cChara.CheckState();
		}
		else if (cChara.m_eState == ECHARA_ANIM_TYPE.eATTACK_CHARGE_RUN)
		{
			cChara.m_eState = ECHARA_ANIM_TYPE.eATTACK_CHARGE;
			cChara.CheckState();
		}

		// Cleared after use, so the request acts only on the frame it was started.
		m_bStartFlag = false;
	}
}
