/*
 * Catches junk in a cone in front of a character. Start plays the suction effect at the
 * character's position plus the offset and switches to the suction animation state. While started,
 * each Update tests every junk object on the horizontal plane against a squared-distance limit and
 * a dot-product threshold, and passes matches to SetMoveParam with the player's number. Finish
 * returns the character to idle, whereas Stop only ends the effect and flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputAction_Suction : Chara_InputAction
{
	private float m_fDinstance = 0f;

	private Transform m_cCharaTrans;

	private int m_nEffectID = -1;

	private int m_nTileNum = 12;

	private float m_fAngle = 5f;

	private Vector3 m_vCharaPos = GlobalParam.vZero;

	private Vector3 m_vOffset = GlobalParam.vZero;

	private Quaternion m_qCharaRot = GlobalParam.qIdentity;

	public InputAction_Suction(Vector3 vOffset)
	{
		m_vOffset = vOffset;
		// Turns degrees into a dot threshold of 1 - deg/360: the default 5 gives about 0.9861,
		// which passes junk within roughly 9.6 degrees of forward.
		m_fAngle = 1f - m_fAngle / 360f;
		// Stored squared so Update can compare against sqrMagnitude: 12 tiles become 144.
		m_fDinstance = m_nTileNum * m_nTileNum;
	}

	public override void SetParam(Character cChara)
	{
		m_fAngle = cChara.m_cInfo.junk_suction_angle;
		m_nTileNum = cChara.m_cInfo.junk_suction_distance;
		m_fAngle = 1f - m_fAngle / 360f;
		m_fDinstance = m_nTileNum * m_nTileNum;
	}

	public override void Start(Character cChara)
	{
		m_cCharaTrans = cChara.transform;
		m_qCharaRot = cChara.transform.localRotation;
		m_vCharaPos = cChara.transform.localPosition + m_vOffset;
		if (m_nEffectID != -1)
		{
			EffectManager.StopEffect(ref m_nEffectID);
		}
		m_nEffectID = EffectManager.PlayEffect(Effect.EEFFECTID.eID_SUCTION, ref m_vCharaPos, ref m_qCharaRot, true);
		cChara.m_eState = ECHARA_ANIM_TYPE.eSUCTION;
		cChara.CheckState();
		m_bStartFlag = true;
	}

	public override void Update(Character cChara)
	{
		if (m_bStartFlag)
		{
			List<JunkObject> allJunk = JunkManager.GetAllJunk();
			Transform transform = cChara.transform;
			for (int i = 0; i < allJunk.Count; i++)
			{
				Vector3 junkPos = allJunk[i].transform.localPosition;
				// Heights are dropped so only horizontal distance and direction count.
				junkPos.y = 0f;
				Vector3 toJunk = junkPos - transform.localPosition;
				toJunk.y = 0f;
				float sqrMagnitude = toJunk.sqrMagnitude;
				if (!(sqrMagnitude < m_fDinstance))
				{
					continue;
				}
				toJunk.Normalize();
				Vector3 forward = transform.forward;
				float dot = Vector3.Dot(toJunk, forward);
				if (dot > m_fAngle)
				{
					ColToJunk(allJunk[i], ref cChara);
				}
			}
		}
	}

	public override void Finish(Character cChara)
	{
		EffectManager.StopEffect(ref m_nEffectID);
		cChara.m_eState = ECHARA_ANIM_TYPE.eIDLE;
		cChara.CheckState();
		m_bStartFlag = false;
	}

	public override void Stop(Character cChara)
	{
		EffectManager.StopEffect(ref m_nEffectID);
		m_bStartFlag = false;
	}

	public void ColToJunk(JunkObject cJunk, ref Character cChara)
	{
		cJunk.SetMoveParam(cChara.m_ePlayerNo);
	}
}
