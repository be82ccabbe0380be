/*
 * Makes a special block explode when it is destroyed while still alive. The explosion covers a
 * square of tiles around its field address and calls Death_Mine on characters of other players
 * there. It also destroys normal cubes there that are not busy. After that the base destruction
 * runs. Reset clears the owner and the skill flag so the block can be reused.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class BombBlock : SpecialBlock
{
	protected override void DoAwake()
	{
		base.DoAwake();
	}

	protected override void Create()
	{
		base.Create();
	}

	public override void Initialize()
	{
		base.Initialize();
	}

	public override EBLOCK_TYPE GetBlockType()
	{
		return EBLOCK_TYPE.eBOMB;
	}

	public override Stage.ECUBE_ID GetCreateCubeID()
	{
		return Stage.ECUBE_ID.eID_SPECIAL_BOMB;
	}

	public override void SpecialSkill_Invoke()
	{
		int paramIndex = 0;
		int explosionArea = m_cCubeInfo.params_int[paramIndex];
		// A half-width of 1 gives a 3x3 square and 2 gives 5x5.
		int areaSize = explosionArea * 2 + 1;
		if (TileManager.ExistMetalCubeObject(m_cFieldAddress.x, m_cFieldAddress.y))
		{
			BattleUtility.SetBeforePosition(ref m_eMoveDir, ref m_cFieldAddress);
		}
		BattleUtility.ClampFieldPosition(ref m_cFieldAddress);
		// Both tile counters start one below the square because each loop increments before it
		// reads a tile. With address (5,5) and half-width 1, tileX visits 4, 5 and 6, and tileZ
		// visits 4 to 6 and is then wound back to 3.
		int tileX = m_cFieldAddress.x - (explosionArea + 1);
		int tileZ = m_cFieldAddress.y - (explosionArea + 1);
		Vector3 position = m_cSelfTransform.localPosition;
		position.x = tileX;
		position.z = tileZ;
		m_bSkillFlag = true;
		Vector3 pos = new Vector3(m_cFieldAddress.x, 0f, m_cFieldAddress.y);
		EffectManager.PlayEffect(Effect.EEFFECTID.eID_PANEL_AND_BLOCK_BOMB, ref pos, true, true);
		for (int i = 0; i < areaSize; i++)
		{
			position.x += 1f;
			tileX++;
			for (int j = 0; j < areaSize; j++)
			{
				position.z += 1f;
				tileZ++;
				List<Character> characters = TileManager.GetCharacters(tileX, tileZ);
				if (characters.Count != 0)
				{
					for (int k = 0; k < characters.Count; k++)
					{
						if (m_ePlayerNo != characters[k].m_ePlayerNo)
						{
							characters[k].Death_Mine();
						}
					}
				}
				List<NormalCube> normalCubes = TileManager.GetNormalCubes(tileX, tileZ);
				for (int l = 0; l < normalCubes.Count; l++)
				{
					NormalCube normalCube = normalCubes[l];
					if (normalCube.m_nUuID != m_nUuID)
					{
						if (normalCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_RUSH_HISSATSU)
						{
							continue;
						}
						// A cube that is falling, charge-pushed at maximum, colliding, using its
						// skill or in hit stop survives the blast.
						if (!normalCube.m_bFallFlag && !normalCube.IsMaxChargePushState() && !normalCube.m_bCollisionFlag && !normalCube.GetSkillFlag() && !normalCube.IsHitStop())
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
			}
			position.z -= areaSize;
			tileZ -= areaSize;
		}
		SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_PANEL_BOMB);
	}

	public override void DestroyCube(bool bIsItemCreate = false)
	{
		// The alive check keeps a second DestroyCube call from exploding again.
		if (m_bIsAliveFlag)
		{
			SpecialSkill_Invoke();
			base.DestroyCube(bIsItemCreate);
		}
	}

	public override void Reset()
	{
		base.Reset();
		m_ePlayerNo = ECHARACTER_NO.eNONE;
		m_bSkillFlag = false;
	}
}
