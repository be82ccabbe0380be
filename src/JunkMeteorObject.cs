/*
 * Drops a meteor from height 20 onto the grid, about two cells toward +z from the grid center.
 * Initialize places it, starts the effects and the fall-distance coroutine, and marks a 6 by 6
 * area of tiles. Update accelerates it downward while in eFALL. Once it reaches y <= 0 it switches
 * to eDESTROY. On the next frame it destroys the cubes in that area and spawns junk. It also
 * damages every live, non-ultimate player or enemy standing in the area, restores the tiles,
 * starts the cube fall, notifies the AI and resets itself.
 */
using UnityEngine;

public class JunkMeteorObject : BaseObject 
{
	/// <summary>
	/// The loops run from -DESTROY_SIZE to DESTROY_SIZE - 1, so a value of 3 covers offsets -3..2,
	/// which is 36 cells.
	/// </summary>
	public const int DESTROY_SIZE = 3;			// キューブ破壊サイズ
	private const float TILE_FLASH_TIME = 0.5f;
	private enum ESTATE
	{
		eNONE = 0,
		eFALL,		// 落下中
		eDESTROY,	// 消滅中
	}

	private int     		m_nEffectHandle = -1;		// エフェクトハンドル
	private int				m_nEffectFallNotifyHandle = -1;
	private ESTATE  		m_eState = ESTATE.eNONE;
	private SelroZa.CubeInfo	m_cSelfCubeInfo = null;

	private float			m_fVelocityY = 0.0f;
	// 初期化処理
	public override void Initialize ()
	{
		// 有効化
		m_bIsAliveFlag = true;
		// 自身のキューブデータを取得
		m_cSelfCubeInfo = StageManager.GetCubeData (Stage.ECUBE_ID.eID_JUNK_METEOR);
		// 生成場所の指定
		int nPosX = BattleUtility.RoundToInt(TileManager.s_TileNum_X / 2.0f);		
		// With 16 tiles on an axis, half is 8; z then gets a further +2.
		int nPosZ = BattleUtility.RoundToInt(TileManager.s_TileNum_Z / 2.0f);

		// 大き目に作られているのでさらにカメラ側に寄せる
		nPosZ += 2;

		transform.localPosition = new Vector3 (nPosX, 20.0f, nPosZ);

		// 落下速度の初期化
		m_fVelocityY = 0.0f;

		// エフェクトハンドルを全て止める
		EffectManager.StopEffect (ref m_nEffectHandle);
		EffectManager.StopEffect (ref m_nEffectFallNotifyHandle);

		// エフェクト生成
		Transform cAttachTransform = transform;
		Vector3 vOffset = GlobalParam.vZero;
		Quaternion qRotation = GlobalParam.qIdentity;
		m_nEffectHandle = EffectManager.PlayEffect (Effect.EEFFECTID.eID_APPEAL_JUNK_METEOR, ref cAttachTransform, ref vOffset, ref qRotation ,Effect.EEFFECTATTACH.eID_FULL, true, true);
		// 親が回ってても正しい大きさにするように
		EffectManager.EffectData cEffParam = EffectManager.GetEffectData (ref m_nEffectHandle);
		// The effect scale is reset to one after attaching to the meteor transform.
		cEffParam.m_cTransform.localScale = GlobalParam.vOne;

		Vector3 vPlayPos = new Vector3(nPosX
			,-0.45f
			,nPosZ);

		// The fall-notice effect plays just below the floor at the landing cell.
		m_nEffectFallNotifyHandle = EffectManager.PlayEffect (Effect.EEFFECTID.eID_JUNK_METEOR_FALL_WALL, ref vPlayPos, true, true);

		// そもそも落ちる場所がないとこに出る可能性を考え先に実装しておく
		StartCoroutine (TileManager.UpdateJunkMeteor_FallDistTile (this));

		// 落下中へ
		m_eState = ESTATE.eFALL;


		// Each tile's current type is saved before it is marked as a meteor landing tile; the
		// destroy step calls ResetTileType on the same cells.
		for (int i = -DESTROY_SIZE; i < DESTROY_SIZE; i++) {
			for (int j = -DESTROY_SIZE; j < DESTROY_SIZE; j++) {
				int nCubeX = BattleUtility.RoundToInt (m_cSelfTransform.localPosition.x) + i;
				int nCubeY = BattleUtility.RoundToInt (m_cSelfTransform.localPosition.z) + j;
				TileObject cTile = TileManager.GetTileObject (nCubeX, nCubeY);
				if (cTile != null) 
				{
					cTile.SetBeforeTileType (cTile.GetTileType ());
					cTile.SetTileType (TileObject.ETILE_TYPE.eMETEORJUNK_FALL);
				}
			}

		}

	}

	private void Update ()
	{
		switch (m_eState) 
		{
		case ESTATE.eFALL:
			{
				// Acceleration maps fall_speed 0..100 to 0.01..10; for example, 50 gives about
				// 5.0. Lerp clamps, so values above 100 stay at 10.
				float fFallAcceleration = Mathf.Lerp (0.01f, 10.0f, m_cSelfCubeInfo.fall_speed / 100.0f);
				m_fVelocityY += fFallAcceleration * GlobalParam.s_DeltaTime;

				// Velocity accumulates each frame, so the drop speeds up from rest at height 20.
				Vector3 vMove = -GlobalParam.vUp * m_fVelocityY * GlobalParam.s_DeltaTime;
				transform.localPosition += vMove;
				if (transform.localPosition.y <= 0.0f) 
				{
					// The impact work runs on the next Update, not in this frame.
					m_eState = ESTATE.eDESTROY;
				}
			}
			break;
		case ESTATE.eDESTROY:
			{
				// カメラ 振動
				CameraManager.PlayBattleCameraShake();
				SoundManager.PlaySE (SoundLabel.ESEID.eID_SND_SE_JUNK_METEOR_BOMB);

				// エフェクトとサウンド
				Vector3 vPlayPos = m_cSelfTransform.localPosition;
				EffectManager.PlayEffect ( Effect.EEFFECTID.eID_APPEAL_JUNK_METEOR_02, ref vPlayPos ,true, true );


				// ジャンク作成
				Vector3 vSpawnPos = m_cSelfTransform.localPosition;
				int nCreateJunkNum = JunkManager.GetCreateJunkNum (m_cSelfCubeInfo);
				// A junk type is drawn separately for each spawn, and all spawns share the landing
				// position.
				for (int i = 0; i < nCreateJunkNum; ++i) 
				{
					EOBJECT_TYPE eLotteryJunk = JunkManager.GetLotteryJunkObjectType_Meteor (m_cSelfCubeInfo);
					JunkManager.CreateJunk ( eLotteryJunk, ref vSpawnPos
						, m_cSelfCubeInfo.junk_min_power
						, m_cSelfCubeInfo.junk_max_power
						, m_cSelfCubeInfo.junk_up_min_power
						, m_cSelfCubeInfo.junk_up_max_power
					);
				}

				// プレー時限定: 超絶レアジャンクボーナス
				if ((int)BattleManager.GetBattleMode () == 0) 
				{
					// レアが出る可能性がないなら何もしない
					Stage.EJUMK_ID rareJunkID = JunkManager.GetLotteryRareJunkID (m_cSelfCubeInfo);
					if (rareJunkID != Stage.EJUMK_ID.eID_NULL) {
						JunkManager.CreateRareJunk (rareJunkID, ref vSpawnPos);
					}
				}

				PlayerManager.PlayerCharacterData[] aPlayer = PlayerManager.GetCharacters ();
				for (int nCubePosY = -DESTROY_SIZE; nCubePosY < DESTROY_SIZE; nCubePosY++)
				{
					for (int nCubePosX = -DESTROY_SIZE; nCubePosX < DESTROY_SIZE; nCubePosX++)
					{

						int nPosX = BattleUtility.RoundToInt(m_cSelfTransform.localPosition.x) + nCubePosX;
						int nPosZ = BattleUtility.RoundToInt(m_cSelfTransform.localPosition.z) + nCubePosY;

						// ブロックの破棄
						NormalCube cCube = TileManager.GetNormalCube (nPosX, nPosZ);
						if (cCube != null) {
							// An endurance special cube is flagged for forced destruction before
							// DestroyCube is called.
							if (cCube.GetCreateCubeID () == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE) 
							{
								MyBlock cMyBlock = cCube as MyBlock;
								cMyBlock.SetForceDestroy ();
							}
							cCube.DestroyCube (true);
						}

						// キャラクターのダメージ処理
						for (int i = 0; i < aPlayer.Length; i++) 
						{
							// Players who are null, dead or have m_bUltimateFlag set are skipped.
							if (aPlayer [i].m_bNullCharacter) {
								continue;
							}
							if (aPlayer [i].m_cCharacter.IsDead ()) {
								continue;
							}
							if (aPlayer [i].m_cCharacter.m_bUltimateFlag) {
								continue;
							}
							if ( aPlayer [i].m_cCharacter.m_cAddress.x == nPosX && aPlayer [i].m_cCharacter.m_cAddress.y == nPosZ )
							{
								aPlayer [i].m_cCharacter.OnHitJunkMeteor ();
							}
						}

						// タイル状態を戻す
						TileObject cTile = TileManager.GetTileObject (nPosX, nPosZ);
						if(cTile != null)
						{
							cTile.ResetTileType ();
						}

					}
				}


				// 敵キャラクターのダメージ処理
				EnemyManager.EnemyCharacterData[] aEnemyData = EnemyManager.GetCharacters ();
				// Enemies are checked over the same 6 by 6 offsets in a separate pass.
				for (int nCubePosY = -DESTROY_SIZE; nCubePosY < DESTROY_SIZE; nCubePosY++)
				{
					for (int nCubePosX = -DESTROY_SIZE; nCubePosX < DESTROY_SIZE; nCubePosX++)
					{

						int nPosX = Mathf.RoundToInt (m_cSelfTransform.localPosition.x) + nCubePosX;
						int nPosZ = Mathf.RoundToInt (m_cSelfTransform.localPosition.z) + nCubePosY;


						for (int i = 0; i < aEnemyData.Length; i++) {
							if (aEnemyData [i].m_bNullCharacter) {
								continue;
							}
							if (aEnemyData [i].m_cCharacter.IsDead ()) {
								continue;
							}
							if (aEnemyData [i].m_cCharacter.m_bUltimateFlag) {
								continue;
							}
							if ( aEnemyData [i].m_cCharacter.m_cAddress.x == nPosX && aEnemyData [i].m_cCharacter.m_cAddress.y == nPosZ )
							{
								aEnemyData [i].m_cCharacter.OnHitJunkMeteor ();
							}
						}

					}
				}


				// 落下処理開始
				TileManager.StartFallCube();

				// AI判定
				AIManager.OnClashingJunkMeteor ();
				// 消去
				Reset();
			}
			break;
		}
	}

	public override void Reset ()
	{
		// The base reset runs first; the meteor is then moved away, its effects are stopped and
		// the state goes to eNONE so Update does nothing.
		base.Reset ();
		
		m_cSelfTransform.localPosition = GlobalParam.s_vDisablePos3;

		EffectManager.StopEffect (ref m_nEffectHandle);
		EffectManager.StopEffect (ref m_nEffectFallNotifyHandle);
		m_bIsAliveFlag = false;
		m_eState = ESTATE.eNONE;
	}

	public void ForceStop()
	{
		// Only the state is cleared, which halts Update; the position, effects and alive flag stay
		// as they are.
		m_eState = ESTATE.eNONE;
	}
}
