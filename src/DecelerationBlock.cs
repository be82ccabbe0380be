/*
 * Makes a special block slow down opponents when it is destroyed while alive. It scans a square of
 * tiles around its address and starts a deceleration with an attached effect on each eligible
 * character of another player. Normal cubes in the area get an item deceleration on their move
 * action. The rate and duration come from the cube parameters, and a sound ends the activation.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class DecelerationBlock : SpecialBlock 
{
	private List<int> m_lstEffectID = new List<int>();

	protected override void DoAwake()
	{
		base.DoAwake();
	}
	
	protected override void Create()
	{
		base.Create();
	}

	public override void Initialize ()
	{
		base.Initialize();
	}
	
	public override EBLOCK_TYPE GetBlockType()
	{
		return EBLOCK_TYPE.eDEC;
	}

	public override Stage.ECUBE_ID GetCreateCubeID()
	{
		return Stage.ECUBE_ID.eID_SPECIAL_DEC;
	}

	public override void SpecialSkill_Invoke()
	{
		int paramIndex = 0;
		int decArea = m_cCubeInfo.params_int[paramIndex];
		int areaSize = decArea * 2 + 1;
		if (TileManager.ExistMetalCubeObject(m_cFieldAddress.x, m_cFieldAddress.y))
		{
			BattleUtility.SetBeforePosition(ref m_eMoveDir, ref m_cFieldAddress);
		}
		BattleUtility.ClampFieldPosition(ref m_cFieldAddress);
		int tileX = m_cFieldAddress.x - (decArea + 1);
		int tileZ = m_cFieldAddress.y - (decArea + 1);
		// Parameter 3 is a percentage, so 50 gives a rate of 0.5. The duration is float parameter
		// 0.
		float decRate = (float)m_cCubeInfo.params_int[3] / 100f;
		float decTime = m_cCubeInfo.params_float[0];
		Vector3 pos = m_cSelfTransform.localPosition;
		EffectManager.PlayEffect( Effect.EEFFECTID.eID_PANEL_DECELERATION_ACTIVATE, ref pos, true, true);
		for (int i = 0; i < areaSize; i++)
		{
			// As in the bomb block, counters start one below the square and increment before each
			// read, and tileZ is wound back after every column.
			tileX++;
			for (int j = 0; j < areaSize; j++)
			{
				tileZ++;
				List<Character> characters = TileManager.GetCharacters(tileX, tileZ);
				if (characters.Count != 0)
				{
					for (int k = 0; k < characters.Count; k++)
					{
						// Characters are skipped if they belong to the same player, are dead,
						// invincible or in their ultimate, or are already slowed. Player 1 is also
						// skipped during rush mode while the player's hissatsu plays.
						if (m_ePlayerNo == characters[k].m_ePlayerNo)
						{
							continue;
						}
						if (characters[k].IsDead())
						{
							continue;
						}
						if (characters[k].m_bInvincibleFlag)
						{
							continue;
						}
						if (characters[k].m_bUltimateFlag)
						{
							continue;
						}
						if (characters[k].IsDecActionPlaying())
						{
							continue;
						}
						if (ItemManager.IsInvokeDeceleration(characters[k]))
						{
							continue;
						}
						if (ScrapRushManager.IsRushMode() && characters[k].m_ePlayerNo == ECHARACTER_NO.eNO_1 && ScrapRushManager.IsPlayerHissatsuPlaying())
						{
							continue;
						}
						Transform cTrans = characters[k].GetSelfTrans();
						Vector3 vOffset = GlobalParam.vZero;
						// The effect follows the character's transform, and its handle is passed
						// to StartDecAction.
						int nHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_PANEL_DECELERATION, ref cTrans, ref vOffset, true, true);
						characters[k].StartDecAction(decRate, decTime, nHandle);
					}
				}
				NormalCube normalCube = TileManager.GetNormalCube(tileX, tileZ);
				// The Unity bool conversion also excludes destroyed cube objects.
				if(normalCube && normalCube.m_nUuID != m_nUuID)
				{
					if (normalCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_RUSH_HISSATSU)
					{
						// This continue skips to the next tile; tileZ has already advanced, so the
						// scan stays aligned.
						continue;
					}
					if (!normalCube.m_bFallFlag && !normalCube.IsMaxChargePushState() && !normalCube.m_bCollisionFlag)
					{
						Object_Move_Action component = normalCube.GetComponent<Object_Move_Action>();
						// A cube that is already decelerated is not slowed a second time.
						if (!ItemManager.IsInvokeDeceleration(component))
						{
							ItemManager.InvokeDeceleration(component, decRate, decTime);
						}
					}
				}
			}
			pos.z -= areaSize;
			tileZ -= areaSize;
		}
		SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_PANEL_DECELERATION);
	}

	public override void DestroyCube(bool bIsItemCreate = false)
	{
		if (m_bIsAliveFlag)
		{
			SpecialSkill_Invoke();
			base.DestroyCube(bIsItemCreate);
		}
	}

	public override void Reset()
	{
		base.Reset();
		this.m_ePlayerNo = ECHARACTER_NO.eNONE;
	}
}
