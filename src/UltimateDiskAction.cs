/*
 * Times a character's ultimate state and its visual effect. SetParam copies the duration from the
 * character, Start plays an effect attached to the character's transform and zeroes the elapsed
 * time, and Update adds frame time until it exceeds the duration, then calls FinishUltimate and
 * stops the effect.
 */
using UnityEngine;

public class UltimateDiskAction : Character_Action
{
	public UltimateDiskAction() { }

	/// <summary>
	/// Duration copied from the character by SetParam and read back through GetUltimateTime.
	/// </summary>
	float m_fTime;
	/// <summary>
	/// Time elapsed since Start, read back through GetCurrentUltimateTime.
	/// </summary>
	float m_fDeltaTime;

	public override void Start(Character cChara)
	{
		m_bStartFlag = true;

		// エフェクト再生
		{
			Transform trans = cChara.GetSelfTrans();
			Vector3 vOffset = m_vOffset;
			m_eEffectID = Effect.EEFFECTID.eID_ITEM_ULTIMATE;
			// The stored handle is passed to StopEffect before the new effect is played, and the
			// new handle is kept for Reset.
			EffectManager.StopEffect(ref m_nEffectID);
			m_nEffectID = EffectManager.PlayEffect(m_eEffectID, ref trans, ref vOffset, true, true);
		}
		m_fDeltaTime = 0.0f;
	}

	public override void SetParam(Character cChara)
	{
		m_fTime = cChara.m_fUltimateTime;
	}

	public override void Update(Character cChara)
	{
		if(m_bStartFlag == true)
		{
			m_fDeltaTime += GlobalParam.s_DeltaTime;
			// The comparison is strict: with m_fTime 5, the action ends on the first frame where
			// elapsed time passes 5, not on a frame where it equals 5.
			if (m_fTime < m_fDeltaTime)
			{
				cChara.FinishUltimate();
				Reset();
			}
		}
	}



	/// <summary>
	/// Maps a skin ID to a charge effect ID. The 01 and 02 variants of each number share one
	/// effect, DOLL_02_09 and the enemy skin also map to the 08 effect, and unlisted skins leave
	/// m_eEffectID unchanged.
	/// </summary>
	private void SetEffectID(Chara.ECHARACTER_SKIN_ID eSkinID)
	{
		switch (eSkinID) {
			// pekota
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_01:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_01:
				m_eEffectID = Effect.EEFFECTID.eID_CHARGE_NOW_01;
				break;

			// puni
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_02:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_02:
				m_eEffectID = Effect.EEFFECTID.eID_CHARGE_NOW_02;
				break;

			// moemoe
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_03:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_03:
				m_eEffectID = Effect.EEFFECTID.eID_CHARGE_NOW_03;
				break;

			// guruguru
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_04:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_04:
				m_eEffectID = Effect.EEFFECTID.eID_CHARGE_NOW_04;
				break;

			// keronyo-n
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_05:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_05:
				m_eEffectID = Effect.EEFFECTID.eID_CHARGE_NOW_05;
				break;

			// boyon
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_06:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_06:
				m_eEffectID = Effect.EEFFECTID.eID_CHARGE_NOW_06;
				break;

			// wai-n
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_07:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_07:
				m_eEffectID = Effect.EEFFECTID.eID_CHARGE_NOW_07;
				break;

			// whupy
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_08:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_08:
				m_eEffectID = Effect.EEFFECTID.eID_CHARGE_NOW_08;
				break;

			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_09:
				m_eEffectID = Effect.EEFFECTID.eID_CHARGE_NOW_08;
				break;

			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_ENEMY_01:
				m_eEffectID = Effect.EEFFECTID.eID_CHARGE_NOW_08;
				break;
		}
	}

	private void Reset()
	{
		m_bStartFlag = false;
		m_fDeltaTime = 0f;

		EffectManager.StopEffect(ref m_nEffectID);
	}

	public float GetUltimateTime()
	{
		return m_fTime;
	}

	public float GetCurrentUltimateTime()
	{
		return m_fDeltaTime;
	}



	private Effect.EEFFECTID m_eEffectID;
	/// <summary>
	/// -1 is the handle held before any effect has been played.
	/// </summary>
	private int m_nEffectID = -1;
	/// <summary>
	/// The effect is placed 0.2 units above the character's transform.
	/// </summary>
	private Vector3 m_vOffset = new Vector3(0, 0.2f, 0);

}
