/*
 * Runs a character's death and respawn as a timed state machine. Start plays the skin's death
 * effect, fixes a respawn tile in m_cFieldAddress and registers it with TileManager. To fix it,
 * Start steps off metal cubes and then lets SearchResponseAddress replace or validate the tile.
 * Each Update adds delta time and moves through the dead, ascension, box-fall and box-open phases,
 * dropping the response box onto the tile and reviving the character there once the box has landed
 * and waited. Reset is reached from box-open or Stop(); it releases any claimed respawn data,
 * stops the effect and parks the address at FieldAddress.MaxAddress.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeathAction : Character_Action
{
	/// <summary>
	/// Phases in order; eNONE means idle, and Start proceeds only from it.
	/// </summary>
	private enum ESTATE
	{
		eNONE,
		eDEAD,
		eASCENSION,
		eRESPONSE_BOX_FALL,
		eRESPONSE_BOX_OPEN
	}

	private float m_fCurrentTime;

	private ESTATE m_eState;

	/// <summary>
	/// Set once the dead phase has lasted respawn_ui_open_time, so ascension is entered a single
	/// time.
	/// </summary>
	private bool m_bOpenRespawnFlag;

	/// <summary>
	/// Enemy respawn point claimed in SearchResponseAddress; Reset clears its m_bSallyFlag to
	/// release it.
	/// </summary>
	private RespawnData m_cCurrentRespawnData;

	private FieldAddress m_cFieldAddress = new FieldAddress();

	private int m_nEffectHandle = -1;

	public DeathAction(Character cChara)
	{
		m_eState = ESTATE.eNONE;
		m_fCurrentTime = 0f;
	}

	public override void SetParam(Character cChara)
	{
	}

	public override void Start(Character cChara)
	{
		// A second Start while already dying is ignored, so the effect and respawn tile are chosen
		// once per death.
		if (m_eState != ESTATE.eNONE)
		{
			return;
		}
		m_eState = ESTATE.eDEAD;
		m_fCurrentTime = 0f;
		m_bOpenRespawnFlag = false;
		SelroZa.CharacterSkinInfo characterSkinInfo = CharacterSkinManager.GetCharacterSkinInfo(cChara.GetSkinID());
		Effect.EEFFECTID effectID = EffectManager.GetEffectID(characterSkinInfo.chara_dead_effect);
		Vector3 localPosition = cChara.GetSelfTrans().localPosition;
		m_nEffectHandle = EffectManager.PlayEffect(effectID, ref localPosition, true, true);
		// Clamp and refresh m_cAddress before copying it into m_cFieldAddress.
		cChara.ClampFieldOutPosition();
		cChara.UpdateFieldAddress();
		m_cFieldAddress = new FieldAddress(cChara.m_cAddress.x, cChara.m_cAddress.y);
		// If the death tile holds a metal cube, SetAddress moves the copy off it, guided by the
		// skip direction.
		SetAddress(ref m_cFieldAddress, cChara.m_eSkiped_Direction);
		cChara.GetResponseBoxController().Create(cChara);
		// Kill credit goes to the pushing character only when one is recorded, it is not this
		// character, and the mode is not rush.
		if (cChara.GetPushCharacterNo() != ECHARACTER_NO.eNONE && cChara.GetPushCharacterNo() != cChara.m_ePlayerNo && GameParam.GetGameMode() != GameDefine.EGAME_MODE.eRUSH_MODE)
		{
			Character character = PlayerManager.GetCharacter(cChara.GetPushCharacterNo());
			character.StartKillPlayerHeadSuction(cChara);
		}
		// Repeated because SearchResponseAddress reads, and may overwrite, cChara.m_cAddress.
		cChara.ClampFieldOutPosition();
		cChara.UpdateFieldAddress();
		SearchResponseAddress(cChara);
		// The tile stays registered for this player until the box-open phase overwrites it with
		// -999, -999.
		TileManager.SetRespawnAddress(cChara.m_ePlayerNo, m_cFieldAddress.x, m_cFieldAddress.y);
	}

	public override void Update(Character cChara)
	{
		// Time accumulates in every phase; Start and the box-landing step zero it before the two
		// waits that read it.
		m_fCurrentTime += GlobalParam.s_DeltaTime;
		SelroZa.PlayerCharacterInfo playerCharacterInfo = PlayerManager.GetPlayerCharacterInfo(cChara.m_ePlayerID);
		switch (m_eState)
		{
		case ESTATE.eDEAD:
			if (!m_bOpenRespawnFlag && m_fCurrentTime >= playerCharacterInfo.respawn_ui_open_time)
			{
				m_bOpenRespawnFlag = true;
				m_eState = ESTATE.eASCENSION;
			}
			break;
		// Ascension lasts one frame: the character is moved to the disable position, the box
		// starts falling onto the tile and the respawn icon opens.
		case ESTATE.eASCENSION:
			cChara.GetSelfTrans().localPosition = GlobalParam.s_vDisablePos3;
			cChara.GetResponseBoxController().StartFall(ref m_cFieldAddress, cChara);
			UIUtility.OpenRespawnIcon(cChara, ref m_cFieldAddress);
			m_eState = ESTATE.eRESPONSE_BOX_FALL;
			break;
		case ESTATE.eRESPONSE_BOX_FALL:
			// Waits for the box to land, then restarts the timer for the open wait.
			if (cChara.GetResponseBoxController().IsGround())
			{
				UIUtility.CloseRespawnIcon(cChara);
				m_eState = ESTATE.eRESPONSE_BOX_OPEN;
				m_fCurrentTime = 0f;
			}
			break;
		case ESTATE.eRESPONSE_BOX_OPEN:
		{
			if (!(m_fCurrentTime >= playerCharacterInfo.respawn_box_open_wait_time))
			{
				break;
			}
			// In boss mode revival is held while a boss exists and IsStunRelease is false; the
			// timer keeps running, so revival happens on the first frame that condition clears.
			if (BattleManager.GetBattleMode() == EBATTLE_MODE.eBOSS)
			{
				BossCharacter bossCharcter = EnemyManager.GetBossCharcter();
				if (!(bossCharcter == null) && !bossCharcter.IsStunRelease())
				{
					return;
				}
			}
			// Revives on the tile at height -0.5, e.g. address (4, 7) gives (4, -0.5, 7).
			Vector3 pos = new Vector3(m_cFieldAddress.x, -0.5f, m_cFieldAddress.y);
			cChara.Resuscitation(ref pos);
			cChara.GetResponseBoxController().StartOpen();
			TileManager.SetRespawnAddress(cChara.m_ePlayerNo, -999, -999);
			Reset();
			break;
		}
		}
	}

	/// <summary>
	/// Only leaves the state machine: unlike Stop() it keeps the timer, effect and respawn claim,
	/// and returns a living character to idle via the animator's IsDeath flag or CheckState.
	/// </summary>
	public override void Stop(Character cChara)
	{
		m_eState = ESTATE.eNONE;
		if (!cChara.IsDead())
		{
			cChara.m_eState = ECHARA_ANIM_TYPE.eIDLE;
			if (cChara.m_cAnimator != null)
			{
				cChara.m_cAnimator.SetBool("IsDeath", value: false);
			}
			else
			{
				cChara.CheckState();
			}
		}
	}

	/// <summary>
	/// Full cancel: Reset plus clearing the base start flag.
	/// </summary>
	public override void Stop()
	{
		Reset();
		m_bStartFlag = false;
	}

	private void Reset()
	{
		if (m_cCurrentRespawnData != null)
		{
			m_cCurrentRespawnData.m_bSallyFlag = false;
		}
		m_fCurrentTime = 0f;
		m_eState = ESTATE.eNONE;
		m_bOpenRespawnFlag = false;
		EffectManager.StopEffect(ref m_nEffectHandle);
		m_cFieldAddress = FieldAddress.MaxAddress;
	}

	/// <summary>
	/// Leaves cAddress unchanged unless a metal cube sits on it.
	/// </summary>
	private void SetAddress(ref FieldAddress cAddress, EMOVE_DIRECTION eDir)
	{
		if (TileManager.ExistMetalCubeObject(cAddress.x, cAddress.y))
		{
			SetBeforeAddress(ref cAddress, eDir);
		}
	}

	/// <summary>
	/// Steps one tile at a time along the vector for BattleUtility.GetPair(eDir) until a tile has
	/// no metal cube; remainCount caps the walk at s_TileNum_X * s_TileNum_Z steps, e.g. 120 on a
	/// 12 by 10 field, after which the last stepped address is kept.
	/// </summary>
	private void SetBeforeAddress(ref FieldAddress cAddress, EMOVE_DIRECTION eDir)
	{
		int remainCount = TileManager.s_TileNum_X * TileManager.s_TileNum_Z;
		EMOVE_DIRECTION dir = BattleUtility.GetPair(eDir);
		Vector3 dirVec = GlobalParam.vZero;
		BattleUtility.GetDirectionVector(ref dirVec, dir);
		while (true)
		{
			cAddress.x += (int)dirVec.x;
			cAddress.y += (int)dirVec.z;
			if (!TileManager.ExistMetalCubeObject(cAddress.x, cAddress.y))
			{
				break;
			}
			remainCount--;
			if (remainCount <= 0)
			{
				return;
			}
		}
	}

	/// <summary>
	/// Enemies take their reserved RespawnData point if one exists, otherwise a random tile near
	/// another position's corner; players in boss mode take their start point; all other cases
	/// validate m_cFieldAddress and, if blocked, search a widening square around it.
	/// </summary>
	private void SearchResponseAddress(Character cSelf)
	{
		if (cSelf.GetIsEnemy())
		{
			RespawnData respawnData = TileManager.GetRespawnData(cSelf.m_ePlayerNo);
			if (respawnData != null)
			{
				respawnData.m_bSallyFlag = true;
				m_cFieldAddress.Set(respawnData.m_cAddress.x, respawnData.m_cAddress.y);
				m_cCurrentRespawnData = respawnData;
			}
			else
			{
				EMOVE_AFFILIATION_POSITION startPosition = EMOVE_AFFILIATION_POSITION.eNONE;
				BattleUtility.SetAffiliationPosition(ref startPosition, cSelf.m_cAddress.x, cSelf.m_cAddress.y);
				// Candidates are every position from eMIN while its value is below 4, except the
				// one holding the death tile.
				List<EMOVE_AFFILIATION_POSITION> list = new List<EMOVE_AFFILIATION_POSITION>();
				for (EMOVE_AFFILIATION_POSITION position = EMOVE_AFFILIATION_POSITION.eMIN; (int)position < 4; position++)
				{
					if (position != startPosition)
					{
						list.Add(position);
					}
				}
				bool isFound = false;
				int index = Random.Range(0, list.Count);
				FieldAddress fieldAddress = new FieldAddress();
				// Integer division happens before rounding: 13 tiles give a half of 6.
				int halfX = BattleUtility.RoundToInt(TileManager.s_TileNum_X / 2);
				int halfZ = BattleUtility.RoundToInt(TileManager.s_TileNum_Z / 2);
				int tryCount = 10;
				switch (list[index])
				{
				case EMOVE_AFFILIATION_POSITION.eMIN:
					fieldAddress = GlobalParam.s_cRightTopAddress;
					break;
				case EMOVE_AFFILIATION_POSITION.eR_BOTTOM:
					fieldAddress = GlobalParam.s_cRightBottomAddress;
					break;
				case EMOVE_AFFILIATION_POSITION.eL_TOP:
					fieldAddress = GlobalParam.s_cLeftTopAddress;
					break;
				case EMOVE_AFFILIATION_POSITION.eL_BOTTOM:
					fieldAddress = GlobalParam.s_cLeftBottomAddress;
					break;
				default:
					fieldAddress = GlobalParam.s_cLeftBottomAddress;
					break;
				}
				for (int i = 0; i < tryCount; i++)
				{
					// Random.Range with ints excludes its maximum, so x offsets run 0 to halfX but
					// z offsets only 0 to halfZ-1.
					int x = Random.Range(0, halfX + 1) + fieldAddress.x;
					int z = Random.Range(0, halfZ) + fieldAddress.y;
					bool isBlocked = false;
					if (TileManager.ExistMetalCubeObject(x, z))
					{
						isBlocked = true;
					}
					if (TileManager.ExistItemPanelObject(x, z))
					{
						isBlocked = true;
					}
					if (TileManager.ExistTerritoryObjet(x, z))
					{
						isBlocked = true;
					}
					ResponseBoxController responseBox = TileManager.GetResponseBox(x, z);
					// Another character's response box blocks the tile; this character's own box,
					// matched by m_nUuID, does not.
					if (responseBox != null && responseBox.GetCharacter().m_nUuID != cSelf.m_nUuID)
					{
						isBlocked = true;
					}
					// Boss battles also reject rows with z of 6 or more.
					if (MissionManager.IsBossBattle() && z >= 6)
					{
						isBlocked = true;
					}
					if (!isBlocked)
					{
						m_cFieldAddress.x = x;
						m_cFieldAddress.y = z;
						cSelf.m_cAddress.Set(x, z);
						isFound = true;
						break;
					}
				}
				// After ten failed random tries, the corner's (halfX+1) by (halfZ+1) block is
				// scanned in x-major order instead.
				if (!isFound)
				{
					for (int j = 0; j < halfX + 1; j++)
					{
						for (int k = 0; k < halfZ + 1; k++)
						{
							int x = fieldAddress.x + j;
							int z = fieldAddress.y + k;
							bool isBlocked = false;
							if (TileManager.ExistMetalCubeObject(x, z))
							{
								isBlocked = true;
							}
							if (TileManager.ExistItemPanelObject(x, z))
							{
								isBlocked = true;
							}
							if (TileManager.ExistTerritoryObjet(x, z))
							{
								isBlocked = true;
							}
							ResponseBoxController responseBox = TileManager.GetResponseBox(x, z);
							if (responseBox != null && responseBox.GetCharacter().m_nUuID != cSelf.m_nUuID)
							{
								isBlocked = true;
							}
							if (!isBlocked)
							{
								m_cFieldAddress.x = x;
								m_cFieldAddress.y = z;
								cSelf.m_cAddress.Set(x, z);
								break;
							}
						}
					}
				}
			}
		}
		// Player characters in boss mode respawn at their start point and skip the validity checks
		// below.
		if (BattleManager.GetBattleMode() == EBATTLE_MODE.eBOSS && !cSelf.GetIsEnemy())
		{
			FieldAddress playerStartPoint = TileManager.GetPlayerStartPoint(cSelf.m_ePlayerNo);
			m_cFieldAddress.Set(playerStartPoint.x, playerStartPoint.y);
			cSelf.m_cAddress.Set(playerStartPoint.x, playerStartPoint.y);
			return;
		}
		bool isInvalidAddress = false;
		if (TileManager.ExistMetalCubeObject(m_cFieldAddress.x, m_cFieldAddress.y))
		{
			isInvalidAddress = true;
		}
		if (TileManager.ExistItemPanelObject(m_cFieldAddress.x, m_cFieldAddress.y))
		{
			isInvalidAddress = true;
		}
		if (TileManager.ExistTerritoryObjet(m_cFieldAddress.x, m_cFieldAddress.y))
		{
			isInvalidAddress = true;
		}
		if (TileManager.IsRespawnAddress(m_cFieldAddress.x, m_cFieldAddress.y))
		{
			isInvalidAddress = true;
		}
		ResponseBoxController currentBox = TileManager.GetResponseBox(m_cFieldAddress.x, m_cFieldAddress.y);
		if (currentBox != null && currentBox.GetCharacter().m_nUuID != cSelf.m_nUuID)
		{
			isInvalidAddress = true;
		}
		if (!isInvalidAddress)
		{
			return;
		}
		int rangeX = 1;
		int rangeZ = 1;
		while (true)
		{
			// Each ring tries offsets from -range to range-1, so range 1 covers (-1,-1), (-1,0),
			// (0,-1) and (0,0); coordinates are clamped to the field, so edge tiles may be
			// retried.
			for (int l = -rangeX; l < rangeX; l++)
			{
				for (int m = -rangeZ; m < rangeZ; m++)
				{
					int x = m_cFieldAddress.x + l;
					int z = m_cFieldAddress.y + m;
					if (x < 0)
					{
						x = 0;
					}
					else if (TileManager.s_TileNum_X <= x)
					{
						x = TileManager.s_TileNum_X - 1;
					}
					if (z < 0)
					{
						z = 0;
					}
					else if (TileManager.s_TileNum_Z <= z)
					{
						z = TileManager.s_TileNum_Z - 1;
					}
					if (TileManager.ExistMetalCubeObject(x, z))
					{
						continue;
					}
					if (TileManager.ExistItemPanelObject(x, z))
					{
						continue;
					}
					if (TileManager.ExistTerritoryObjet(x, z))
					{
						continue;
					}
					if (TileManager.IsRespawnAddress(x, z))
					{
						continue;
					}
					bool isOtherBox = false;
					currentBox = TileManager.GetResponseBox(x, z);
					if (currentBox != null && currentBox.GetCharacter().m_nUuID != cSelf.m_nUuID)
					{
						isOtherBox = true;
					}
					if (isOtherBox)
					{
						continue;
					}
					// A candidate is accepted only if one of its four neighbours is a safe area
					// according to TileManager.IsSafeArea.
					bool isNearSafeArea = false;
					ESEARCH_OBJECT_ID searchID = ESEARCH_OBJECT_ID.eNONE;
					searchID = TileManager.GetSearchObjectID(x, z + 1);
					if (TileManager.IsSafeArea(searchID))
					{
						isNearSafeArea = true;
					}
					searchID = TileManager.GetSearchObjectID(x, z - 1);
					if (TileManager.IsSafeArea(searchID))
					{
						isNearSafeArea = true;
					}
					searchID = TileManager.GetSearchObjectID(x + 1, z);
					if (TileManager.IsSafeArea(searchID))
					{
						isNearSafeArea = true;
					}
					searchID = TileManager.GetSearchObjectID(x - 1, z);
					if (TileManager.IsSafeArea(searchID))
					{
						isNearSafeArea = true;
					}
					if (!isNearSafeArea)
					{
						continue;
					}
					m_cFieldAddress.x = x;
					m_cFieldAddress.y = z;
					cSelf.m_cAddress.x = x;
					cSelf.m_cAddress.y = z;
					return;
				}
			}
			rangeX++;
			rangeZ++;
			// Gives up once both ranges exceed the field size, leaving m_cFieldAddress as it was.
			if (TileManager.s_TileNum_X < rangeX && TileManager.s_TileNum_Z < rangeZ)
			{
				break;
			}
		}
	}
}
