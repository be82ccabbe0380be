/*
 * Moves a character by hand with the Animator's root motion. Each frame's horizontal delta is
 * scaled by a speed value, by a curve of the Animator's Speed parameter and by a panel speed
 * scale. SetParam must run first to link the character and reshape the curve; until then
 * OnAnimatorMove does nothing.
 */
using UnityEngine;

public class AnimRootPosition : MonoBehaviour
{
	[SerializeField]
	private Animator m_cAnimator;

	[SerializeField]
	private AnimationCurve m_cAxisCurve;

	private Character m_cCharacter;

	private ECHARACTER_NO m_ePlayerNo = ECHARACTER_NO.eNONE;

	private Chara_Status.ELEVEL m_eLevel = Chara_Status.ELEVEL.eNONE;

	private Transform m_cMainTrans;

	private float m_fMaxAxis;

	private float m_fVel = 2f;

	private bool m_bIsChargeFlag;

	private float m_fSpeedScale = 1f;

	private Vector3 m_vChargeMoveVel = new Vector3(0.1f, 0f, 0.1f);

	/// <summary>
	/// Adds keys at (0,0), (fMaxAxis,1) and (1,1) with flat tangents. With only those keys,
	/// fMaxAxis 0.5 and Speed 0.25 evaluate to 0.5.
	/// </summary>
	public void SetParam(Character cChara, float fSpeed, float fMaxAxis)
	{
		Keyframe keyframe = new Keyframe(0f, 0f, 0f, 0f);
		Keyframe keyframe2 = new Keyframe(fMaxAxis, 1f, 0f, 0f);
		Keyframe keyframe3 = new Keyframe(1f, 1f, 0f, 0f);
		for (int i = 0; i < m_cAxisCurve.keys.Length; i++)
		{
			m_cAxisCurve.RemoveKey(0);
		}
		m_cAxisCurve.AddKey(keyframe);
		m_cAxisCurve.AddKey(keyframe2);
		m_cAxisCurve.AddKey(keyframe3);
		m_cMainTrans = cChara.transform;
		m_ePlayerNo = cChara.m_ePlayerNo;
		m_eLevel = cChara.m_cStatus.m_eCurrentLevel;
		m_cCharacter = cChara;
		m_fVel = fSpeed;
		m_fMaxAxis = fMaxAxis;
	}

	public void OnDecPanel(float fSpeedScale)
	{
		m_fSpeedScale = fSpeedScale;
	}

	public void StartCharge()
	{
		m_bIsChargeFlag = true;
	}

	public void FinishCharge()
	{
		m_bIsChargeFlag = false;
	}

	/// <summary>
	/// Because this callback is defined, Unity does not apply root motion itself, and it is skipped
	/// while paused. Example: deltaPosition (0.02,0.01,0), power-up 0 plus m_fVel 2, curve 1 and
	/// scale 1 adds (0.04,0,0).
	/// </summary>
	private void OnAnimatorMove()
	{
		if (!(m_cMainTrans == null) && (!(m_cCharacter != null) || !m_cCharacter.IsPause()))
		{
			float value = 0f;
			Vector3 vZero = GlobalParam.vZero;
			value = m_cCharacter.m_cAnimator.GetFloat("Speed");
			float num = m_cCharacter.m_cStatus.m_fMoveSpeedPowerUp + m_fVel;
			if (!m_bIsChargeFlag)
			{
				vZero = m_cAnimator.deltaPosition * num * m_cAxisCurve.Evaluate(value) * m_fSpeedScale;
			}
			else
			{
				vZero = m_cAnimator.deltaPosition * num * m_cAxisCurve.Evaluate(value) * m_fSpeedScale;
			}
			// Vertical root motion is dropped, so animations cannot lift or sink the character.
			vZero.y = 0f;
			m_cMainTrans.localPosition += vZero;
		}
	}

	public float GetSpeedScale()
	{
		return m_fSpeedScale;
	}
}
