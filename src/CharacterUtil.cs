/*
 * Stateless helpers for grid-based characters: converting between movement directions, input
 * values and rotations, mapping gamepad slots to player numbers, testing whether a grid cell holds
 * a living character, choosing respawn boxes by skin, and collecting live enemies. Player and
 * enemy arrays are fetched from PlayerManager and EnemyManager on each call, so results reflect
 * the moment of the call.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CharacterUtil
{
	/// <summary>
	///  方向から回転に変更
	/// </summary>
	public static void SetDirection_ToRotation( EMOVE_DIRECTION eDir, ref Quaternion qRot )
	{
		// eMIN takes the right-facing rotation, matching GetDirection, which returns eMIN for
		// positive x; a direction not listed leaves qRot unchanged.
		switch( eDir )
		{
			case EMOVE_DIRECTION.eMIN:{		qRot = GlobalParam.qY_Right;	}break;
			case EMOVE_DIRECTION.eLEFT:{	qRot = GlobalParam.qY_Left;		}break;
			case EMOVE_DIRECTION.eTOP:{		qRot = GlobalParam.qY_Top;		}break;
			case EMOVE_DIRECTION.eBOTTOM:{	qRot = GlobalParam.qY_Bottom;	}break;
			case EMOVE_DIRECTION.eNONE:{	qRot = GlobalParam.qIdentity;	}break;
		}


	}
	/// <summary>
	///  GamePadのインデックスからキャラクター番号変更
	/// </summary>
	public static ECHARACTER_NO GetCharaNo_FromGamePadIndex( GamepadInput.GamePad.Index eIndex )
	{
		// Only the four pad slots map to players 1 to 4; any other index yields eNONE.
		switch( eIndex )
		{
			case GamepadInput.GamePad.Index.Min:  return ECHARACTER_NO.eNO_1;
			case GamepadInput.GamePad.Index.Two:  return ECHARACTER_NO.eNO_2;
			case GamepadInput.GamePad.Index.Three:return ECHARACTER_NO.eNO_3;
			case GamepadInput.GamePad.Index.Four: return ECHARACTER_NO.eNO_4;
		}
		return ECHARACTER_NO.eNONE;
	}
	/// <summary>
	/// 移動方向取得
	/// </summary>
	public static void GetDirection( ref Vector3 vNormalize, ref EMOVE_DIRECTION eDir )
	{
		// Picks the dominant axis of the vector on the XZ plane and ignores y. Example: (0.8, 0,
		// -0.6) has |x| > |z| and x > 0, so eMIN. Equal magnitudes fall to the z branch, and a
		// zero vector gives eBOTTOM.
		if( Mathf.Abs( vNormalize.x ) > Mathf.Abs( vNormalize.z ) ){
			if( vNormalize.x > 0f ){	eDir = EMOVE_DIRECTION.eMIN;	}
			else{						eDir = EMOVE_DIRECTION.eLEFT;	}
		}
		else{
			if( vNormalize.z > 0f ){	eDir = EMOVE_DIRECTION.eTOP;		}
			else{						eDir = EMOVE_DIRECTION.eBOTTOM;	}
		}
	}
	public static void GetDirection_ToHorizontal( ref EMOVE_DIRECTION eDir, float fHori )
	{
		// Zero counts as non-negative and gives eMIN.
		if( fHori < 0f ) eDir = EMOVE_DIRECTION.eLEFT ;
		else             eDir = EMOVE_DIRECTION.eMIN ;
	}
	public static void GetDirection_ToVertical( ref EMOVE_DIRECTION eDir, float fVart )
	{
		// Zero gives eTOP.
		if( fVart < 0f ) eDir = EMOVE_DIRECTION.eBOTTOM ;
		else             eDir = EMOVE_DIRECTION.eTOP ;
	}
	/// <summary>
	/// XとZの座標にキャラが立っているかどうか
	/// </summary>
	public static bool ExistCharacter( int nX, int nZ )
	{
		// Compares grid addresses, whose y component holds the Z coordinate; null slots and
		// characters not alive are skipped, players are checked first, then enemies.
		PlayerManager.PlayerCharacterData[] aPlayerData = PlayerManager.GetCharacters();

		for (int i = 0; i < aPlayerData.Length; ++i)
		{
			if ( aPlayerData[i].m_bNullCharacter ) { continue; }
			if ( !aPlayerData[i].m_bIsAlive) { continue; }

			int nCharaX = aPlayerData[i].m_cCharacter.m_cAddress.x;
			int nCharaZ = aPlayerData[i].m_cCharacter.m_cAddress.y;

			if (nCharaX == nX && nCharaZ == nZ)
			{
				return true;
			}
		}

		EnemyManager.EnemyCharacterData[] aEnemyData = EnemyManager.GetCharacters();

		for (int i = 0; i < aEnemyData.Length; ++i)
		{
			if ( aEnemyData[i].m_bNullCharacter ) { continue; }
			if ( !aEnemyData[i].m_bIsAlive) { continue; }

			int nCharaX = aEnemyData[i].m_cCharacter.m_cAddress.x;
			int nCharaZ = aEnemyData[i].m_cCharacter.m_cAddress.y;

			if (nCharaX == nX && nCharaZ == nZ)
			{
				return true;
			}
		}

		return false;
	}
	public static EOBJECT_TYPE GetRespawnBoxObjectType(Chara.ECHARACTER_SKIN_ID eSkinID)
	{
		// Doll skins 01_n and 02_n share respawn box n for n from 1 to 8, 02_09 alone uses box 9,
		// the enemy skin has its own box, and any other skin gives eNONE.
		EOBJECT_TYPE eObjectType = EOBJECT_TYPE.eNONE;
		switch (eSkinID)
		{
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_01:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_01:
				eObjectType = EOBJECT_TYPE.eRESPAWN_BOX_001;
				break;
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_02:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_02:
				eObjectType = EOBJECT_TYPE.eRESPAWN_BOX_002;
				break;
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_03:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_03:
				eObjectType = EOBJECT_TYPE.eRESPAWN_BOX_003;
				break;
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_04:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_04:
				eObjectType = EOBJECT_TYPE.eRESPAWN_BOX_004;
				break;
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_05:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_05:
				eObjectType = EOBJECT_TYPE.eRESPAWN_BOX_005;
				break;
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_06:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_06:
				eObjectType = EOBJECT_TYPE.eRESPAWN_BOX_006;
				break;
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_07:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_07:
				eObjectType = EOBJECT_TYPE.eRESPAWN_BOX_007;
				break;
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_08:
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_08:
				eObjectType = EOBJECT_TYPE.eRESPAWN_BOX_008;
				break;
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_09:
				eObjectType = EOBJECT_TYPE.eRESPAWN_BOX_009;
				break;
			case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_ENEMY_01:
				eObjectType = EOBJECT_TYPE.eENEMY_RESPAWN_BOX_001;
				break;
		}

		return eObjectType;
	}

	/// <summary>
	/// Appends to the caller's list without clearing it; an enemy counts as active when its slot is
	/// not null and IsDead is false, a different test from the m_bIsAlive flag that ExistCharacter
	/// reads.
	/// </summary>
	public static void GetActiveEnemyData(ref List<EnemyManager.EnemyCharacterData> aEnemyData)
	{
		EnemyManager.EnemyCharacterData[] aEnemyDatas = EnemyManager.GetCharacters();

		for (int i = 0; i < aEnemyDatas.Length; ++i)
		{
			if (aEnemyDatas[i].m_bNullCharacter) { continue; }
			if (aEnemyDatas[i].m_cCharacter.IsDead()) { continue; }

			aEnemyData.Add(aEnemyDatas[i]);
		}
	}

}

public static class CharaParamDefine
{
	/// <summary>
	/// The minimum fields have no initializer, so they hold 0; the maximums are 10.
	/// </summary>
	public static readonly float s_MinSpeed;
	public static readonly int   s_MinCharaAttack;
	public static readonly int   s_MinCubeAttack;

	public static readonly float s_MaxSpeed     = 10.0f;
	public static readonly int   s_MaxCharaAttack = 10;
	public static readonly int   s_MaxCubeAttack = 10;
}
