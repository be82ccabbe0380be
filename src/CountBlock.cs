/*
 * Turns a special block into a timed bomb that counts down from five while the battle is fighting.
 * Each second it swaps its material to show the count, and its animation runs at double speed
 * after 2.5 seconds. It explodes once the elapsed time passes a configured limit. The explosion
 * sweeps a square like the other area blocks. The block also replaces collision handling with
 * other normal cubes so that endurance and count cubes are snapped to neighbouring tiles instead
 * of being destroyed. Reset rewinds the timer and the shown count.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class CountBlock : SpecialBlock
{
	public enum ECOUNT
	{
		eNONE = -1,
		eONE,
		eTWO,
		eTHREE,
		eFOUR,
		eFIVE,

		eMAX,
	}

	private float m_fDeltaTime;
	private ECOUNT m_eCount = ECOUNT.eNONE;
	private ECOUNT m_eBeforeCount = ECOUNT.eNONE;
	private Renderer m_cRenderer;
	[SerializeField]
	private Material[] m_aResourcesMaterial = new Material[(int)ECOUNT.eMAX];

	protected override void DoAwake()
	{
		base.DoAwake();
		m_cRenderer = GetComponentInChildren<Renderer>();
	}

	protected override void Create()
	{
		base.Create();
	}

	public override void Initialize()
	{
		base.Initialize();
		m_cAnimationState = m_cAnimation.PlayQueued("objmt_count_cube", QueueMode.PlayNow);
		m_eCount = ECOUNT.eFIVE;
	}

	protected override void Update()
	{
		// The address-updated flag is cleared every frame, even when the block is dead.
		m_bUpdateFieldAddress = false;
		if (!m_bIsAliveFlag)
		{
			return;
		}
		if (m_bHitStopPlaying)
		{
			Object_Move_Action.SeqData applySeqData = m_cMoveAction.GetApplySeqData();
			if (applySeqData != null)
			{
				// During hit stop the position tween is slowed by the hit-stop speed.
				DOTweenManager.SetTimeScaleTweenPosition(applySeqData.m_nMoveHandle, m_fHitStopSlowSpeed);
			}
		}
		UpdateFieldAddress();
		UpdateCheckCubeHit();
		if (BattleManager.IsBattleFight())
		{
			// The timer only advances during the fight phase, so pauses in other battle states do
			// not shorten the fuse.
			UpdateCount();
		}
	}

	private void UpdateCount()
	{
		m_fDeltaTime += GlobalParam.s_DeltaTime;
		CheckState();
		ChangeTexture();
		if (m_cAnimationState != null)
		{
			if (m_fDeltaTime < 2.5f)
			{
				m_cAnimationState.speed = 1f;
			}
			else
			{
				m_cAnimationState.speed = 2f;
			}
		}
		// The fuse length is cube parameter 2; with a value of 5 the block explodes on the first
		// frame past 5.0 seconds.
		if (m_fDeltaTime > (float)m_cCubeInfo.params_int[2])
		{
			// While hit stop plays the timer keeps running, so the block explodes on the first
			// frame after hit stop ends.
			if (!m_bHitStopPlaying)
			{
				m_fDeltaTime = 0f;
				DestroyCube();
			}
		}
	}

	private void CheckState()
	{
		// Whole seconds 0 to 4 map to counts five down to one. From 5 seconds on no case matches
		// and the count stays at one.
		switch ((int)m_fDeltaTime)
		{
		case 0:
			m_eCount = ECOUNT.eFIVE;
			break;
		case 1:
			m_eCount = ECOUNT.eFOUR;
			break;
		case 2:
			m_eCount = ECOUNT.eTHREE;
			break;
		case 3:
			m_eCount = ECOUNT.eTWO;
			break;
		case 4:
			m_eCount = ECOUNT.eONE;
			break;
		}
	}

	private void ChangeTexture()
	{
		// The material is reassigned only when the count changes.
		if (m_eCount != ECOUNT.eNONE && m_eCount != m_eBeforeCount)
		{
			m_cRenderer.material = m_aResourcesMaterial[(int)m_eCount];
			m_eBeforeCount = m_eCount;
		}
	}

	public override EBLOCK_TYPE GetBlockType()
	{
		return EBLOCK_TYPE.eCOUNT;
	}

	public override Stage.ECUBE_ID GetCreateCubeID()
	{
		return Stage.ECUBE_ID.eID_SPECIAL_COUNT;
	}

	public override void SpecialSkill_Invoke()
	{
		// The skill flag is set before the sweep, unlike the bomb block.
		m_bSkillFlag = true;
		int paramIndex = 0;
		int explosionArea = m_cCubeInfo.params_int[paramIndex];
		int areaSize = explosionArea * 2 + 1;
		if (TileManager.ExistMetalCubeObject(m_cFieldAddress.x, m_cFieldAddress.y))
		{
			BattleUtility.SetBeforePosition(ref m_eMoveDir, ref m_cFieldAddress);
		}
		BattleUtility.ClampFieldPosition(ref m_cFieldAddress);
		int tileX = m_cFieldAddress.x - (explosionArea + 1);
		int tileZ = m_cFieldAddress.y - (explosionArea + 1);
		Vector3 position = m_cSelfTransform.localPosition;
		position.x = tileX;
		position.z = tileZ;
		Vector3 pos = new Vector3(m_cFieldAddress.x, 0f, m_cFieldAddress.y);
		EffectManager.PlayEffect(Effect.EEFFECTID.eID_COUNT_BLOCK_BOMB, ref pos, true, true);
		for (int i = 0; i < areaSize; i++)
		{
			position.x += 1f;
			tileX++;
			for (int j = 0; j < areaSize; j++)
			{
				position.z += 1f;
				tileZ++;
				List<Character> characters = TileManager.GetCharacters(tileX, tileZ);
				for (int k = 0; k < characters.Count; k++)
				{
					if (m_ePlayerNo != characters[k].m_ePlayerNo)
					{
						characters[k].Death_Mine();
					}
				}
				// Only one normal cube per tile is checked here, and no sound is played.
				NormalCube normalCube = TileManager.GetNormalCube(tileX, tileZ);
				if (!(normalCube == null))
				{
					if (normalCube.m_nUuID != m_nUuID && normalCube.GetCreateCubeID() != Stage.ECUBE_ID.eID_RUSH_HISSATSU && !normalCube.m_bFallFlag && !normalCube.IsMaxChargePushState() && !normalCube.m_bCollisionFlag && !normalCube.GetSkillFlag() && !normalCube.IsHitStop())
					{
						if (normalCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
						{
							MyBlock myBlock = normalCube as MyBlock;
							myBlock.SetForceDestroy();
						}
						normalCube.DestroyCube(true);
					}
				}
			}
			position.z -= areaSize;
			tileZ -= areaSize;
		}
	}

	public override void DestroyCube(bool bIsItemCreate = false)
	{
		if (m_bIsAliveFlag)
		{
			SpecialSkill_Invoke();
			base.DestroyCube(bIsItemCreate);
		}
	}

	public override void Death_Mine()
	{
		// A Death_Mine call on this block detonates it.
		DestroyCube();
	}

	protected override bool HitNormalCube(NormalCube cCube, ref Vector3 vDir)
	{
		if (IsHitStop() || cCube.IsHitStop())
		{
			return false;
		}
		// Endurance and count cubes are not destroyed on contact; both cubes are snapped to whole
		// tiles and separated.
		if (cCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE || cCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_COUNT)
		{
			Vector3 vSelfPos = m_cSelfTransform.localPosition;
			int selfX = BattleUtility.RoundToInt(vSelfPos.x);
			int selfZ = BattleUtility.RoundToInt(vSelfPos.z);
			Vector3 vOtherPos = cCube.GetSelfTrans().localPosition;
			int otherX = BattleUtility.RoundToInt(vOtherPos.x);
			int otherZ = BattleUtility.RoundToInt(vOtherPos.z);
			vSelfPos.x = selfX;
			vSelfPos.z = selfZ;
			vOtherPos.x = otherX;
			vOtherPos.z = otherZ;
			if (selfX == otherX && otherZ == selfZ)
			{
				// When both cubes round to the same tile, self steps one tile: x-1 for eMIN, x+1
				// for eLEFT, z-1 for eTOP, z+1 for eBOTTOM.
				switch (m_eMoveDir)
				{
				case EMOVE_DIRECTION.eMIN:
					selfX--;
					break;
				case EMOVE_DIRECTION.eLEFT:
					selfX++;
					break;
				case EMOVE_DIRECTION.eTOP:
					selfZ--;
					break;
				case EMOVE_DIRECTION.eBOTTOM:
					selfZ++;
					break;
				}
				vSelfPos.x = selfX;
				vSelfPos.z = selfZ;
			}
			// If the other cube lies on the side self would step to, they swap. For example, with
			// eMIN, self at x 5 and other at x 4, self moves to 4 and other to 5.
			switch (m_eMoveDir)
			{
			case EMOVE_DIRECTION.eMIN:
				if (otherX < selfX)
				{
					selfX--;
					otherX = selfX + 1;
				}
				break;
			case EMOVE_DIRECTION.eLEFT:
				if (otherX > selfX)
				{
					selfX++;
					otherX = selfX - 1;
				}
				break;
			case EMOVE_DIRECTION.eTOP:
				if (otherZ < selfZ)
				{
					selfZ--;
					otherZ = selfZ + 1;
				}
				break;
			case EMOVE_DIRECTION.eBOTTOM:
				if (otherZ > selfZ)
				{
					selfZ++;
					otherZ = selfZ - 1;
				}
				break;
			}
			vSelfPos.x = selfX;
			vSelfPos.z = selfZ;
			vOtherPos.x = otherX;
			vOtherPos.z = otherZ;
			m_cSelfTransform.localPosition = vSelfPos;
			m_cFieldAddress.Set(selfX, selfZ);
			cCube.GetSelfTrans().localPosition = vOtherPos;
			cCube.m_cFieldAddress.Set(otherX, otherZ);
			// The other cube's move is cancelled unless it is charge-pushed at maximum.
			if (!cCube.IsMaxChargePushState() && cCube.m_cMoveAction.IsMove())
			{
				cCube.StopMoveEffect();
				cCube.m_cMoveAction.ResetSequence();
			}
		}
		OnHitCube(cCube, ref vDir);
		// Without a max charge push, an endurance cube takes damage and stops this block if
		// DamageNotify returns false. A count cube stops this block. Any other cube is destroyed,
		// and a cube that is charge-pushed at maximum makes the method return true.
		if (!m_bMaxChargePushState)
		{
			if (cCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
			{
				MyBlock myBlock = cCube as MyBlock;
				if (cCube.IsMaxChargePushState())
				{
					return true;
				}
				if (!myBlock.DamageNotify())
				{
					StopMoveEffect();
					m_cMoveAction.ResetSequence();
				}
			}
			else if (cCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_COUNT)
			{
				if (!cCube.IsMaxChargePushState())
				{
					StopMoveEffect();
					m_cMoveAction.ResetSequence();
				}
				else
				{
					return true;
				}
			}
			else if (!cCube.IsMaxChargePushState())
			{
				cCube.DestroyCube(true);
			}
		}
		else
		{
			// With a max charge push every hit cube is destroyed, and endurance cubes are flagged
			// for forced destruction first. The result is true only if the other cube was also
			// charge-pushed at maximum.
			if (cCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
			{
				MyBlock myBlock2 = cCube as MyBlock;
				myBlock2.SetForceDestroy();
			}
			if (cCube.IsMaxChargePushState())
			{
				cCube.DestroyCube(true);
				return true;
			}
			cCube.DestroyCube(true);
		}
		return false;
	}

	protected override bool HitMetalCube(MetalObject cMetalObject, ref Vector3 vDir)
	{
		// The block is placed one unit back from the metal object along the hit direction.
		m_cSelfTransform.localPosition = cMetalObject.GetSelfTrans().localPosition - 1f * vDir;
		return HitMetalAndResponseBox();
	}

	protected override bool HitResponseBox(ResponseBoxController cResponseBox, ref Vector3 vDir)
	{
		Vector3 localPosition = cResponseBox.GetSelfTrans().localPosition;
		localPosition.y = 0f;
		m_cSelfTransform.localPosition = localPosition - vDir * 1f;
		return HitMetalAndResponseBox();
	}

	protected override bool CheckFieldOutPosition(ref Vector3 vSelfPos)
	{
		bool result = false;
		// Only the first axis that is out of bounds is clamped. With 10 tiles on x, a position of
		// 9.6 is set to 9 and a position of -0.5 is set to 0.
		if (TileManager.s_TileNum_X - 0.5f <= vSelfPos.x)
		{
			m_cSelfTransform.localPosition = new Vector3(TileManager.s_TileNum_X - 1f, vSelfPos.y, vSelfPos.z);
			result = true;
		}
		else if (vSelfPos.x <= -0.5f)
		{
			m_cSelfTransform.localPosition = new Vector3(0f, vSelfPos.y, vSelfPos.z);
			result = true;
		}
		else if (TileManager.s_TileNum_Z - 0.5f <= vSelfPos.z)
		{
			m_cSelfTransform.localPosition = new Vector3(vSelfPos.x, vSelfPos.y, TileManager.s_TileNum_Z - 1f);
			result = true;
		}
		else if (vSelfPos.z <= -0.5f)
		{
			m_cSelfTransform.localPosition = new Vector3(vSelfPos.x, vSelfPos.y, 0f);
			result = true;
		}
		// True only when the position was clamped and the metal or response-box handling also
		// reports a hit.
		if (result && HitMetalAndResponseBox())
		{
			return true;
		}
		return false;
	}

	public override void OnCompleteMoveAction(BaseObject cObj)
	{
		if (m_bMaxChargePushState)
		{
			m_bMaxChargePushState = false;
		}
		bool bStopped = EffectManager.StopEffect(ref m_nChargePushEffectHandle);
		if (!bStopped)
		{
			// A failed stop still marks the handle as invalid so it is not reused.
			m_nChargePushEffectHandle = EffectManager.ERROR_HANDLE;
		}
		for (int i = 0; i < m_lstMoveEffectHandle.Count; i++)
		{
			int nHandle = m_lstMoveEffectHandle[i];
			EffectManager.StopEffect(ref nHandle);
		}
		// Characters carried along by the move are released from damage and collision before the
		// list is emptied.
		for (int j = 0; j < m_lstInvolvedCharacter.Count; j++)
		{
			m_lstInvolvedCharacter[j].cCharacter.DamageFinish();
			m_lstInvolvedCharacter[j].cCharacter.EndCollisionToMovedCube();
		}
		m_lstInvolvedCharacter.Clear();
		CheckMoveStopCubeHit();
		// The pushing character is kept while hit stop plays.
		if (!m_bHitStopPlaying)
		{
			m_cPushCharacter = null;
		}
	}

	public override void Reset()
	{
		base.Reset();
		m_fDeltaTime = 0f;
		m_eCount = ECOUNT.eFIVE;
		// ChangeTexture shows the five material now. Clearing the previous count afterwards makes
		// the next change reapply a material even if the count is unchanged.
		ChangeTexture();
		m_eBeforeCount = ECOUNT.eNONE;
	}

	private void ResetEffect()
	{
		bool bStopped = EffectManager.StopEffect(ref m_nChargePushEffectHandle);
		if (!bStopped)
		{
			m_nChargePushEffectHandle = EffectManager.ERROR_HANDLE;
		}
		for (int i = 0; i < m_lstMoveEffectHandle.Count; i++)
		{
			int nHandle = m_lstMoveEffectHandle[i];
			EffectManager.StopEffect(ref nHandle);
		}
	}
}
