/*
 * Builds and tears down the battle grid and answers cell queries about it, through the singleton
 * ManagerBase<TileManager>.Instance. Create reads a FieldCreatorGameData table of integer codes
 * and, cell by cell, registers tiles from the tile root's children and places characters, pooled
 * cubes, item panels, shops, territories and respawn points; DestroyField resets and returns the
 * pooled objects. Once creation sets m_bUpdateSearchObject, LateUpdate rebuilds a per-cell table
 * of object kinds that metal-cube and search queries read. Coroutines drop cubes behind flashing
 * warning tiles and narrow the stage with metal cubes, and StopFallCube halts them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq; // 配列に対する拡張メソッドの実装

/// <summary>
/// Most static members reach the singleton through ManagerBase&lt;TileManager&gt;.Instance and
/// index its arrays directly, so they expect Create to have run; only some of them check IsInstance
/// first.
/// </summary>
public class TileManager : ManagerBase<TileManager>
{
	// プロパティ

	[SerializeField]
	private Transform m_cJunkMeteorTileShadowTrans;

	/// <summary>
	/// The junk meteor shadow is parked at GlobalParam.s_vDisablePos3 on wake; DestroyField,
	/// ResetTileObjectState and the end of UpdateJunkMeteor_FallDistTile park it the same way.
	/// </summary>
	protected override void DoAwake()
	{
		m_cJunkMeteorTileShadowTrans.localPosition = GlobalParam.s_vDisablePos3;
	}

	// 計算負荷低減用
	public static int s_TileNum_X = 0;
	/// <summary>
	/// Grid size shared by the static queries: X is the number of rows in the field table and Z the
	/// length of its first row. Both creation paths set them and DestroyField puts them back to
	/// zero, which empties the LateUpdate loops and makes GetSearchObjectID report eNOT_OBJECT for
	/// every cell.
	/// </summary>
	public static int s_TileNum_Z = 0;

	// 生成最大数
	private const int MAX_CREATE_BLOCK_COUNT = 256;

	// ギミック系生成最大数
	private const int MAX_ITEM_COUNT = 32;

	private const int MAX_CUBE_COUNT = 256;

	// Maxキャラ数
	private const int MAX_CHARACTER_COUNT = 20;

	// タイル情報
	private TileObject[][] m_aTileObjects;

	// 金属ブロック情報
	private static List<Item_Teleport> s_lstTempTeleport = new List<Item_Teleport>(32);
	/// <summary>
	/// Scratch lists returned by query methods. Each call clears its list before filling it, so a
	/// result stays valid only until the next call that uses the same list; a caller that needs to
	/// keep one must copy it.
	/// </summary>
	private static List<ItemObject> s_lstTempItemObjects = new List<ItemObject>(32);
	/// <summary>
	/// Shared by all three GetNormalCubes overloads.
	/// </summary>
	private static List<NormalCube> s_lstTempNormalCubes = new List<NormalCube>(256);
	private static List<MetalObject> s_lstTempMetalCubes = new List<MetalObject>(256);
	/// <summary>
	/// Shared by StartFallEnemy, both GetCharacters overloads and GetFrontOfCharacter, so calling
	/// one of them wipes what another returned.
	/// </summary>
	private static List<Character> s_lstTempCharacters= new List<Character>(20);
	/// <summary>
	/// Sized to the metal cube pool count in Create_Inner. Slots 0 to m_nMetalCubeCount - 1 hold
	/// cubes placed from the table or by stage narrowing; the rest are idle pooled cubes whose
	/// address is set to 99999, so address comparisons against grid cells skip them.
	/// </summary>
	private MetalObject[] m_lstMetalObjects;
	/// <summary>
	/// Index of the next metal slot to hand out; SetMetalObject and StageNarrow_Inner write to
	/// m_lstMetalObjects at this index and then increment it.
	/// </summary>
	private int m_nMetalCubeCount = 0;

	// ブロック情報
	private NormalCube[] m_lstNormalCubeList;
	/// <summary>
	/// Normal cubes outside the fixed array: those made by players through CreateCubeObject, by
	/// GetNewCube and by SetNormalCube. Every normal-cube query searches this list after
	/// m_lstNormalCubeList.
	/// </summary>
	private List<NormalCube> m_lstCreateCubeList = new List<NormalCube>(256);
	/// <summary>
	/// Number of table-placed cubes in m_lstNormalCubeList; Create_Inner fills the slots from this
	/// index to the array's end with idle pooled cubes.
	/// </summary>
	private int m_nNormalCubeCount = 0;

	// アイテム情報(Status系のものは別管理)
	private List<ItemObject> m_lstItemPanelList = new List<ItemObject>(32);
	/// <summary>
	/// CanCreateItemStatusUp compares this list's count with the stage's item_max_num, and
	/// CreateUltimateDisk scans it for a disk already present.
	/// </summary>
	private List<ItemObject> m_lstItemStatusUpList = new List<ItemObject>(32);

	// ショップアイテム情報
	private List<ItemShop> m_lstItemShopList = new List<ItemShop>(32);

	// 侵攻地情報
	private List<Territory> m_lstTerritoryList = new List<Territory>();

	// 隕石を降らせるマス
	private List<FieldAddress> m_lstRareJunkFallList = new List<FieldAddress>();

	// キャラクターの復活座標のリスト
	private Dictionary<ECHARACTER_NO, RespawnData> m_dicRespawnDatas = new Dictionary<ECHARACTER_NO, RespawnData>();
	/// <summary>
	/// Copy of the m_dicRespawnDatas values, rebuilt at the end of both creation paths. Rush mode
	/// picks entries from it at random in GetRespawnData instead of looking them up by character
	/// number.
	/// </summary>
	private RespawnData[] m_aRespawnDataArray;

	// キャラクター復活座標情報(現在セットできる数は最大数値のみ)
	private FieldAddress[] m_aRespawnAddress = new FieldAddress [16];

	// プレイヤー開始地点
	private FieldAddress[] m_aPlayerStartPoints = new FieldAddress[4];

	// 浮かぶ高さ
	private int m_TileHorn = 4;

	// マスの倍率
	private float m_fTileRaito;

	// マスのルート(TILEルート)
	private GameObject m_cTileRoot;

	// Container以下のルート情報
	private GameObject m_cContainberRoot;

	// ノーマルキューブのルート情報
	private GameObject m_cNormalCubeRoot;

	// アイテムのルート情報
	private GameObject m_cItemRoot;

	// キューブ生成感覚
	private float m_nCreateInterval;

	// ジャンクメテオ
	private JunkMeteorObject m_cJunkMeteorObject;

	// キューブを生成開始するコルーチン
	private Coroutine m_cCreateFallCubeCorutine;

	// ステージ縮小開始コルーチン
	private Coroutine m_cStageNarrowCorutine;

	// 落下キューブ数制御するコルーチン
	private Coroutine m_cStartFallCubeCountCorutine;

	// 検索対象のオブジェクト情報(探知計算用)
	private ESEARCH_OBJECT_ID[,] m_aSearchObjectTable;

	// 必殺ブロック
	private HissatsuBlock m_cHissatsuBlock;

	// 更新フラグON
	private bool m_bUpdateSearchObject;

	[SerializeField]
	private GameObject[]		m_aTileDesignList			= new GameObject[2];

	// パブリックメソッド

	public override EMANAGER_TYPE ManagerType()
	{
		return EMANAGER_TYPE.eTILE;
	}

	public static void Initialize()
	{
	}

	/// <summary>
	/// Links a warning-flash coroutine to the index of the cube slot it drives, so StopFallCube can
	/// stop the coroutine and reset or destroy that exact cube.
	/// </summary>
	private class FallCubeFlashData
	{
		public Coroutine m_cCoroutine;
		public int m_nIndex;
	}

	/// <summary>
	/// Entries are added when a cube's warning starts and removed by the warning coroutine itself
	/// once the cube stops falling; StopFallCube(true) stops whatever is still listed and clears
	/// both lists.
	/// </summary>
	private List<FallCubeFlashData> m_lstFallCubeFlashPlayList = new List<FallCubeFlashData>(256);
	private List<FallCubeFlashData> m_lstFallMetalCubeFlashPlayList = new List<FallCubeFlashData>(256);

	/// <summary>
	/// Refreshes cube addresses and then rebuilds m_aSearchObjectTable once per frame, after the
	/// Update calls, so table reads in the next frame see this frame's positions.
	/// </summary>
	private void LateUpdate()
	{
		// Work runs only when the field has been created (the flag is set at the end of
		// Create_Inner and cleared by DestroyField) or a tutorial is playing; in every other case
		// the method returns here.
		bool bFlag = true;

		if (m_bUpdateSearchObject)
		{
			bFlag = false;
		}

		if (TutorialManager.IsPlaying())
		{
			bFlag = false; // チュートリアル処理中
		}

		if (bFlag)
		{
			return;
		}

		// ブロック位置移動
		if (s_TileNum_X > 0 && s_TileNum_Z > 0)
		{
			// Refreshing addresses here lets ExistNormalCubeObject_Inner, used below, read each
			// stored address without refreshing it again.
			for (int i = 0; i < m_lstNormalCubeList.Length; i++)
			{
				if(m_lstNormalCubeList[i].m_bIsAliveFlag)
				{
					m_lstNormalCubeList[i].UpdateFieldAddress();
				}
			}

			for (int i = 0; i < m_lstCreateCubeList.Count; i++)
			{
				if (m_lstCreateCubeList[i].m_bIsAliveFlag)
				{
					m_lstCreateCubeList[i].UpdateFieldAddress();
				}
			}

		}

		// オブジェクト探知計算
		for (int nX = 0; nX < s_TileNum_X; nX++)
		{
			for (int nZ = 0; nZ < s_TileNum_Z; nZ++)
			{
				// Each cell gets one ID, from the first check that matches in this order: metal
				// cube, respawn box, normal cube, player, enemy, event character, status item,
				// shop, gimmick panel, then tile. For example a cell holding both a metal cube and
				// a player is stored as eMETALCUBE, so code reading the table cannot see the
				// player there.
				if (ExistMetalCubeObject_Inner(nX, nZ))
				{
					m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eMETALCUBE;
				}
				else if (null != GetResponseBox(nX, nZ)) // 復活ボックス上にいる
				{
					m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eRESPAWN_BOX;
				}
				else if (ExistNormalCubeObject_Inner(nX, nZ))
				{
					m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eNORMALCUBE;
				}
				else if (PlayerManager.GetPlayerCharacter(nX, nZ).Count > 0)
				{
					m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.ePLAYER;
				}
				else if (EnemyManager.GetEnemyCharacter(nX, nZ).Count > 0)
				{
					m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eENEMY;
				}
				else if (ExistEventCharacter(nX, nZ))
				{
					m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eEVENT_CHARA;
				}
				else if (ExistItemStatusObject(nX, nZ))
				{
					m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eITEM;
				}
				else if (ExistItemShopObject(nX, nZ))
				{
					m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eSHOP;
				}
				else
				{
					// Only the first panel registered at the cell is examined. A listed panel ID
					// stores its own kind and continue moves on to the next Z cell, skipping the
					// tile check; a panel with any other ID falls through to the tile
					// classification below.
					var item = GetGimmickPanelObject(nX, nZ);

					if (null != item)
					{
						switch (item.GetItemID())
						{
							case Item.EITEM_ID.eID_ARROW_PANEL_UP:
							case Item.EITEM_ID.eID_ARROW_PANEL_DOWN:
							case Item.EITEM_ID.eID_ARROW_PANEL_LEFT:
							case Item.EITEM_ID.eID_ARROW_PANEL_RIGHT:
								m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eARROW_PANEL;
								continue;
							case Item.EITEM_ID.eID_LOST_PANEL:
								m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eLOST_PANEL;
								continue;
							case Item.EITEM_ID.eID_DECELERATION_PANEL:
								m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eDEC_PANEL;
								continue;
							case Item.EITEM_ID.eID_BOMB_PANEL:
								m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eBOMB_PANEL;
								continue;
							case Item.EITEM_ID.eID_TELEPORT_PANEL:
								m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eTELEPORT_PANEL;
								continue;
						}
					}

					// A tile flagged eMETEORJUNK_FALL is stored as eTILE_WARNING, any other tile
					// as eTILE, and a cell without a registered tile as eNOT_OBJECT.
					var tile = GetTileObject(nX, nZ);

					if (null != tile)
					{
						if (tile.GetTileType() == TileObject.ETILE_TYPE.eMETEORJUNK_FALL)
						{
							m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eTILE_WARNING;
						}
						else
						{
							m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eTILE;
						}
					}
					else
					{
						m_aSearchObjectTable[nX, nZ] = ESEARCH_OBJECT_ID.eNOT_OBJECT;
					}
				}
			}
		}
	}

	// バトルフィーバーの時間経過通知処理
	public override void OnBattleFerverTimeNotify()
	{
		// サドンデス時間ならステージ縮小
		if (BattleManager.IsSuddenDeath())
		{
			// StartStageNarrow calls StopFallCube(true) itself, so periodic and guerrilla drops
			// end before narrowing begins; StageNarrow_Inner restarts periodic drops when it
			// finishes.
			StartStageNarrow();
		}
	}


	// タイプ終了通知
	public override void OnFinishBattleNotify()
	{
		// Stops the meteor and every cube still falling, then StopFallCube(true) ends the drop
		// coroutines and resets the cubes whose warnings were running. The field arrays must
		// exist, since their Length is read without a null check.
		if (null != m_cJunkMeteorObject)
		{
			m_cJunkMeteorObject.ForceStop();
		}

		// 全キューブの強制落下停止
		for(int i=0;i<m_lstNormalCubeList.Length;i++)
		{
			if (m_lstNormalCubeList[i].m_bFallFlag)
			{
				m_lstNormalCubeList[i].StopFall();
			}
		}

		// 金属ブロックの強制落下の停止
		for (int i = 0; i < m_lstMetalObjects.Length; i++)
		{
			if (m_lstMetalObjects[i].IsFall())
			{
				m_lstMetalObjects[i].StopFall();
			}
		}

		// 同時破裂を止める
		StopFallCube(true);
	}

	// フィールド生成
	public static void Create(FieldCreatorGameData cData)
	{
		// Does nothing when no instance exists, so a missing manager is ignored rather than
		// throwing.
		if (IsInstance == true)
		{
			ManagerBase<TileManager>.Instance.Create_Inner(cData);
		}
	}

	// 次のラッシュステージを生成
	public static void CreateNextRushStage(FieldCreatorGameData cData)
	{
		if (IsInstance)
		{
			ManagerBase<TileManager>.Instance.CreateNextRushStage_Inner(cData);
		}
	}

	// フィールド生成後の後処理
	public static void OnCompleteCreatedField()
	{
		// Needs every teleport and territory already registered, so it runs after the whole table
		// has been placed; Create_Inner calls it just before switching on search updates.
		var instance = ManagerBase<TileManager>.Instance;

		// テレポートの情報をリンクする
		var teleports = GetTeleports();

		// Fresh lists are used because GetTeleports returns the shared static list, which its next
		// call would clear.
		List<Item_Teleport> lstTypeA = new List<Item_Teleport>();
		List<Item_Teleport> lstTypeB = new List<Item_Teleport>();

		// TypeA
		for (int i = 0; i < teleports.Count; ++i)
		{
			if (teleports[i].GetTeleType() == Item_Teleport.ETYPE.eTYPE_A)
			{
				lstTypeA.Add(teleports[i]);
			}
			else if (teleports[i].GetTeleType() == Item_Teleport.ETYPE.eTYPE_B)
			{
				lstTypeB.Add(teleports[i]);
			}
		}

		// A pair is linked only when exactly two teleports of a type exist. For example with two
		// type A and three type B panels, the A panels point at each other and play their idle
		// effect, while none of the B panels is linked or animated.
		if (lstTypeA.Count == 2)
		{
			lstTypeA[0].SetPair_Teleport(lstTypeA[1]);
			lstTypeA[1].SetPair_Teleport(lstTypeA[0]);
			lstTypeA[0].PlayIdleEffect();
			lstTypeA[1].PlayIdleEffect();
		}

		if (lstTypeB.Count == 2)
		{
			lstTypeB[0].SetPair_Teleport(lstTypeB[1]);
			lstTypeB[1].SetPair_Teleport(lstTypeB[0]);
			lstTypeB[0].PlayIdleEffect();
			lstTypeB[1].PlayIdleEffect();
		}

		// 陣取りのキャラクター位置を指定
		for (int i = 0; i < instance.m_lstTerritoryList.Count; ++i)
		{
			// SetCharacter runs here, after every character from the table has been created.
			instance.m_lstTerritoryList[i].SetCharacter();
		}

		// ミッション専用ロジック
		if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
		{
			// In mission mode the team B territory is seeded with the mission's
			// enemy_territory_point and the same value is sent to the UI, so the display starts in
			// step; without a team B territory nothing happens.
			var territory = GetTerritory((int)GameDefine.ETEAM_TYPE.eTEAM_B);

			if (territory != null)
			{
				var point = MissionManager.GetCurrentMissionInfo().enemy_territory_point;
				territory.AddPoint(point);

				UIUtility.SendInitTerritoryPoint(point, (int)GameDefine.ETEAM_TYPE.eTEAM_B);
			}
		}
	}

	// フィールド生成
	private void CreateNextRushStage_Inner(FieldCreatorGameData cData)
	{
		// TileNum_X,Zをセット
		s_TileNum_X = cData.m_aFieldTable.Length;
		// Builds the next rush stage on the existing tile array instead of reading the tile root
		// again. The sizes come from the new table, but GetTileObject returns null for any cell
		// outside the array that Create_Inner built, so such cells are skipped here.
		s_TileNum_Z = cData.m_aFieldTable[0].m_aColumnIdList.Length;

		// ここで一旦全てのタイルを設置が完了してるように強制的に設定しておく
		for (int nX = 0; nX < s_TileNum_X; ++nX)
		{
			for (int nZ = 0; nZ < s_TileNum_Z; ++nZ)
			{
				// タイルの設置ステータスを”設置完了”にしておく必要がある
				TileObject oTile = GetTileObject(nX, nZ);

				if (null != oTile)
				{
					// SetTileObject re-runs each tile's Initialize, resetting existing tiles
					// before the new stage's codes mark some of them again.
					SetTileObject(nX, nZ, oTile);
				}
			}
		}

		// In this path cube slots are chosen by StartFallMetalCube and StartFallCube, which search
		// for a free cube, so these counters only tally the table cells of each code.
		// StageNarrow_Inner later uses m_nMetalCubeCount as its next slot index.
		m_nMetalCubeCount = 0;
		m_nNormalCubeCount = 0;

		// 復活座標リスト削除
		m_dicRespawnDatas.Clear();

		// フィールドから生成できるリストを取得
		Vector3 vVec = new Vector3();
		Transform oTra = null;
		GameObject oObj = null;

		for (int nX = 0; nX < s_TileNum_X; ++nX)
		{
			for (int nZ = 0; nZ < s_TileNum_Z; ++nZ)
			{
				vVec.x = nX;
				vVec.z = nZ;
				// Unlike Create_Inner, cubes here drop from above behind a warning flash instead
				// of standing in place, and players, enemies, shops and territories are not
				// created. Arrow, bomb and deceleration panels also get a 3 second wait before
				// they can be used.
				switch (cData.m_aFieldTable[nX].m_aColumnIdList[nZ])
				{
					// メタルキューブ生成
					case 5:
					{
						StartFallMetalCube(nX, nZ);
						m_nMetalCubeCount++;
					}
					break;
					// ノーマルキューブ生成
					case 6:
					{
						StartFallCube(nX, nZ);
						m_nNormalCubeCount++;
					}
					break;
					// 30～35は復活地点

					case 30:
					{
						// The respawn dictionary was cleared above, so each enemy number gets the
						// first cell with its code in this scan (X ascending, then Z), replacing
						// the previous stage's point.
						SetRespawnPos(nX, nZ, ECHARACTER_NO.eENEMY_01); // ポジション設定
					}
					break;

					case 31:
					{
						SetRespawnPos(nX, nZ, ECHARACTER_NO.eENEMY_02); // ポジション設定
					}
					break;

					case 32:
					{
						SetRespawnPos(nX, nZ, ECHARACTER_NO.eENEMY_03); // ポジション設定
					}
					break;

					case 33:
					{
						SetRespawnPos(nX, nZ, ECHARACTER_NO.eENEMY_04); // ポジション設定
					}
					break;

					case 34:
					{
						SetRespawnPos(nX, nZ, ECHARACTER_NO.eRUSH_ENEMY_MIN); // ポジション設定
					}
					break;

					case 35:
					{
						SetRespawnPos(nX, nZ, ECHARACTER_NO.eENEMY_06); // ポジション設定
					}
					break;

					case 7: // 上方向アロー
					{
						// Panels sit at y = -0.47 under the item root; the position and activation
						// are applied after the switch through oObj.
						vVec.y = -0.47f;

						oTra = m_cItemRoot.transform;
						oObj = ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_ARROW, oTra);

						Item_Arrow oRigidObj = oObj.GetComponent<Item_Arrow>();
						if (null != oRigidObj)
						{
							oRigidObj.SetDirection(EMOVE_DIRECTION.eTOP);
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.OnItemCreate(null);
							oRigidObj.SetCanUseIntervalTime(3.0f); // 使用可能までの時間をセット
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;

					case 8: // 下向きアロー
					{
						vVec.y = -0.47f;

						oTra = m_cItemRoot.transform;
						oObj = ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_ARROW, oTra);

						Item_Arrow oRigidObj = oObj.GetComponent<Item_Arrow>();
						if (null != oRigidObj)
						{
							oRigidObj.SetDirection(EMOVE_DIRECTION.eMIN);
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.OnItemCreate(null);
							oRigidObj.SetCanUseIntervalTime(3.0f); // 使用可能までの時間をセット
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;

					case 9: // 左向きアロー
					{
						vVec.y = -0.47f;

						oTra = m_cItemRoot.transform;
						oObj = ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_ARROW, oTra);

						Item_Arrow oRigidObj = oObj.GetComponent<Item_Arrow>();
						if (null != oRigidObj)
						{
							oRigidObj.SetDirection(EMOVE_DIRECTION.eLEFT);
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.OnItemCreate(null);
							oRigidObj.SetCanUseIntervalTime(3.0f); // 使用可能までの時間をセット
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;
					case 10: // 右向きアロー
					{
						vVec.y = -0.47f;
						oTra = m_cItemRoot.transform;
						oObj = ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_ARROW, oTra);

						Item_Arrow oRigidObj = oObj.GetComponent<Item_Arrow>();
						if (null != oRigidObj)
						{
							oRigidObj.SetDirection(EMOVE_DIRECTION.eBOTTOM);
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.OnItemCreate(null);
							oRigidObj.SetCanUseIntervalTime(3.0f); // 使用可能までの時間をセット
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;

					// 追加gimmick 
					case 15:// 爆弾
					{
						vVec.y = -0.47f;
						oTra = m_cItemRoot.transform;
						oObj = ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_BOMB, oTra);

						Item_Bomb oRigidObj = oObj.GetComponent<Item_Bomb>();
						// Comparing a Unity object with true uses its implicit bool conversion,
						// which is false for a missing or destroyed component.
						if (true == oRigidObj)
						{
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.OnItemCreate(null);
							oRigidObj.SetCanUseIntervalTime(3.0f); // 使用可能までの時間をセット
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;

					case 16:// 減速
					{
						vVec.y = -0.47f;
						oTra = m_cItemRoot.transform;
						oObj = ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_DECELERATION, oTra);

						Item_Deceleration oRigidObj = oObj.GetComponent<Item_Deceleration>();
						if (true == oRigidObj)
						{
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.OnItemCreate(null);
							oRigidObj.SetCanUseIntervalTime(3.0f); // 使用可能までの時間をセット
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;

					case 19: // 落ちるブロックが貫通するブロック
					{
						// Code 19 flags the tile eNOT_CUBE_FALL, which the random drop searches
						// skip, and also places a standing normal cube on it through
						// SetNormalCubeObject.
						TileObject oTileObject = GetTileObject((int)vVec.x, (int)vVec.z);

						// フィールドの先頭が生成されていない場合は当たり判定が無く落下してしまう
						if (null != oTileObject)
						{
							oTileObject.SetTileType(TileObject.ETILE_TYPE.eNOT_CUBE_FALL);
						}

						oTra = m_cNormalCubeRoot.transform;
						oObj = ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eNORMAL_CUBE, oTra);

						NormalCube oRigidObj = oObj.GetComponent<NormalCube>();
						if (null != oRigidObj)
						{
							SetNormalCubeObject(nX, nZ, ref oRigidObj);
						}
					}
					break;
				}

				// 生成完了していればフィールドに配置
				if (null != oObj)
				{
					// oObj is set only by the pool-based cases, so cells with cube drops or
					// respawn codes leave it null and skip this; clearing it keeps the next cell
					// from moving the same object.
					oObj.transform.localPosition = vVec;
					oObj.SetActive(true);
					oObj = null;
				}
			}
		}

		// 復活座標の配列をリストに再登録
		m_aRespawnDataArray = new RespawnData[m_dicRespawnDatas.Keys.Count];

		// The array follows the dictionary's enumeration order and is what rush-mode
		// GetRespawnData indexes at random.
		m_dicRespawnDatas.Values.CopyTo(m_aRespawnDataArray, 0);
	}

	// フィールド生成
	private void Create_Inner(FieldCreatorGameData cData)
	{
		// The three roots are made on the first creation and reused by later fields; each sits
		// under BattleManager's object root, and DestroyField leaves them in place.
		if (null == m_cContainberRoot)
		{
			m_cContainberRoot		= new GameObject("ContainerRoot");
			m_cNormalCubeRoot		= new GameObject("NormalCubeRoot");
			m_cItemRoot				= new GameObject("ItemRoot");
			m_cContainberRoot.transform.SetParent(BattleManager.GetObjectRoot());
			m_cNormalCubeRoot.transform.SetParent(BattleManager.GetObjectRoot());
			m_cItemRoot.transform.SetParent(BattleManager.GetObjectRoot());
		}

		GameObject oObj						= null;
		// SetTileRoot must have been called first. Its children are read as rows indexed by X and
		// their children as cells indexed by Z, so the root needs at least as many rows and cells
		// as the table; GetChild throws for an index past the child count.
		Transform oTra						= m_cTileRoot.transform;
		Vector3 vVec						= GlobalParam.vZero;
		vVec.y								= -0.5f;

		s_TileNum_X							= cData.m_aFieldTable.Length;
		// Every row is indexed with Z up to this first row's length, so all rows of the table must
		// be at least this long.
		s_TileNum_Z							= cData.m_aFieldTable[0].m_aColumnIdList.Length;

		m_aTileObjects						= new TileObject[s_TileNum_X][];

		for (int nX = 0; nX < s_TileNum_X; ++nX)
		{
			m_aTileObjects[nX]				= new TileObject[s_TileNum_Z];

			Transform oChild				= m_cTileRoot.transform.GetChild(nX);

			for (int nZ = 0; nZ < s_TileNum_Z; ++nZ)
			{
				Transform oobbChild			= oChild.GetChild(nZ);

				TileObject oTile = oobbChild.GetComponent<TileObject>();

				if (null != oTile)
				{
					SetTileObject(nX, nZ, oTile);
				}
			}
		}

		// オブジェクト探索計算テーブル作成
		m_aSearchObjectTable = new ESEARCH_OBJECT_ID[s_TileNum_X, s_TileNum_Z];

		// 金属ブロック
		m_lstMetalObjects		= new MetalObject[ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eMETAL_CUBE)];
		// The metal array takes one slot per pooled metal cube, while the normal array below is
		// sized by the stage's cube_max_num; table-placed cubes fill each array from slot 0.
		m_nMetalCubeCount		= 0;

		// ノーマルキューブ生成数をステージ毎に設定
		int cubeMaxNum			= StageManager.GetCurrentStage().cube_max_num;

		// 生成できるキューブの最大数
		m_lstNormalCubeList		= new NormalCube[cubeMaxNum];
		m_nNormalCubeCount		= 0;

		// フィールドから生成できるリストを取得
		oObj					= null;

		// Second pass over the table places objects; vVec is reused, with x, z and y reset per
		// cell so an offset from one case does not leak into the next.
		for (int nX = 0; nX < s_TileNum_X; ++nX)
		{
			vVec.x = nX;

			for (int nZ = 0; nZ < s_TileNum_Z; ++nZ)
			{
				vVec.x			= nX;
				vVec.z			= nZ;

				vVec.y			= 0.0f;

				// Characters are positioned with world coordinates and everything else with local
				// coordinates under its root, as chosen after the switch.
				bool bCharacter = false;

				switch (cData.m_aFieldTable[nX].m_aColumnIdList[nZ])
				{
					// キャラクターを起点に生成しなければならないので順番を知っておく
					case 1:
					{
						// Codes 1 to 4 create player slots 0 to 3 and record the cell as that
						// player's start point, later read by GetPlayerStartPoint; if creation
						// returns null nothing is placed or recorded.
						Character oCharacter = PlayerManager.Create(0, nX, nZ);
						if (null != oCharacter)
						{
							vVec.y = -0.5f;
							oObj = oCharacter.gameObject;
							bCharacter = true;

							SetPlayerStartPoint(nX, nZ, ECHARACTER_NO.eNO_1);
						}
					}
					break;
					case 2:
					{
						Character oCharacter = PlayerManager.Create(1, nX, nZ);
						if (null != oCharacter)
						{
							vVec.y = -0.5f;
							oObj = oCharacter.gameObject;
							bCharacter = true;

							SetPlayerStartPoint(nX, nZ, ECHARACTER_NO.eNO_2);
						}
					}
					break;
					case 3:
					{
						Character oCharacter = PlayerManager.Create(2, nX, nZ);
						if (null != oCharacter)
						{
							vVec.y = -0.5f;
							oObj = oCharacter.gameObject;
							bCharacter = true;

							SetPlayerStartPoint(nX, nZ, ECHARACTER_NO.eNO_3);
						}
					}
					break;
					case 4:
					{
						Character oCharacter = PlayerManager.Create(3, nX, nZ);
						if (null != oCharacter)
						{
							vVec.y = -0.5f;
							oObj = oCharacter.gameObject;
							bCharacter = true;

							SetPlayerStartPoint(nX, nZ, ECHARACTER_NO.eNO_4);
						}
					}
					break;

					// 初めから生成されていないとアイテム類が生成できない(どうする)
					case 5:
					{
						oTra			= m_cContainberRoot.transform;
						// Standing metal cubes come from the pool under the container root;
						// SetMetalObject marks them alive and takes the next metal slot.
						oObj			= ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eMETAL_CUBE, oTra);;

						MetalObject oRigidObj = oObj.GetComponent<MetalObject>();
						if (null != oRigidObj)
						{
							SetMetalObject(nX, nZ, oRigidObj);
						}
					}
					break;
					case 6:
					{
						oTra			= m_cNormalCubeRoot.transform;
						oObj			= ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eNORMAL_CUBE, oTra);

						NormalCube oRigidObj = oObj.GetComponent<NormalCube>();
						if (null != oRigidObj)
						{
							SetNormalCubeObject(nX, nZ, ref oRigidObj);
						}
					}
					break;
					// Itemは最低限何も持たない配置にして生成が完了したらセット
					case 7: // 上方向アロー
					{
						vVec.y			= -0.47f;

						oTra			= m_cItemRoot.transform;
						// Table-placed panels are put in the operating state and registered in the
						// panel list; they are moved and activated after the switch.
						oObj			= ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_ARROW, oTra);

						Item_Arrow oRigidObj = oObj.GetComponent<Item_Arrow>();
						if (null != oRigidObj)
						{
							oRigidObj.SetDirection(EMOVE_DIRECTION.eTOP);
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.OnItemCreate(null);
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;

					case 8: // 下向きアロー
					{
						vVec.y			= -0.47f;

						oTra			= m_cItemRoot.transform;
						oObj			= ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_ARROW, oTra);

						Item_Arrow oRigidObj = oObj.GetComponent<Item_Arrow>();
						if (null != oRigidObj)
						{
							oRigidObj.SetDirection(EMOVE_DIRECTION.eMIN);
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.OnItemCreate(null);
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;
					case 9: // 左向きアロー
					{
						vVec.y			= -0.47f;

						oTra			= m_cItemRoot.transform;
						oObj			= ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_ARROW, oTra);

						Item_Arrow oRigidObj = oObj.GetComponent<Item_Arrow>();
						if (null != oRigidObj)
						{
							oRigidObj.SetDirection(EMOVE_DIRECTION.eLEFT);
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.OnItemCreate(null);
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;
					case 10: // 右向きアロー
					{
						vVec.y			= -0.47f;

						oTra			= m_cItemRoot.transform;
						oObj			= ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_ARROW, oTra);

						Item_Arrow oRigidObj = oObj.GetComponent<Item_Arrow>();
						if (null != oRigidObj)
						{
							oRigidObj.SetDirection(EMOVE_DIRECTION.eBOTTOM);
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.OnItemCreate(null);
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;
					// 追加gimmick 
					case 11:// 進化キューブ
					{
						// フィールドには生成しない
					}
					break;
					case 12:// 特異点
					{
						// フィールドには生成しない
					}
					break;
					case 13:// ダメージエリア
					{
						// フィールドには生成しない
					}
					break;
					case 14:// 確率重力
					{
						// フィールドには生成しない
					}
					break;
					case 15:// 爆弾
					{
						vVec.y			= -0.47f;
						oTra			= m_cItemRoot.transform;
						oObj			= ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_BOMB, oTra);

						Item_Bomb oRigidObj = oObj.GetComponent<Item_Bomb>();
						if (null != oRigidObj)
						{
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.OnItemCreate(null);
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;
					case 16:// 減速
					{
						vVec.y			= -0.47f;
						oTra			= m_cItemRoot.transform;
						oObj			= ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_DECELERATION, oTra);

						Item_Deceleration oRigidObj = oObj.GetComponent<Item_Deceleration>();
						if (null != oRigidObj)
						{
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.OnItemCreate(null);
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;
					case 17:// ショップアイテム
					{
						// CreateItemShop places and registers the shop at vVec itself; assigning
						// oObj lets the shared step after the switch activate it.
						oObj = CreateItemShop(ref vVec).gameObject;
					}
					break;
					case 18:// 落ちてこないメテオ
					{
						// Code 18 only marks the tile so random drops skip it; nothing is spawned.
						TileObject oTileObject = GetTileObject((int)vVec.x, (int)vVec.z);
						if (null != oTileObject)
						{
							oTileObject.SetTileType(TileObject.ETILE_TYPE.eNOT_CUBE_FALL);
						}
					}
					break;
					case 19: // 落ちるブロックが貫通するブロック
					{
						TileObject oTileObject = GetTileObject((int)vVec.x, (int)vVec.z);
						if (null != oTileObject)
						{
							oTileObject.SetTileType(TileObject.ETILE_TYPE.eNOT_CUBE_FALL);
						}

						oTra = m_cNormalCubeRoot.transform;
						oObj = ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eNORMAL_CUBE, oTra);

						NormalCube oRigidObj = oObj.GetComponent<NormalCube>();
						if (null != oRigidObj)
						{
							SetNormalCubeObject(nX, nZ, ref oRigidObj);
						}
					}
					break;
					case 20:// デットラインアイテム(ロスト)
					{
						vVec.y			= -0.47f;
						oTra			= m_cItemRoot.transform;
						oObj			= ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_LOST, oTra);

						Item_Lost oRigidObj = oObj.GetComponent<Item_Lost>();
						if (null != oRigidObj)
						{
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.OnItemCreate(null);
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;
					case 21:// テレポート
					{
						vVec.y			= -0.47f;
						oTra			= m_cItemRoot.transform;
						oObj			= ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_TELEPORT_A, oTra);

						Item_Teleport oRigidObj = oObj.GetComponent<Item_Teleport>();
						if (oRigidObj)
						{
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.SetTeleType(Item_Teleport.ETYPE.eTYPE_A);
							oRigidObj.OnItemCreate(null);
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;
					case 22:// テレポート
					{
						vVec.y			= -0.47f;
						oTra			= m_cItemRoot.transform;
						oObj			= ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_TELEPORT_B, oTra);

						Item_Teleport oRigidObj = oObj.GetComponent<Item_Teleport>();
						if (oRigidObj)
						{
							oRigidObj.SetState(ItemObject.EITEM_STATE.eOPARATE);
							oRigidObj.SetTeleType(Item_Teleport.ETYPE.eTYPE_B);
							oRigidObj.OnItemCreate(null);
							SetItemObject(nX, nZ, oRigidObj);
						}
					}
					break;

					// エネミー生成
					case 23:
					{
						// Codes 23 to 26 create enemy slots 0 to 3; unlike players, no start point
						// is recorded.
						Character oCharacter = EnemyManager.Create(0, nX, nZ);
						if (null != oCharacter)
						{
							vVec.y = -0.5f;
							oObj = oCharacter.gameObject;
							bCharacter = true;
						}
					}
					break;
					case 24:
					{
						Character oCharacter = EnemyManager.Create(1, nX, nZ);
						if (null != oCharacter)
						{
							vVec.y = -0.5f;
							oObj = oCharacter.gameObject;
							bCharacter = true;
						}
					}
					break;
					case 25:
					{
						Character oCharacter = EnemyManager.Create(2, nX, nZ);
						if (null != oCharacter)
						{
							vVec.y = -0.5f;
							oObj = oCharacter.gameObject;
							bCharacter = true;
						}
					}
					break;
					case 26:
					{
						Character oCharacter = EnemyManager.Create(3, nX, nZ);
						if (null != oCharacter)
						{
							vVec.y = -0.5f;
							oObj = oCharacter.gameObject;
							bCharacter = true;
						}
					}
					break;
					case 27:
					{
						vVec.y = -0.47f;
						// Territory markers are placed half a cell off the cell's integer position
						// on x and z, while Initialize still receives the cell's own nX and nZ.
						vVec.x += 0.5f;
						vVec.z += 0.5f;

						oTra = m_cItemRoot.transform;
						oObj = ObjectPoolManager.Instatiate_FromObjectPool(EOBJECT_TYPE.eTERRITORY_GEAR, oTra);

						Territory oRigidObj = oObj.GetComponent<Territory>();
						if (oRigidObj != null)
						{
							oRigidObj.Initialize(nX, nZ, GameDefine.ETEAM_TYPE.eMIN);
						}
						SetTerritoryObject(nX, nZ, oRigidObj);
					}
					break;
					case 28:
					{
						vVec.y = -0.47f;
						vVec.x += 0.5f;
						vVec.z += 0.5f;

						oTra = m_cItemRoot.transform;
						oObj = ObjectPoolManager.Instatiate_FromObjectPool(EOBJECT_TYPE.eTERRITORY_SPANNER, oTra);

						Territory oRigidObj = oObj.GetComponent<Territory>();
						if (oRigidObj != null)
						{
							oRigidObj.Initialize(nX, nZ, GameDefine.ETEAM_TYPE.eTEAM_B);
						}
						SetTerritoryObject(nX, nZ, oRigidObj);
					}
					break;
					case 29:
					{
						// Code 29 cells go into the rare junk fall list, and CreateCube never
						// drops a cube on them.
						SetRareJunkFall(nX, nZ);
					}
					break;

					// 30～35は復活地点

					case 30:
					{
						SetRespawnPos(nX, nZ, ECHARACTER_NO.eENEMY_01); // ポジション設定
					}
					break;

					case 31:
					{
						SetRespawnPos(nX, nZ, ECHARACTER_NO.eENEMY_02); // ポジション設定
					}
					break;

					case 32:
					{
						SetRespawnPos(nX, nZ, ECHARACTER_NO.eENEMY_03); // ポジション設定
					}
					break;

					case 33:
					{
						SetRespawnPos(nX, nZ, ECHARACTER_NO.eENEMY_04); // ポジション設定
					}
					break;

					case 34:
					{
						SetRespawnPos(nX, nZ, ECHARACTER_NO.eRUSH_ENEMY_MIN); // ポジション設定
					}
					break;
					case 35:
					{
						SetRespawnPos(nX, nZ, ECHARACTER_NO.eENEMY_06); // ポジション設定
					}
					break;
				}

				// 生成完了していればフィールドに配置
				if (null != oObj)
				{
					//--------------------------------------------------
					// キャラクター専用で座標ポジションを一緒にセット可能
					// キャラクターはポジション付きのコンストラクタがあるため
					//--------------------------------------------------
					if (true == bCharacter)
					{
						oObj.transform.position = vVec;
					}
					else
					{
						oObj.transform.localPosition = vVec;
					}
					oObj.SetActive(true);
					oObj = null;
				}
			}
		}

		// Slots not taken by the table are filled with idle pooled cubes that only get their
		// material; their alive flag is not set here, so CreateCube and StartFallCube_Inner can
		// hand them out. For example with cube_max_num 40 and 12 cells of codes 6 or 19, slots 12
		// to 39 are filled here.
		for (int i = m_nNormalCubeCount; i < m_lstNormalCubeList.Length; ++i)
		{
			oTra = m_cNormalCubeRoot.transform;
			oObj = ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eNORMAL_CUBE, oTra);

			NormalCube oRigidObj = oObj.GetComponent<NormalCube>();

			oRigidObj.SetMaterial(BattleManager.GetBattleMapObject().GetNormalBlockMaterial());

			m_lstNormalCubeList[i] = oRigidObj;
		}

		// Idle metal cubes get address 99999 so address comparisons against grid cells miss them
		// until a drop or narrowing gives them a real cell.
		for (int i = m_nMetalCubeCount; i < m_lstMetalObjects.Length; ++i)
		{
			oTra = m_cContainberRoot.transform;
			oObj = ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eMETAL_CUBE, oTra);

			m_lstMetalObjects[i] = oObj.GetComponent<MetalObject>();
			m_lstMetalObjects[i].SetFieldAddress(99999, 99999);
			m_lstMetalObjects[i].SetMaterial(BattleManager.GetBattleMapObject().GetMetalBlockMaterial());
		}

		// 復活座標の配列をリストに再登録
		m_aRespawnDataArray = new RespawnData[m_dicRespawnDatas.Keys.Count];
		m_dicRespawnDatas.Values.CopyTo(m_aRespawnDataArray, 0);

		// キューブ生成感覚をステージ情報から取得
		m_nCreateInterval		= StageManager.GetCubeCreateIntervalTime();

		// フィールド生成後の後始末
		OnCompleteCreatedField();

		// 探知計算用のフィールド情報の更新を開始
		m_bUpdateSearchObject =		true;
	}

	// タイル登録
	private void SetTileObject(int nPosX, int nPosZ, TileObject cObj)
	{
		// The address is set before Initialize, the same order used for cubes.
		cObj.SetFieldAddress(nPosX, nPosZ);
		cObj.Initialize();
		m_aTileObjects[nPosX][nPosZ] = cObj;
	}

	// 金属ブロックを予めコンテナに設置
	private void SetMetalObject(int nPosX, int nPosZ, MetalObject cObj)
	{
		// The table must hold no more code 5 cells than the metal pool count, because the slot
		// index is not checked against the array length.
		cObj.SetFieldAddress(nPosX, nPosZ);
		cObj.Initialize(); // 座標セット後に実行しないと、正常にデバッグ表示できないため移動
		cObj.SetMaterial(BattleManager.GetBattleMapObject().GetMetalBlockMaterial());
		cObj.m_bIsAliveFlag = true; // 金属ブロックは全部出しておく、IsAliveで判定はしないから
		m_lstMetalObjects[m_nMetalCubeCount] = cObj;
		m_nMetalCubeCount++;
	}

	//　アイテムを配置
	private void SetItemObject(int nPosX, int nPosZ, ItemObject cObj)
	{
		// Only the address and registration happen here; state, direction and item setup are done
		// by the caller beforehand.
		cObj.SetFieldAddress(nPosX, nPosZ);
		m_lstItemPanelList.Add(cObj);
	}

	//　アイテムを配置
	private void SetItemStatusObject(int nPosX, int nPosZ, ItemObject cObj)
	{
		cObj.SetFieldAddress(nPosX, nPosZ);
		m_lstItemStatusUpList.Add(cObj);
	}

	//　通常ブロックをセット
	private void SetNormalCubeObject(int nPosX, int nPosZ, ref NormalCube cObj)
	{
		cObj.SetFieldAddress(nPosX, nPosZ);
		cObj.Initialize(); // 座標セット後に実行しないと、正常にデバッグ表示できないため移動
		cObj.SetState(NormalCube.ESTATE.eDEFAULT);
		cObj.SetMaterial(BattleManager.GetBattleMapObject().GetNormalBlockMaterial());
		// As with metal cubes, cells of codes 6 and 19 together must not exceed the stage's
		// cube_max_num, since the slot index is not checked.
		m_lstNormalCubeList[m_nNormalCubeCount] = cObj;
		m_nNormalCubeCount++;
	}

	// 侵攻地情報セット
	private void SetTerritoryObject(int nPosX, int nPosZ, Territory cTerritory)
	{
		// The position arguments are not stored; the territory's cell comes from its own
		// Initialize call.
		m_lstTerritoryList.Add(cTerritory);
	}

	// 特定マンスに隕石を向かわせるリストに登録
	private void SetRareJunkFall(int nPosX, int nPosZ)
	{
		// A cell listed twice changes nothing, since ExistRareJunkFall only looks for any match.
		m_lstRareJunkFallList.Add(new FieldAddress(nPosX, nPosZ));
	}

	// 復活ポジション登録
	private void SetRespawnPos(int nPosX, int nPosZ, ECHARACTER_NO eNo)
	{
		// すでにセット済みは登録しない
		if (m_dicRespawnDatas.ContainsKey(eNo) == false)
		{
			// 復活座標データ生成
			RespawnData oData	= new RespawnData();
			// Only the first cell found for a character number is kept. For example two code 30
			// cells at (2,5) and (4,1) keep (2,5), because the scan finishes row 2 before row 4.
			oData.m_cAddress.Set(nPosX, nPosZ);
			m_dicRespawnDatas.Add(eNo, oData); // 生成座標と復活ポジションを登録
		}
	}

	// プレイヤーの開始地点を記録
	private void SetPlayerStartPoint(int nX,int nZ, ECHARACTER_NO eNo)
	{
		// Indexed by the character number's enum value into a four-entry array; DestroyField sets
		// all entries to -999.
		m_aPlayerStartPoints[(int)eNo]	= new FieldAddress(nX, nZ);
	}

	/// <summary>
	/// Search-table updates are switched off and the drop coroutines stopped before any cube is
	/// returned to the pool, so no coroutine keeps driving a returned cube. Each pooled object is
	/// Reset before ObjectPoolManager.ResetGameObject takes it back, and each list is cleared after
	/// its loop.
	/// </summary>
	public static void DestroyField()
	{

		// キューブーの生成停止を行うとオブジェクトが更新されないように記録
		ManagerBase<TileManager>.Instance.m_bUpdateSearchObject			= false;

		// 生成コルーチンが動いたままだと、キューブが生成されるので強制的にストップ
		StopFallCube();

		if (ManagerBase<TileManager>.Instance.m_aTileObjects != null)
		{
			for (int i = 0; i < ManagerBase<TileManager>.Instance.m_aTileObjects.Length; ++i)
			{
				for (int j = 0; j < ManagerBase<TileManager>.Instance.m_aTileObjects[i].Length; ++j)
				{
					ManagerBase<TileManager>.Instance.m_aTileObjects[i][j].Reset();
				}
			}
		}
		// With the tile array null, GetTileObject returns null for every cell, so tile effects and
		// drop requests do nothing until the next Create.
		ManagerBase<TileManager>.Instance.m_aTileObjects = null;

		ManagerBase<TileManager>.Instance.m_cJunkMeteorTileShadowTrans.localPosition = GlobalParam.s_vDisablePos3;

		// ゲームオブジェクトを削除するもの
		if (ManagerBase<TileManager>.Instance.m_lstNormalCubeList != null)
		{
			for (int i = 0; i < ManagerBase<TileManager>.Instance.m_lstNormalCubeList.Length; ++i)
			{
				GameObject oObj = ManagerBase<TileManager>.Instance.m_lstNormalCubeList[i].gameObject;
				ManagerBase<TileManager>.Instance.m_lstNormalCubeList[i].Reset();
				ObjectPoolManager.ResetGameObject(oObj);
			}
			ManagerBase<TileManager>.Instance.m_lstNormalCubeList		= null;
			ManagerBase<TileManager>.Instance.m_nNormalCubeCount		= 0;
		}

		for (int i = 0; i < ManagerBase<TileManager>.Instance.m_lstCreateCubeList.Count; ++i)
		{
			GameObject	oObj	= ManagerBase<TileManager>.Instance.m_lstCreateCubeList[i].gameObject;
			ManagerBase<TileManager>.Instance.m_lstCreateCubeList[i].Reset();
			ObjectPoolManager.ResetGameObject(oObj);
		}
		ManagerBase<TileManager>.Instance.m_lstCreateCubeList.Clear();

		if (ManagerBase<TileManager>.Instance.m_lstMetalObjects != null)
		{
			for (int i = 0; i < ManagerBase<TileManager>.Instance.m_lstMetalObjects.Length; ++i)
			{
				GameObject oObj = ManagerBase<TileManager>.Instance.m_lstMetalObjects[i].gameObject;
				ManagerBase<TileManager>.Instance.m_lstMetalObjects[i].Reset();
				ObjectPoolManager.ResetGameObject(oObj);
			}
			ManagerBase<TileManager>.Instance.m_lstMetalObjects			= null;
			ManagerBase<TileManager>.Instance.m_nMetalCubeCount			= 0;
		}

		for (int i = 0; i < ManagerBase<TileManager>.Instance.m_lstItemPanelList.Count; ++i)
		{
			GameObject	oObj			= ManagerBase<TileManager>.Instance.m_lstItemPanelList[i].gameObject;
			ManagerBase<TileManager>.Instance.m_lstItemPanelList[i].Reset();
			ObjectPoolManager.ResetGameObject(oObj);
		}
		ManagerBase<TileManager>.Instance.m_lstItemPanelList.Clear();

		// Status-up items are cleared through the same public method other code can call on its
		// own.
		DestroyStatusUpItem();

		for (int i = 0; i < ManagerBase<TileManager>.Instance.m_lstItemShopList.Count; ++i)
		{
			GameObject oObj = ManagerBase<TileManager>.Instance.m_lstItemShopList[i].gameObject;
			ManagerBase<TileManager>.Instance.m_lstItemShopList[i].Reset();
			ObjectPoolManager.ResetGameObject(oObj);
		}
		ManagerBase<TileManager>.Instance.m_lstItemShopList.Clear();

		if (ManagerBase<TileManager>.Instance.m_cJunkMeteorObject != null)
		{
			ManagerBase<TileManager>.Instance.m_cJunkMeteorObject.Reset();
			ObjectPoolManager.ResetGameObject( ManagerBase<TileManager>.Instance.m_cJunkMeteorObject.gameObject );
		}

		for (int i = 0; i < ManagerBase<TileManager>.Instance.m_lstTerritoryList.Count; ++i)
		{
			GameObject oObj		= ManagerBase<TileManager>.Instance.m_lstTerritoryList[i].gameObject;
			ManagerBase<TileManager>.Instance.m_lstTerritoryList[i].Reset();
			ObjectPoolManager.ResetGameObject(oObj);
		}
		ManagerBase<TileManager>.Instance.m_lstTerritoryList.Clear();

		// 落下するマスのリストをクリア
		ManagerBase<TileManager>.Instance.m_lstRareJunkFallList.Clear();

		// 復活座標リストをクリア
		ManagerBase<TileManager>.Instance.m_dicRespawnDatas.Clear();

		// アイテムの復活座標をすべて「未設定」にしておく
		for(int i=0; i<ManagerBase<TileManager>.Instance.m_aRespawnAddress.Length; ++i)
		{
			// -999 matches no grid cell, so IsRespawnAddress reports false everywhere until
			// SetRespawnAddress fills entries again.
			ManagerBase<TileManager>.Instance.m_aRespawnAddress[i].Set( -999, -999 );
		}

		// プレイヤーの出現地点
		for (int i = 0; i < ManagerBase<TileManager>.Instance.m_aPlayerStartPoints.Length; ++i)
		{
			ManagerBase<TileManager>.Instance.m_aPlayerStartPoints[i].Set(-999,-999);
		}

		// 必殺ブロックを破棄する
		if(null != ManagerBase<TileManager>.Instance.m_cHissatsuBlock)
		{
			ManagerBase<TileManager>.Instance.m_cHissatsuBlock.Reset();
			ObjectPoolManager.ResetGameObject(ManagerBase<TileManager>.Instance.m_cHissatsuBlock.gameObject);
			// Clearing the field makes the next GetHissatsuBlock take a fresh block from the pool.
			ManagerBase<TileManager>.Instance.m_cHissatsuBlock = null;
		}

		// フィールド数登録
		s_TileNum_X = 0;
		s_TileNum_Z = 0;
	}

	/// <summary>
	/// Resets each status-up item, returns it to the pool and empties the list, so
	/// CanCreateItemStatusUp counts from zero again.
	/// </summary>
	public static void DestroyStatusUpItem()
	{
		// ゲームオブジェクトを削除するもの
		for (int i = 0; i < ManagerBase<TileManager>.Instance.m_lstItemStatusUpList.Count; ++i)
		{
			GameObject oObj = ManagerBase<TileManager>.Instance.m_lstItemStatusUpList[i].gameObject;
			ManagerBase<TileManager>.Instance.m_lstItemStatusUpList[i].Reset();
			ObjectPoolManager.ResetGameObject(oObj);
		}
		ManagerBase<TileManager>.Instance.m_lstItemStatusUpList.Clear();
	}

	/// <summary>
	/// Must be called before Create, which reads rows and cells from this root's children; ignored
	/// when no instance exists.
	/// </summary>
	public static void SetTileRoot(GameObject cTileRoot)
	{
		if (IsInstance == true)
		{
			ManagerBase<TileManager>.Instance.m_cTileRoot = cTileRoot;
		}
	}

	// タイルの色情報をリセット
	public static void ResetTileObjectState()
	{
		// Hides every tile's fall shadow and stops its flash, then parks the meteor shadow;
		// StopFallCube(true) runs this before stopping the warning coroutines.
		if (ManagerBase<TileManager>.Instance.m_aTileObjects != null)
		{
			for (int i = 0; i < ManagerBase<TileManager>.Instance.m_aTileObjects.Length; ++i)
			{
				for (int j = 0; j < ManagerBase<TileManager>.Instance.m_aTileObjects[i].Length; ++j)
				{
					ManagerBase<TileManager>.Instance.m_aTileObjects[i][j].GetFallDistRenderer().enabled = false;
					ManagerBase<TileManager>.Instance.m_aTileObjects[i][j].StopFlashEffect(TileObject.EREQUEST_ID.eNONE);
				}
			}
		}

		ManagerBase<TileManager>.Instance.m_cJunkMeteorTileShadowTrans.localPosition = GlobalParam.s_vDisablePos3;
	}

	// アクティブ有効チェック
	public static void SetVisibleNormalCube(bool bVisible)
	{
		// ノーマルキューブ
		for (int i = 0; i < ManagerBase<TileManager>.Instance.m_lstNormalCubeList.Length; ++i)
		{
			// Every slot is toggled, alive or idle, and every created cube as well.
			GameObject oObj = ManagerBase<TileManager>.Instance.m_lstNormalCubeList[i].gameObject;
			oObj.SetActive(bVisible);
		}

		// 生成型ノーマルキューブ
		for (int i = 0; i < ManagerBase<TileManager>.Instance.m_lstCreateCubeList.Count; ++i)
		{
			GameObject oObj = ManagerBase<TileManager>.Instance.m_lstCreateCubeList[i].gameObject;
			oObj.SetActive(bVisible);
		}
	}

	// アクティブ有効チェック
	public static void SetVisibleMetalCube(int nPosX, int nPosZ, bool bVisible)
	{
		// Each metal cube whose stored address equals the cell is toggled, alive or not, so more
		// than one can change.
		FieldAddress oFieldAddress = new FieldAddress();

		// 金属はコンテナに全部出しておいて使い回す形
		for (int i = 0; i < ManagerBase<TileManager>.Instance.m_lstMetalObjects.Length; ++i)
		{
			oFieldAddress = ManagerBase<TileManager>.Instance.m_lstMetalObjects[i].m_cFieldAddress;
			if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
			{
				GameObject oObj = ManagerBase<TileManager>.Instance.m_lstMetalObjects[i].gameObject;
				oObj.SetActive(bVisible);
			}
		}
	}

	// アクティブ有効チェック
	public static void SetVisibleItemObject(bool bVisible)
	{
		// Calls SetVisible on every registered panel.
		for (int i = 0; i < ManagerBase<TileManager>.Instance.m_lstItemPanelList.Count; ++i)
		{
			GameObject oObj = ManagerBase<TileManager>.Instance.m_lstItemPanelList[i].gameObject;
			ManagerBase<TileManager>.Instance.m_lstItemPanelList[i].SetVisible(bVisible);

			FieldAddress oAddress = new FieldAddress();
			ManagerBase<TileManager>.Instance.m_lstItemPanelList[i].GetFieldAddress( ref oAddress);
		}
	}

	// 生成開始処理
	public static void StartFallCube()
	{
		// フィールド設定時に東連続でキューブが降ってくるので二重登録防止
		if (null != ManagerBase<TileManager>.Instance.m_cCreateFallCubeCorutine)
		{
			ManagerBase<TileManager>.Instance.StopCoroutine(ManagerBase<TileManager>.Instance.m_cCreateFallCubeCorutine);
			ManagerBase<TileManager>.Instance.m_cCreateFallCubeCorutine = null;
		}

		// Starting by name still returns a handle, which StopFallCube uses; stopping the old
		// handle above keeps only one CreateCube running at a time.
		ManagerBase<TileManager>.Instance.m_cCreateFallCubeCorutine = ManagerBase<TileManager>.Instance.StartCoroutine("CreateCube");
	}

	// メタルキューブ生成
	public static MetalObject StartFallMetalCube(int nAddressX,int nAddressZ)
	{
		// Returns null without an instance; otherwise the cube starting to fall, or null when the
		// cell has no tile or every metal cube is in use.
		if (IsInstance == true)
		{
			return ManagerBase<TileManager>.Instance.StartFallMetalCube_Inner(nAddressX, nAddressZ);
		}

		return null;
	}

	// メタルキューブ生成
	public static NormalCube StartFallCube(int nAddressX, int nAddressZ)
	{
		if (IsInstance == true)
		{
			return ManagerBase<TileManager>.Instance.StartFallCube_Inner(nAddressX, nAddressZ);
		}

		return null;
	}

	// ビッグバン強制復活
	public static List<Character> StartFallEnemy(int nCount)
	{
		// Revives dead enemies and lists them in the shared scratch list. The count is checked
		// only after a revival, so nCount of 0 or less still revives one enemy when any is dead;
		// with no dead enemies the list comes back empty.
		s_lstTempCharacters.Clear();

		int nRefCount = nCount;

		if (IsInstance == true)
		{
			var lstCharacter= EnemyManager.GetCharacters();

			bool[] aFlag = new bool[lstCharacter.Length];

			for (int i = 0; i < lstCharacter.Length; ++i)
			{
				// 既にチェック済みならとばす
				if (aFlag[i])
				{
					continue;
				}

				// ヌルキャラクターはとばす
				if (lstCharacter[i].m_bNullCharacter)
				{
					continue;
				}

				// ビッグバン状態で死亡してるキャラなら復活リストに登録
				if (lstCharacter[i].m_cCharacter.IsDead())
				{
					// Each revived enemy gets one stock and physics back on, is parked at the
					// disable position with an address off the grid, and has its death action
					// started again.
					aFlag[i] = true;
					lstCharacter[i].m_cCharacter.SetPlayerHpStock(1);
					lstCharacter[i].m_cCharacter.m_cRigidBody.isKinematic = false;
					lstCharacter[i].m_cCharacter.GetSelfTrans().localPosition = GlobalParam.s_vDisablePos3;

					lstCharacter[i].m_cCharacter.m_cAddress = new FieldAddress(99999, 99999);
					lstCharacter[i].m_cCharacter.m_cActions[(int)EPLAYER_ACTION.eDEATH].Start(lstCharacter[i].m_cCharacter);

					s_lstTempCharacters.Add(lstCharacter[i].m_cCharacter);

					nRefCount--;

					if (nRefCount <= 0)
					{
						return s_lstTempCharacters;
					}
				}
			}
		}

		return s_lstTempCharacters;
	}

	public static void StartGuerrillaFallCube(int nCount,int nMinCount,int nMaxCount,float fMinTime, float fMaxTime)
	{
		if (IsInstance == true)
		{
			// The handle is kept so StopFallCube can end the drop early.
			ManagerBase<TileManager>.Instance.m_cStartFallCubeCountCorutine = ManagerBase<TileManager>.Instance.StartCoroutine(ManagerBase<TileManager>.Instance.StartFallCube_Inner(
				nCount,
				nMinCount,
				nMaxCount,
				fMinTime,
				fMaxTime
				));
		}
	}

	/// <summary>
	/// Drops nCount cubes in waves. Each wave size comes from Random.Range(nMinCount, nMaxCount),
	/// whose int form excludes the upper bound, capped at the cubes still owed; between waves it
	/// waits a random float time in [fMinTime, fMaxTime]. For example nCount 10, min 2, max 5 gives
	/// waves of 2 to 4 cubes until 10 have been started.
	/// </summary>
	IEnumerator StartFallCube_Inner(int nCount, int nMinCount, int nMaxCount, float fMinTime, float fMaxTime)
	{
		bool bSuccess = true;
		int nBreakCount = 0;
		int nAddressX = 0;
		int nAddressZ = 0;

		int nRefCount = nCount;

		while (true)
		{
			if (nRefCount <= 0)
			{
				break;
			}

			// 生成するブロック数をランダムで取得
			float fFallCount = Random.Range(nMinCount, nMaxCount);

			// キューブ数を超えた場合は、キューブ数を設定する
			if (fFallCount > nRefCount)
			{
				fFallCount = nRefCount;
			}

			// もし、ブロック数が 10 なら 10 個降らせる
			for (int i = 0; i < fFallCount; ++i)
			{
				nBreakCount = 0;
				while (true)
				{
					nBreakCount++;
					// The random cells tried per cube are limited to the number of cubes still
					// owed. With 3 left, 3 failed picks end the whole run, not just this cube.
					if (nBreakCount > nRefCount)
					{
						bSuccess = false;
						nRefCount = 0;
						break;
					}

					// A candidate is rejected when the LateUpdate table shows a metal cube, a
					// normal cube stands there, its tile is flagged eNOT_CUBE_FALL, or any
					// character's stored address is that cell.
					nAddressX = Random.Range(0, s_TileNum_X);
					nAddressZ = Random.Range(0, s_TileNum_Z);


					// ステージ幅制限
					if (MissionManager.IsBossBattle() && nAddressZ > 5)
					{
						// In boss battles any Z above 5 becomes 5, keeping drops within Z 0 to 5.
						nAddressZ = 5;
					}

					// 金属ブロックが生えてるなら生成しない
					if (ExistMetalCubeObject(nAddressX, nAddressZ))
					{
						continue;
					}

					// ノーマルキューブがあるならとばす
					if (ExistNormalCubeObject(nAddressX, nAddressZ))
					{
						continue;
					}

					// 落ちてこないマスならとばす
					var oTileObject = GetTileObject(nAddressX, nAddressZ);
					if (null != oTileObject && oTileObject.GetTileType() == TileObject.ETILE_TYPE.eNOT_CUBE_FALL)
					{
						continue;
					}

					// 誰かんちゃら存在するならとばす
					if (ExistCharacter(nAddressX, nAddressZ))
					{
						continue;
					}

					// ここにきたら処理成功していない限りは無限ループしてあげる
					break;
				}

				// 処理完了してるかチェック
				if (bSuccess)
				{
					// A null result means no tile or no idle cube slot, which also ends the run.
					var oRigidObj = StartFallCube_Inner(nAddressX, nAddressZ);

					if (null == oRigidObj)
					{
						bSuccess = false;
					}
				}

				// 処理失敗したなら外に抜ける
				if (bSuccess == false)
				{
					break;
				}

				nRefCount--;
			}

			// 処理失敗したなら外に抜ける
			if (bSuccess == false)
			{
				break;
			}

			// 次降らせるまでのラグをランダムで求める
			float fRandomTime = Random.Range(fMinTime, fMaxTime);

			yield return new WaitForSeconds(fRandomTime);
		}
	}

	// メタルブロック生成開始オープン処理
	private MetalObject StartFallMetalCube_Inner(int nAddressX,int nAddressZ)
	{
		// Takes the first metal slot that is neither alive nor falling, starts its warning
		// coroutine and records it for StopFallCube. Returns null when the cell has no tile or
		// every slot is busy.
		TileObject oTileObject = GetTileObject(nAddressX, nAddressZ);
		if (null == oTileObject)
		{
			return null;
		}

		int i = 0, nTarget = m_lstMetalObjects.Length;

		int nIndex = -1;

		for (i = 0; i < nTarget; ++i)
		{
			// 生成完了してなく落下中ではない状態ならブロック情報を引き継いで落下する
			if (!m_lstMetalObjects[i].m_bIsAliveFlag && !m_lstMetalObjects[i].IsFall())
			{
				// 指定のブロックが落ちた後の場所を赤く光らせる
				Coroutine oCoroutine = StartCoroutine(UpdateTile_MetalCubeFall(oTileObject, nAddressX, nAddressZ ,i));
				m_lstFallMetalCubeFlashPlayList.Add(new FallCubeFlashData { m_cCoroutine = oCoroutine, m_nIndex = i });
				nIndex = i;
				break;
			}
		}

		if (nIndex >= 0)
		{
			return m_lstMetalObjects[nIndex];
		}

		return null;
	}

	//-------------------------------------------
	// ノーマルブロック生成開始オープン
	//-------------------------------------------
	
	private NormalCube StartFallCube_Inner(int nAddressX, int nAddressZ)
	{
		TileObject oTileObject = GetTileObject(nAddressX, nAddressZ);
		if (null == oTileObject)
		{
			return null;
		}

		// Normal cubes start 30 units above the target cell.
		Vector3 vVec			= new Vector3(nAddressX, 30.0f, nAddressZ);

		int i					= 0; 
		int nTarget				= m_lstNormalCubeList.Length;
		int nIndex				= -1;

		for (i = 0; i < nTarget; ++i)
		{
			// 生成完了してなく落下中ではない状態ならブロック情報を引き継いで落下する
			if ( !m_lstNormalCubeList[i].m_bIsAliveFlag && m_lstNormalCubeList[i].GetState() != NormalCube.ESTATE.eFALL_WAIT)
			{
				// 指定のブロックが落ちた後の場所を赤く光らせる
				Coroutine oCoroutine = StartCoroutine(UpdateTile_CubeFall( oTileObject, vVec, i));
				// A slot in eFALL_WAIT is already committed to a warning, so the test above skips
				// it even while its alive flag is still clear.
				m_lstFallCubeFlashPlayList.Add(new FallCubeFlashData { m_cCoroutine = oCoroutine, m_nIndex = i });
				nIndex = i;
				break;
			}
		}

		if (nIndex >= 0)
		{
			return m_lstNormalCubeList[nIndex];
		}

		return null;
	}

	// 生成キューブ情報取得
	public static NormalCube GetNewCube()
	{
		// Takes a normal cube from the pool and keeps it in the created list, so normal-cube
		// queries and DestroyField include it; its position and state are left to the caller.
		GameObject oObj = ObjectPoolManager.Instatiate_FromObjectPool(EOBJECT_TYPE.eNORMAL_CUBE, ManagerBase<TileManager>.Instance.m_cNormalCubeRoot.transform);

		NormalCube oNormalCube = oObj.GetComponent<NormalCube>();
		if (null != oNormalCube)
		{
			// 生成型ノーマルキューブに登録
			ManagerBase<TileManager>.Instance.m_lstCreateCubeList.Add(oNormalCube);
		}
		return oNormalCube;
	}

	public static void StopFallCube(bool bAllStop = true)
	{
		// bAllStop false, as StartEventJunkMeteor passes, stops only the three spawning coroutines
		// and leaves warnings and falls running. true also clears tile effects, stops every listed
		// warning coroutine, resets the normal cubes and destroys the metal cubes they were
		// driving, then empties both tracking lists.
		TileManager oInstance = ManagerBase<TileManager>.Instance;
		if (null != oInstance.m_cCreateFallCubeCorutine)
		{
			oInstance.StopCoroutine(ManagerBase<TileManager>.Instance.m_cCreateFallCubeCorutine);
			oInstance.m_cCreateFallCubeCorutine = null;
		}

		if (null != oInstance.m_cStartFallCubeCountCorutine)
		{
			oInstance.StopCoroutine(ManagerBase<TileManager>.Instance.m_cStartFallCubeCountCorutine);
			oInstance.m_cStartFallCubeCountCorutine = null;
		}

		if (null != oInstance.m_cStageNarrowCorutine)
		{
			oInstance.StopCoroutine(ManagerBase<TileManager>.Instance.m_cStageNarrowCorutine);
			oInstance.m_cStageNarrowCorutine = null;
		}

		// 全部とめる
		if (bAllStop == true)
		{
			// タイルのエフェクトを一括リセット
			ResetTileObjectState();

			// 通常ノーマルキューブ
			for (int i = 0; i < oInstance.m_lstFallCubeFlashPlayList.Count; ++i)
			{
				oInstance.StopCoroutine(oInstance.m_lstFallCubeFlashPlayList[i].m_cCoroutine);
				oInstance.m_lstFallCubeFlashPlayList[i].m_cCoroutine = null;

				// オブジェクトはリセットしておく
				NormalCube oNormalCube = oInstance.m_lstNormalCubeList[oInstance.m_lstFallCubeFlashPlayList[i].m_nIndex];
				oNormalCube.Reset();
			}

			// メタリックブロックキューブ
			for (int i = 0; i < ManagerBase<TileManager>.Instance.m_lstFallMetalCubeFlashPlayList.Count; ++i)
			{
				oInstance.StopCoroutine(ManagerBase<TileManager>.Instance.m_lstFallMetalCubeFlashPlayList[i].m_cCoroutine);
				oInstance.m_lstFallMetalCubeFlashPlayList[i].m_cCoroutine = null;
				oInstance.m_lstMetalObjects[oInstance.m_lstFallMetalCubeFlashPlayList[i].m_nIndex].DestroyCube();
			}

			oInstance.m_lstFallCubeFlashPlayList.Clear();
			oInstance.m_lstFallMetalCubeFlashPlayList.Clear();
		}
	}

	// 一定間隔でキューブを落下させる
	private IEnumerator CreateCube()
	{
		// Endless loop of drop waves. Each wave takes the stage's create count, walks the slots in
		// order and sends each free one to a random acceptable cell, stopping when the count is
		// used up or the retry limit is hit, then waits the stage's current interval.
		WaitForSeconds	cTime		= new WaitForSeconds(m_nCreateInterval);
		Transform		cTra		= m_cNormalCubeRoot.transform;

		if (null == m_lstNormalCubeList)
		{
			yield return null;
		}

		int nMaxCubeNum				= m_lstNormalCubeList.Length;
		int nBreakCount				= 0;
		bool bSuccess				= true;
		Vector3 vVec				= GlobalParam.vZero;
		vVec.y						= 30.0f;
		Vector3 vDir				= new Vector3(0.0f, -6.0f, 0.0f);

		// ブロック生成
		while (true)
		{
			// 生成できるブロック数をステージ情報から取得
			int nCreateNum = StageManager.GetCreateCubeNum();

			for (int i = 0; i < nMaxCubeNum; ++i)
			{
				// 生成していないか落下中以外ならブロック情報を引き継いで落下する
				if ( !m_lstNormalCubeList[i].m_bIsAliveFlag && m_lstNormalCubeList[i].GetState() != NormalCube.ESTATE.eFALL_WAIT)
				{
					bSuccess			= true;
					nBreakCount			= 0;

					// 落ちるブロックが金属ブロックに当たらないように座標取得
					int nAddressX		= (int)vVec.x;
					int nAddressZ		= (int)vVec.z;
					while (true)
					{
						nBreakCount++;
						// The retry limit equals the slot count; when it is exceeded this wave
						// ends early and the next wave tries again after the wait.
						if (nBreakCount > nMaxCubeNum)
						{
							bSuccess = false;
							break;
						}

						vVec.x = Random.Range(0, s_TileNum_X - 1);
						vVec.z = Random.Range(0, s_TileNum_Z - 1);

						// A cell is rejected if it holds a shop, panel, metal cube, normal cube or
						// territory, its tile is flagged eNOT_CUBE_FALL, it is a rare junk fall
						// cell, it lies in one of the boss's hit areas, or the player check below
						// rejects it.
						nAddressX = (int)vVec.x;
						nAddressZ = (int)vVec.z;

						// ショップ米が落ちてる場所には落下させない
						if (ExistItemShopObject( nAddressX, nAddressZ))
						{
							continue;
						}

						// アイテムパネルアイテムがあるなら生成しない
						if (ExistItemPanelObject(nAddressX, nAddressZ))
						{
							continue;
						}

						// 金属ブロックが生えてるなら生成しない
						if (ExistMetalCubeObject(nAddressX, nAddressZ))
						{
							continue;
						}

						// ノーマルキューブがあるならとばす
						if (ExistNormalCubeObject(nAddressX, nAddressZ))
						{
							continue;
						}

						// 侵攻地があるならとばす
						if (ExistTerritoryObjet(nAddressX, nAddressZ))
						{
							continue;
						}

						// 落ちてこないマスならとばす
						TileObject oTileObject = GetTileObject(nAddressX, nAddressZ);
						if ( null != oTileObject && oTileObject.GetTileType() == TileObject.ETILE_TYPE.eNOT_CUBE_FALL )
						{
							continue;
						}

						if( ExistRareJunkFall( nAddressX, nAddressZ ))
						{
							continue;
						}

						// ボスの判定範囲なら落とさない
						BossCharacter oBoss = EnemyManager.GetBossCharcter();

						if (null != oBoss)
						{
							if (oBoss.IsBodyHitArea(nAddressX, nAddressZ) == true)
							{
								continue;
							}
							if (oBoss.IsLegHitArea(nAddressX, nAddressZ) == true)
							{
								continue;
							}
							if(oBoss.IsStunHitArea(nAddressX,nAddressZ))
							{
								continue;
							}
							if (oBoss.IsDeadHitArea(nAddressX, nAddressZ) == true)
							{
								continue;
							}
						}

						// プレイヤーの中心点 +- 1個の範囲に生成できない
						bool bIsOutCreateAddress	= false;
						var aPlayer					= PlayerManager.GetCharacters();
						for (int j = 0; j < aPlayer.Length; ++j)
						{
							if(aPlayer[j].m_bNullCharacter)
							{
								continue;
							}

							if (!aPlayer[j].m_bIsAlive)
							{
								continue;
							}

							for (int k = -1; k < 1; ++k)
							{
								for (int m = -1; m < 1; ++m)
								{
									int nChaX = aPlayer[j].m_cCharacter.m_cAddress.x + k;
									int nChaZ = aPlayer[j].m_cCharacter.m_cAddress.y + m;
									if (nChaX == nAddressX || nChaZ == nAddressZ)
									{
										bIsOutCreateAddress = true;
										break;
									}
								}

								if (bIsOutCreateAddress)
								{
									break;
								}
							}

							if (bIsOutCreateAddress)
							{
								break;
							}
						}

						if (bIsOutCreateAddress)
						{
							continue;
						}

						// ここにきたら処理成功していない限りは無限ループしてあげる
						break;
					}

					if (!bSuccess)
					{
						break;
					}

					// A cell without a tile leaves the slot free and moves on to the next slot.
					TileObject oTile = GetTileObject(nAddressX, nAddressZ);
					if (null == oTile)
					{
						continue;
					}

					// vVec is a struct, so the coroutine keeps this cell's coordinates even though
					// the loop reassigns vVec for the next slot.
					Coroutine oCoroutine = StartCoroutine(UpdateTile_CubeFall(oTile, vVec, i));
					m_lstFallCubeFlashPlayList.Add(new FallCubeFlashData { m_cCoroutine = oCoroutine, m_nIndex = i });
					nCreateNum--;
					m_lstNormalCubeList[i].m_bIsAliveFlag						= true;
					// Marking the slot alive at once stops this and later waves from choosing it
					// again; it waits 100 units above the cell until the warning coroutine calls
					// OnStartFall.
					m_lstNormalCubeList[i].GetSelfTrans().localPosition	= vVec + GlobalParam.vUp * 100.0f;
					m_lstNormalCubeList[i].SetFieldAddress(nAddressX,nAddressZ);
				}

				if (nCreateNum <= 0)
				{
					break;
				}
			}

			// Re-reading the interval each wave lets stage changes to it apply from the next wait.
			m_nCreateInterval		= StageManager.GetCubeCreateIntervalTime();

			cTime					= new WaitForSeconds(m_nCreateInterval);
			yield return cTime;
		}
	}

	// プレイヤーのリスポーン開始処理
	public static void StartPlayerResponseFlashingTile(ref FieldAddress cAddress, Transform cFallObjectTrans, ref Color cTileColor)
	{
		if (IsInstance == true)
		{
			// When the address is off the grid it is clamped in place, so the caller's cAddress
			// changes too and the flash runs on the clamped tile.
			TileObject oTile		= GetTileObject(cAddress.x, cAddress.y);
			if (null == oTile)
			{
				// フィールド外になったら、無理やり中に入れておく
				BattleUtility.ClampFieldPosition(ref cAddress);

				oTile				= GetTileObject(cAddress.x, cAddress.y);
			}
			ManagerBase<TileManager>.Instance.StartCoroutine(ManagerBase<TileManager>.Instance.StartPlayerResponseFlashingTile_Inner(oTile, cFallObjectTrans, cTileColor));
		}
	}

	/// <summary>
	/// Waits for the end of the frame, then grows the shadow as the object falls: scale = Lerp(1,
	/// 0, y / startY). For example from start y 10, at y 2.5 the ratio is 0.25 and the scale 0.75;
	/// the loop ends once y reaches 0 or below.
	/// </summary>
	private IEnumerator StartPlayerResponseFlashingTile_Inner(TileObject cTile,
		Transform cFallObjectTrans, Color cColor)
	{
		yield return new WaitForEndOfFrame();

		Vector3 vScale							= cTile.GetFallDistRenderer().transform.localScale;
		vScale.x								= vScale.z = 0.0f;
		cTile.GetFallDistRenderer().transform.localScale = vScale;
		cTile.GetFallDistRenderer().enabled		= true;
		cTile.PlayFlashEffect(TileObject.EREQUEST_ID.ePLAYER, ref cColor, false);

		// どんどん影を小さくして、レスポーンする場所がどの地域かわかりやすくしてやろう
		float fStartPosY						= cFallObjectTrans.localPosition.y;
		
		while (true)
		{
			if (cFallObjectTrans.localPosition.y <= 0.0f)
			{
				break;
			}
			float fDiff							= cFallObjectTrans.localPosition.y / fStartPosY;
			float fScale						= Mathf.Lerp(1.0f, 0.0f, fDiff);

			vScale.x							= vScale.z = fScale;
			cTile.GetFallDistRenderer().transform.localScale = vScale;

			yield return new WaitForEndOfFrame();
		}

		cTile.StopFlashEffect(TileObject.EREQUEST_ID.ePLAYER);
		cTile.GetFallDistRenderer().enabled		= false;
	}

	// ブロック生成のエフェクト更新処理
	private IEnumerator UpdateTile_CubeFall(TileObject cTile, Vector3 vVec, int nIndex)
	{
		// 親オブジェクトをノーマルキューブのルートに戻しておく
		if (m_lstNormalCubeList[nIndex].GetSelfTrans().parent.GetInstanceID() != m_cNormalCubeRoot.GetInstanceID() )
		{
			// If the cube sits under another parent or is inactive, it is put back under the
			// normal cube root and shown before the warning begins.
			m_lstNormalCubeList[nIndex].GetSelfTrans().SetParent(m_cNormalCubeRoot.transform);
		}

		if ( !m_lstNormalCubeList[nIndex].gameObject.activeInHierarchy)
		{
			m_lstNormalCubeList[nIndex].gameObject.SetActive(true);
		}

		//----------------------------------------
		// 落下予測範囲スプライトの初期化
		//----------------------------------------
		Vector3 vScale						= cTile.GetFallDistRenderer().transform.localScale;
		vScale.x							= vScale.z = 0.0f;
		cTile.GetFallDistRenderer().transform.localScale = vScale;
		cTile.GetFallDistRenderer().enabled	= false;

		// eFALL_WAIT keeps CreateCube and StartFallCube_Inner from choosing this slot while its
		// alive flag may still be clear.
		m_lstNormalCubeList[nIndex].SetState(NormalCube.ESTATE.eFALL_WAIT);

		// 警戒マスのフラッシュエフェクト再生
		cTile.PlayFlashEffect(TileObject.EREQUEST_ID.eCUBE, ref GlobalParam.cColorYellow, true);

		// The wait comes from the BATTLE_CUBE_FALL_DELAY_TIME setting; the tile flashes yellow for
		// that long before the cube drops.
		yield return new WaitForSeconds(ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.BATTLE_CUBE_FALL_DELAY_TIME) );
 
		cTile.GetFallDistRenderer().enabled		= true;
		// The loop below runs until the cube clears m_bFallFlag.
		m_lstNormalCubeList[nIndex].OnStartFall(ref vVec);

		float fStartPosY					= m_lstNormalCubeList[nIndex].GetSelfTrans().localPosition.y;

		while (true)
		{
			if (m_lstNormalCubeList[nIndex].m_bFallFlag == false)
			{
				break;
			}

			// The ratio of current to starting height drives the scale from 0 up to 1 as the cube
			// comes down, as in the respawn flash.
			float fDiff						= m_lstNormalCubeList[nIndex].GetSelfTrans().localPosition.y / fStartPosY;
			float fScale					= Mathf.Lerp(1.0f, 0.0f, fDiff);

			// スプライトを見つける
			vScale.x						= vScale.z = fScale;
			cTile.GetFallDistRenderer().transform.localScale = vScale;

			yield return new WaitForEndOfFrame();
		}

		//-------------------
		// エフェクト終了処理
		//-------------------
		// レンダラー消
		cTile.GetFallDistRenderer().enabled = false;

		// タイルを止める
		cTile.StopFlashEffect(TileObject.EREQUEST_ID.eCUBE);

		// 落下マステーブルから取り出しておく
		for (int i = 0; i < m_lstFallCubeFlashPlayList.Count; ++i)
		{
			// Removes this slot's first tracking entry so StopFallCube no longer treats the cube
			// as waiting.
			if (m_lstFallCubeFlashPlayList[i].m_nIndex == nIndex)
			{
				m_lstFallCubeFlashPlayList.RemoveAt(i);
				break;
			}
		}

		yield return null;
	}

	//　メタルブロック生成のエフェクト更新処理
	private IEnumerator UpdateTile_MetalCubeFall(TileObject cTile, int nAddressX, int nAddressZ, int nIndex)
	{
		// テールマテリアル初期化
		Vector3 vScale			= cTile.GetFallDistRenderer().transform.localScale;
		vScale.x				= vScale.z = 0.0f;
		cTile.GetFallDistRenderer().transform.localScale = vScale;
		cTile.GetFallDistRenderer().enabled = false;

		// StartFallReady receives the target cell before the flash; StartFall after the delay
		// begins the drop, and the loop below runs while IsFall is true.
		m_lstMetalObjects[nIndex].StartFallReady(nAddressX, nAddressZ); 

		// タイルマテリアルをゆっくり点滅

		cTile.PlayFlashEffect(TileObject.EREQUEST_ID.eCUBE, ref GlobalParam.cColorYellow, true);

		yield return new WaitForSeconds(ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.BATTLE_CUBE_FALL_DELAY_TIME) );

		//--------------------------
		// 点滅完了したら落下開始処理
		//--------------------------
		cTile.GetFallDistRenderer().enabled = true;

		// どんどん影を小さくして、隕石がどこに落ちるのかわかりやすくしてやろう
		m_lstMetalObjects[nIndex].StartFall();

		// 処理開始座標
		float fStartPosY		= m_lstMetalObjects[nIndex].GetSelfTrans().localPosition.y;

		// ブロックが存在しないことになるまでループさせればおｋ
		while (true)
		{
			// もう落ちきった！！
			if (m_lstMetalObjects[nIndex].IsFall() == false)
			{
				// ループ終了
				break;
			}

			// プレイヤーとの距離が近くなるほど倍率デカくなる
			float fDiff = m_lstMetalObjects[nIndex].GetSelfTrans().localPosition.y / fStartPosY;
			float fScale		= Mathf.Lerp(1.0f, 0.0f, fDiff);

			// スプライトを見つける
			vScale.x			= vScale.z = fScale;
			cTile.GetFallDistRenderer().transform.localScale = vScale;

			yield return new WaitForEndOfFrame();
		}

		//-------------------
		// エフェクト終了処理
		//-------------------

		// レンダラー消
		cTile.GetFallDistRenderer().enabled = false;

		// 隕石が落ちなかった時の為に点滅を止める
		cTile.StopFlashEffect(TileObject.EREQUEST_ID.eCUBE);

		// 落下マステーブルから取り出しておく
		for (int i = 0; i < m_lstFallMetalCubeFlashPlayList.Count; ++i)
		{
			if (m_lstFallMetalCubeFlashPlayList[i].m_nIndex == nIndex)
			{
				m_lstFallMetalCubeFlashPlayList.RemoveAt(i);
				break;
			}
		}

		yield return null;
	}

	// ジャンクメテオ落下予測範囲エフェクト更新処理(スクラップラッシュ)
	public static IEnumerator UpdateJunkMeteor_FallDistTile(JunkMeteorObject cMeteor)
	{
		// テールマテリアル初期化
		Vector3 vTilePos = cMeteor.GetSelfTrans().localPosition;
		// The shadow is placed at the meteor's x and z, each shifted back half a unit, at y -0.4.
		vTilePos.y = -0.4f;
		vTilePos.x	-= 0.5f;
		vTilePos.z	-= 0.5f;
		ManagerBase<TileManager>.Instance.m_cJunkMeteorTileShadowTrans.localPosition = vTilePos;
		Vector3 vScale = ManagerBase<TileManager>.Instance.m_cJunkMeteorTileShadowTrans.localScale;
		vScale.x = vScale.z = 0.0f;
		ManagerBase<TileManager>.Instance.m_cJunkMeteorTileShadowTrans.localScale = vScale;

		// 処理開始座標
		float fStartPosY		= cMeteor.GetSelfTrans().localPosition.y;
		// This shadow grows to 6 times: scale = Lerp(6, 0, y / startY). For example at half the
		// start height it is 3.
		float fMaxScale			= 6.0f;

		// ブロックが存在しないことになるまでループさせればおｋ
		while (true)
		{
			// もう落ちきった！！
			if (cMeteor.GetSelfTrans().localPosition.y <= 0.0f)
			{
				// ループ終了
				break;
			}

			// プレイヤーとの距離が近くなるほど倍率デカくなる
			var fDiff = cMeteor.GetSelfTrans().localPosition.y / fStartPosY;
			float fScale		= Mathf.Lerp(fMaxScale, 0.0f, fDiff);

			// スプライトを見つける
			vScale.x			= vScale.z = fScale;
			ManagerBase<TileManager>.Instance.m_cJunkMeteorTileShadowTrans.localScale = vScale;

			yield return new WaitForEndOfFrame();
		}

		ManagerBase<TileManager>.Instance.m_cJunkMeteorTileShadowTrans.localPosition = GlobalParam.s_vDisablePos3;
	}

	public static void StartStageNarrow()
	{
		if (IsInstance == true)
		{
			// Stops every cube coroutine and warning first so no drop lands in the cells being
			// filled; the narrowing handle is kept for StopFallCube.
			StopFallCube(true);
			ManagerBase<TileManager>.Instance.m_cStageNarrowCorutine = ManagerBase<TileManager>.Instance.StartCoroutine("StageNarrow_Inner");
		}
	}

	// ステージ縮小処理
	//--------------------------------
	// ここで金属ブロックの生成も行う
	//--------------------------------
	private IEnumerator StageNarrow_Inner()
	{
		// Fills whole rows with metal cubes from both ends toward the middle, one cell per
		// interval. Rows go X = last, 0, last - 1, 1 and so on, and the loop ends when the row
		// counter reaches BATTLE_STAGE_NARROW_COUNT after a row. For example with 8 rows and a
		// count of 2, rows 7, 0, 6 and 1 are filled; periodic drops then restart.
		float nNarrowMaxCount = ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.BATTLE_STAGE_NARROW_COUNT);

		float fIntervalTime = ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.BATTLE_STAGE_NARROW_FALL_INTERVAL);
		WaitForSeconds cTime = new WaitForSeconds(fIntervalTime);
		int nAddressX = s_TileNum_X - 1;
		int nAddressZ = 0;
		int nCount = 0;
		bool bRight = true;

		while (true)
		{
			// 金属ブロックが生えてない場合生成
			if (ExistMetalCubeObject(nAddressX, nAddressZ) == false)
			{
				// Cubes come from slot m_nMetalCubeCount onward, so the metal pool must hold
				// enough idle cubes for every narrowed cell that lacks one.
				MetalObject oObj	= m_lstMetalObjects[m_nMetalCubeCount];
				oObj.SetFieldAddress(nAddressX, nAddressZ);
				oObj.Initialize(); // 座標セット後に実行しないと、正常にデバッグ表示できないため移動
				oObj.StartFall(); // ブロック生成とのタイムラグが問題
				m_nMetalCubeCount++;
			}

			nAddressZ++;

			// 横幅分きたら反対側へふる
			if (nAddressZ >= s_TileNum_Z)
			{
				nAddressZ					= 0;
				bRight						= !bRight;

				if (bRight == true)
				{
					nCount++;

					nAddressX				= s_TileNum_X - 1 - nCount;
				}
				else
				{
					nAddressX				= nCount;
				}

				if (nCount >= nNarrowMaxCount)
				{
					break;
				}
			}

			yield return cTime;
		}

		StartFallCube();
	}

	// 特定のタイルでのエフェクト開始
	public static void		PlayTileEffect(TileObject.EREQUEST_ID eRequestID, ref FieldAddress cAddress, ref Color cColor, bool bFlash, bool bOverride=false)
	{
		// Cells off the grid or without a tile are ignored.
		TileObject			oTile = GetTileObject(cAddress.x, cAddress.y);
		if (oTile != null)
		{
			oTile.PlayFlashEffect(eRequestID, ref cColor, bFlash, bOverride);
		}
	}

	// 特定のタイルでのエフェクト停止
	public static void		StopTileEffect(TileObject.EREQUEST_ID eRequestID, ref FieldAddress cAddress)
	{
		TileObject			oTile = GetTileObject(cAddress.x, cAddress.y);
		if (oTile != null)
		{
			oTile.StopFlashEffect(eRequestID);
		}
	}

	// アイテムステータス情報が生成可能か
	public static		bool		CanCreateItemStatusUp()
	{
		// 生成できるパネル数を超えたか
		int nCurrentCreatedItemNum = ManagerBase<TileManager>.Instance.m_lstItemStatusUpList.Count;

		// 生成できるアイテムの最大数を取得
		int nMaxCreateItemNum = StageManager.GetCurrentStage().item_max_num;

		// Refuses once the status-up count reaches the stage's item_max_num; for example with a
		// maximum of 3 and 3 items present it returns false.
		if (nCurrentCreatedItemNum >= nMaxCreateItemNum)
		{
			return	false;
		}
		return true;
	}

	// アイテムステータス情報
	public static		ItemObject CreateItemObject(EOBJECT_TYPE eObjectType )
	{
		// Registers the new item in the panel list, where gimmick-panel queries see it; its
		// address and setup are left to the caller.
		GameObject		oObj = ObjectPoolManager.Instatiate_FromObjectPool((int)eObjectType, ManagerBase<TileManager>.Instance.m_cItemRoot.transform);

		ItemObject		oItemObject = oObj.GetComponent<ItemObject>();
		ManagerBase<TileManager>.Instance.m_lstItemPanelList.Add(oItemObject);

		return oItemObject;
	}

	// アイテムパネル情報
	public static		ItemObject CreateItemStatusObject(EOBJECT_TYPE eObjectType)
	{
		// Registers the item in the status-up list, which counts toward CanCreateItemStatusUp;
		// address and setup are left to the caller.
		GameObject		oObj = ObjectPoolManager.Instatiate_FromObjectPool((int)eObjectType, ManagerBase<TileManager>.Instance.m_cItemRoot.transform);

		ItemObject		oItemObject = oObj.GetComponent<ItemObject>();

		TileManager oInstance = ManagerBase<TileManager>.Instance;

		oInstance.m_lstItemStatusUpList.Add(oItemObject);

		return oItemObject;
	}

	// アルティメットディスク生成
	public static		ItemObject CreateUltimateDisk(EOBJECT_TYPE eType,bool bCheckShop)
	{
		// Returns null when the pool gives nothing. In rush mode the only rule is that the same
		// object is not registered twice; otherwise the disk is refused if one is already in the
		// status-up list, one sits on a shop when bCheckShop is set, or any player or enemy has
		// its ultimate flag. A null return means nothing was registered.
		var oObj					= ObjectPoolManager.Instatiate_FromObjectPool((int)eType, ManagerBase<TileManager>.Instance.m_cItemRoot.transform);

		// ここに来る場合、ショップアイテムになる
		if (null == oObj)
		{
			return null;
		}

		var oItem					= oObj.GetComponent<ItemObject>();

		TileManager oInstance = ManagerBase<TileManager>.Instance;

		// ラッシュモードなら状態をチェックしない
		if (ScrapRushManager.IsRushMode())
		{
			// 既にフィールドに登録されてる場合は新規登録しない
			if (oInstance.m_lstItemStatusUpList.Contains(oItem))
			{
				return null;
			}

			oInstance.m_lstItemStatusUpList.Add(oItem);

			return oItem;
		}

		var lstItemStatus			= oInstance.m_lstItemStatusUpList;
		for (int i = 0; i < lstItemStatus.Count; ++i)
		{
			if (lstItemStatus[i].GetItemID() == Item.EITEM_ID.eID_ULTIMATE_DISK)
			{
				return null;
			}
		}

		// すでにショップアイテムに乗ってるなら生成しない
		if (bCheckShop)
		{
			for (int i = 0; i < oInstance.m_lstItemShopList.Count; ++i)
			{

				if (oInstance.m_lstItemShopList[i].GetCurrentItemID() == Item.EITEM_ID.eID_ULTIMATE_DISK)
				{
					return null;
				}
			}
		}

		// プレイヤーがすでにアルティメット状態なら生成しない
		var oPlayerData = PlayerManager.GetCharacters();
		for (int i = 0; i < oPlayerData.Length; ++i)
		{
			if (oPlayerData[i].m_bNullCharacter)
			{
				continue;
			}

			if (oPlayerData[i].m_cCharacter.m_bUltimateFlag)
			{
				return null;
			}
		}

		var oEnemyData = EnemyManager.GetCharacters();
		for (int i = 0; i < oEnemyData.Length; ++i)
		{
			if (oEnemyData[i].m_bNullCharacter)
			{
				continue;
			}

			if (oEnemyData[i].m_cCharacter.m_bUltimateFlag)
			{
				return null;
			}
		}

		oInstance.m_lstItemStatusUpList.Add(oItem);

		return oItem;
	}

	// アイテムステータス情報を破壊
	public static		void RemoveItemObject(ItemObject cItemObject)
	{
		// Returns the object to the pool and drops it from the panel list.
		ObjectPoolManager.ResetGameObject(cItemObject.gameObject);

		ManagerBase<TileManager>.Instance.m_lstItemPanelList.Remove(cItemObject);
	}

	// アイテムステータス情報を破壊
	public static		void RemoveItemStatusObject(ItemObject cItemObject)
	{
		ObjectPoolManager.ResetGameObject(cItemObject.gameObject);

		ManagerBase<TileManager>.Instance.m_lstItemStatusUpList.Remove(cItemObject);
	}

	// ショップアイテム作成 それぞれ個別なので1つ事
	public static		ItemShop CreateItemShop(ref Vector3 vPos)
	{
		// The grid address is vPos x and z truncated to int, so vPos should already hold
		// whole-cell coordinates.
		var oObj = ObjectPoolManager.Instatiate_FromObjectPool((int)EOBJECT_TYPE.eITEM_SHOP, ManagerBase<TileManager>.Instance.m_cItemRoot.transform);

		var oShop = oObj.GetComponent<ItemShop>();

		// ショップスポーン地点に配置
		oShop.GetSelfTrans().localPosition = vPos;

		oShop.Initialize();
		oShop.SetFieldAddress((int)vPos.x, (int)vPos.z);

		ManagerBase<TileManager>.Instance.m_lstItemShopList.Add(oShop);

		return oShop;
	}

	// ショップアイテム情報を破壊
	public static void			RemoveItemShop(ItemShop cShop)
	{
		ObjectPoolManager.ResetGameObject(cShop.gameObject);

		ManagerBase<TileManager>.Instance.m_lstItemShopList.Remove(cShop);
	}

	// プレイヤー操作の生成型ノーマルキューブののオブジェクト生成
	public static NormalCube CreateCubeObject(Character cChara)
	{
		// Picks the cell 0.7 units in front of the character. If the character itself is among
		// those on that cell, the probe moves to 1.0 units so the cube is not placed on its
		// creator. Any character on the final cell, a standing cube, a metal cube not falling, a
		// cell off the field, a shop or a boss hit area refuses with the layout notice; too few
		// junk points refuse with the point notice.
		Vector3 vVec			= cChara.GetSelfTrans().localPosition + cChara.GetSelfTrans().forward * 0.7f;
		vVec.y					= 0.0f;

		int nX					= BattleUtility.RoundToInt(vVec.x);
		int nZ					= BattleUtility.RoundToInt(vVec.z);

		// 生成可能かどうかチェック(キューブの中に蟹がうまってしまうと、蟹が時空のかなたへと消えてしまう。)
		var lstActors			= GetCharacters(nX, nZ);
		for (int i = 0; i < lstActors.Count; ++i)
		{
			if (lstActors[i].m_nUuID == cChara.m_nUuID)
			{
				vVec			= cChara.GetSelfTrans().localPosition + cChara.GetSelfTrans().forward * 1.0f;
				vVec.y			= 0.0f;
			}
		}

		nX						= BattleUtility.RoundToInt(vVec.x);
		nZ						= BattleUtility.RoundToInt(vVec.z);

		// 生成可能かどうかチェック(キューブの中に蟹がうまってしまうと、蟹が時空のかなたへと消えてしまう。)
		lstActors				= GetCharacters(nX, nZ);

		if (0 < lstActors.Count)
		{
			UIUtility.OpenNotCreateCubeNotify(cChara, UIBattleNotCreateCubeNotify.ENG_TYPE.eLAYOUT);
			return null;
		}

		// 生成場所がすでに生成済みの場合は失敗
		var lstCube				= GetNormalCubes(nX, nZ);
		for (int i = 0; i < lstCube.Count; ++i)
		{
			if (lstCube[i].GetState() == NormalCube.ESTATE.eDEFAULT)
			{
				UIUtility.OpenNotCreateCubeNotify(cChara, UIBattleNotCreateCubeNotify.ENG_TYPE.eLAYOUT);
				return null;
			}
		}

		// 金属ブロックが生えてる場合は生成しない
		var oMetal				= GetMetalCube(nX, nZ);
		if (null != oMetal && oMetal.IsFall() == false)
		{
			UIUtility.OpenNotCreateCubeNotify(cChara, UIBattleNotCreateCubeNotify.ENG_TYPE.eLAYOUT);
			return null;
		}

		// 周囲２マス以外のマスは生成不可能
		if (BattleUtility.IsFieldOutPosition(ref vVec))
		{
			UIUtility.OpenNotCreateCubeNotify(cChara, UIBattleNotCreateCubeNotify.ENG_TYPE.eLAYOUT);
			return null;
		}

		if (ExistItemShopObject(nX, nZ))
		{
			UIUtility.OpenNotCreateCubeNotify(cChara, UIBattleNotCreateCubeNotify.ENG_TYPE.eLAYOUT);
			return null;
		}

		// ボスの判定範囲なら生成しない
		BossCharacter oBoss = EnemyManager.GetBossCharcter();
		if (true == oBoss)
		{
			if (oBoss.IsLegHitArea(nX, nZ) == true)
			{
				UIUtility.OpenNotCreateCubeNotify(cChara, UIBattleNotCreateCubeNotify.ENG_TYPE.eLAYOUT);
				return null;
			}
			if (oBoss.IsBodyHitArea(nX, nZ) == true)
			{
				UIUtility.OpenNotCreateCubeNotify(cChara, UIBattleNotCreateCubeNotify.ENG_TYPE.eLAYOUT);
				return null;
			}
			if (oBoss.IsStunHitArea(nX, nZ) == true)
			{
				UIUtility.OpenNotCreateCubeNotify(cChara, UIBattleNotCreateCubeNotify.ENG_TYPE.eLAYOUT);
				return null;
			}
			if (oBoss.IsDeadHitArea(nX, nZ) == true)
			{
				UIUtility.OpenNotCreateCubeNotify(cChara, UIBattleNotCreateCubeNotify.ENG_TYPE.eLAYOUT);
				return null;
			}
		}

		// 生成に必要なジャンクポイント量のチェック
		Stage.ECUBE_ID eID		= cChara.m_eCreateBlockID;
		var oCubeNote			= StageManager.GetCubeData(eID);
		if (cChara.m_cStatus.GetAllJunkPoint() < oCubeNote.create_used_junk_point)
		{
			UIUtility.OpenNotCreateCubeNotify(cChara, UIBattleNotCreateCubeNotify.ENG_TYPE.ePOINT);
			return null;
		}
		
		var	nCubeType			= EOBJECT_TYPE.eNONE;

		// Maps the character's block ID to a pool type; any other ID leaves eNONE.
		switch (cChara.m_eCreateBlockID)
		{
			case Stage.ECUBE_ID.eID_CUBE_RUSH:
			case Stage.ECUBE_ID.eID_CUBE_001: nCubeType = EOBJECT_TYPE.eNORMAL_CUBE; break;
			case Stage.ECUBE_ID.eID_JUNK_BALL_001: nCubeType = EOBJECT_TYPE.eJUNK_BALL; break;
			case Stage.ECUBE_ID.eID_SPECIAL_BOMB: nCubeType = EOBJECT_TYPE.eSPECIAL_BOMB; break;
			case Stage.ECUBE_ID.eID_SPECIAL_DEC: nCubeType = EOBJECT_TYPE.eSPECIAL_DEC; break;
			case Stage.ECUBE_ID.eID_SPECIAL_COUNT: nCubeType = EOBJECT_TYPE.eSPECIAL_COUNT; break;
			case Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE: nCubeType = EOBJECT_TYPE.eSPECIAL_ENDURANCE; break;
		}

		vVec.x					= nX;
		vVec.z					= nZ;
		int nMaxCubeNum			= ObjectPoolManager.GetPoolCreateCount(nCubeType);
		GameObject oObj			= null;
		NormalCube oRigidObj	= null;
		bool bSuccess			= false;

		// Asks the pool up to its create count for an object whose alive flag is clear. If every
		// attempt returns one in use, the layout notice is shown and null returned.
		for (int i = 0; i < nMaxCubeNum; ++i)
		{
			oObj				= ObjectPoolManager.Instatiate_FromObjectPool(nCubeType, ManagerBase<TileManager>.Instance.m_cNormalCubeRoot.transform);
			oRigidObj			= oObj.GetComponent<NormalCube>();

			// 生成するキューブが空いてる時
			if (!oRigidObj.m_bIsAliveFlag)
			{
				bSuccess		= true;
				break;
			}
		}

		if (bSuccess)
		{
			oRigidObj.GetSelfTrans().localPosition		= vVec;

			// キューブの種類別初期設定
			if (oRigidObj.GetCreateCubeID() == Stage.ECUBE_ID.eID_CUBE_001)
			{
				oRigidObj.Initialize();

				oRigidObj.OnCreateCube(cChara);

				oRigidObj.SetState(NormalCube.ESTATE.eDEFAULT);

				// 生成キューブに登録
				ManagerBase<TileManager>.Instance.m_lstCreateCubeList.Add(oRigidObj);

				// ジャンクポイント更新
				Stage.ECUBE_ID eEId		= oRigidObj.GetCreateCubeID();
				var oCEubeNote			= StageManager.GetCubeData(eEId);
				cChara.m_cStatus.UsedJunkPoint(oCEubeNote.create_used_junk_point);

				// 生成完了時に数秒間だけ無敵にする
				List<Character> lstCharacter = PlayerManager.GetInvincible();
				for (int i = 0; i < lstCharacter.Count; ++i)
				{
					lstCharacter[i].AddInvincible();
				}

				// キューブ生成エフェクト
				Effect.EEFFECTID eEffectID = Effect.EEFFECTID.eID_CUBE_CREATE;
				Vector3 vPos = vVec;
				EffectManager.PlayEffect(eEffectID, ref vPos, true, true);

				return oRigidObj;

			}
			else
			{
				SpecialBlock oSpeBlock = oRigidObj as SpecialBlock;

				oSpeBlock.Initialize(cChara.m_ePlayerNo);
				oSpeBlock.OnCreateCube(cChara);

				// 生成キューブに登録
				ManagerBase<TileManager>.Instance.m_lstCreateCubeList.Add(oSpeBlock);

				// ジャンクポイント更新
				Stage.ECUBE_ID eEId = oSpeBlock.GetCreateCubeID();
				var oCEubeNote = StageManager.GetCubeData(eEId);
				cChara.m_cStatus.UsedJunkPoint(oCEubeNote.create_used_junk_point);

				// 生成完了時に数秒間だけ無敵にする
				List<Character> lstCharacter = PlayerManager.GetInvincible();
				for (int i = 0; i < lstCharacter.Count; ++i)
				{
					lstCharacter[i].AddInvincible();
				}

				// キューブ生成エフェクト
				Effect.EEFFECTID eEffectID = Effect.EEFFECTID.eID_CUBE_CREATE;
				Vector3 vPos = vVec;
				EffectManager.PlayEffect(eEffectID, ref vPos, true, true);

				return oSpeBlock;
			}
		}

		UIUtility.OpenNotCreateCubeNotify(cChara, UIBattleNotCreateCubeNotify.ENG_TYPE.eLAYOUT);

		return null;
	}

	//  プレイヤー操作の生成型ノーマルキューブののオブジェクト破壊
	public static void RemoveCreateCubeObject(NormalCube cCube)
	{
		// Returns the cube to the pool and drops it from the created list; cubes in the fixed
		// array are not handled here.
		ObjectPoolManager.ResetGameObject(cCube.gameObject);
		ManagerBase<TileManager>.Instance.m_lstCreateCubeList.Remove(cCube);
	}

	public static void IgnoreCollision(Collider cCol)
	{
		TileManager	oInstance = ManagerBase<TileManager>.Instance;

		// Applies to every slot of the fixed array, alive or idle, and to each created cube
		// present at call time; cubes created later are not covered.
		if (oInstance.m_lstNormalCubeList != null)
		{
			for (int i = 0; i < oInstance.m_lstNormalCubeList.Length; ++i)
			{
				Physics.IgnoreCollision(cCol, oInstance.m_lstNormalCubeList[i].GetCollider(), true);
			}

			for (int i = 0; i < oInstance.m_lstCreateCubeList.Count; ++i)
			{
				Physics.IgnoreCollision(cCol, oInstance.m_lstCreateCubeList[i].GetCollider(), true);
			}
		}
	}

	public static void ResetIgnoreCollision(Collider cCol)
	{
		TileManager oInstance = ManagerBase<TileManager>.Instance;

		// Re-enables collision for the same two sets of cubes.
		for (int i = 0; i < oInstance.m_lstNormalCubeList.Length; ++i)
		{
			Physics.IgnoreCollision(cCol, oInstance.m_lstNormalCubeList[i].GetCollider(), false);
		}

		for (int i = 0; i < oInstance.m_lstCreateCubeList.Count; ++i)
		{
			Physics.IgnoreCollision(cCol, oInstance.m_lstCreateCubeList[i].GetCollider(), false);
		}
	}

	// 生成ブロックをTileManagerに登録
	public static void SetNormalCube(ref NormalCube cCube)
	{
		// Adds a cube made elsewhere to the created list so queries and DestroyField include it.
		ManagerBase<TileManager>.Instance.m_lstCreateCubeList.Add(cCube);
	}

	// ノーマルキューブの親オブジェクト一覧のトランスフォームを返す
	public static Transform GetNormalCubeTrans()
	{
		return ManagerBase<TileManager>.Instance.m_cNormalCubeRoot.transform;
	}

	// 必殺ブロック取得(ラッシュのみ)
	public static HissatsuBlock GetHissatsuBlock()
	{
		// Made on first request under the cube root and reused until DestroyField returns it.
		if (null == ManagerBase<TileManager>.Instance.m_cHissatsuBlock)
		{
			var oObj = ObjectPoolManager.Instatiate_FromObjectPool(EOBJECT_TYPE.eRUSH_HISSATSU_BLOCK, GetCubeRoot());
			ManagerBase<TileManager>.Instance.m_cHissatsuBlock = oObj.GetComponent<HissatsuBlock>();
		}

		return ManagerBase<TileManager>.Instance.m_cHissatsuBlock;
	}

	// ジャンクメテオ開始
	public static void StartEventJunkMeteor()
	{
		if( ManagerBase<TileManager>.IsInstance )
		{
			// SE再生
			SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_JUNK_METEOR, 0.0f);

			//ジャンクメテオの再生生成
			int nMax = 20;
			GameObject oObj = ObjectPoolManager.Instatiate_FromObjectPool(nMax, ManagerBase<TileManager>.Instance.m_cNormalCubeRoot.transform);

			JunkMeteorObject oJMeteor = oObj.GetComponent<JunkMeteorObject>();
			oJMeteor.Initialize();
			// The meteor is stored so IsEventJunkMeteorPlaying and OnFinishBattleNotify can reach
			// it.
			ManagerBase<TileManager>.Instance.m_cJunkMeteorObject = oJMeteor;

			// ジャンクメテオ再生中は降らせない
			StopFallCube(false); // 破裂中にマテリアルを消す可能性があるので再生停止はしない

			// キャラクターに通知
			AIManager.OnAppearJunkMeteor();
		}
	}

	// ジャンクメテオがイベント再生中か
	public static bool IsEventJunkMeteorPlaying()
	{
		if(!ManagerBase<TileManager>.IsInstance)
		{
			return false;
		}

		// Reports the stored meteor's alive flag; false when there is no instance or no meteor has
		// been started.
		if(null == ManagerBase<TileManager>.Instance.m_cJunkMeteorObject)
		{
			return false;
		}

		return ManagerBase<TileManager>.Instance.m_cJunkMeteorObject.m_bIsAliveFlag;
	}

	// 復活場所
	public static void		SetRespawnAddress(ECHARACTER_NO eNo, int nX, int nZ)
	{
		// Indexed by the character number's enum value into a 16-entry array.
		ManagerBase<TileManager>.Instance.m_aRespawnAddress[(int)eNo] = new FieldAddress(nX, nZ);
	}

	// 復活場所か
	public static bool		IsRespawnAddress(int nX, int nZ)
	{
		FieldAddress[] aAddresses	= ManagerBase<TileManager>.Instance.m_aRespawnAddress;

		// Linear scan of all entries; entries reset to -999 by DestroyField match no cell.
		for (int i = 0; i < aAddresses.Length; ++i)
		{
			if (aAddresses[i].x == nX && aAddresses[i].y == nZ)
			{
				return true;
			}
		}

		return false;
	}

	// タイルが格納されている親情報取得
	public static Transform GetTileRoot()
	{
		if (IsInstance == true)
		{
			return ManagerBase<TileManager>.Instance.m_cTileRoot.transform;
		}

		return null;
	}

	// 通常キューブが格納されている親情報取得
	public static Transform GetCubeRoot()
	{
		if (IsInstance == true)
		{
			return ManagerBase<TileManager>.Instance.m_cNormalCubeRoot.transform;
		}

		return null;
	}

	// タイル情報取得
	public static TileObject GetTileObject(int nPosX, int nPosZ)
	{
		// Returns null when there is no field, the coordinates are outside it or the cell has no
		// tile; the Z bound is taken from the first row.
		TileObject[][] aObj = ManagerBase<TileManager>.Instance.m_aTileObjects;

		if (aObj == null)
		{
			return null;
		}

		if (aObj.Length <= nPosX || 0 > nPosX)
		{
			return null;
		}

		if (aObj[0].Length <= nPosZ || 0 > nPosZ)
		{
			return null;
		}

		if (aObj[nPosX][nPosZ] == null)
		{
			return null;
		}

		return aObj[nPosX][nPosZ];
	}

	// ノーマルキューブのオブジェクトを取得する
	public static NormalCube GetNormalCube(int nPosX, int nPosZ)
	{
		FieldAddress address = new FieldAddress();

		// Searches alive cubes in the fixed array and then the created list, refreshing each
		// address first, and returns the first one at the cell.
		NormalCube[] oObj = ManagerBase<TileManager>.Instance.m_lstNormalCubeList;
		int nLength = oObj.Length;

		for (int i = 0; i < nLength; ++i)
		{
			NormalCube oRigidObj = oObj[i];

			if (!oRigidObj.m_bIsAliveFlag)
			{
				continue;
			}

			oRigidObj.UpdateFieldAddress();
			oRigidObj.GetFieldAddress(ref address);

			if (address.x == nPosX && address.y == nPosZ)
			{
				return oRigidObj;
			}
		}

		// 生成型も同時判定
		var oList = ManagerBase<TileManager>.Instance.m_lstCreateCubeList;
		nLength = oList.Count;

		for (int i = 0; i < nLength; ++i)
		{
			NormalCube oRigidObj = oList[i];

			if (!oRigidObj.m_bIsAliveFlag)
			{
				continue;
			}

			oRigidObj.UpdateFieldAddress();
			oRigidObj.GetFieldAddress(ref address);

			if (address.x == nPosX && address.y == nPosZ)
			{
				return oRigidObj;
			}
		}

		return null;
	}

	// 金属キューブを大量で取得
	public static List<MetalObject> GetMetalCubes(ref Vector3 vCheckPos, float fCheckDist, bool bCheckPosY = false)
	{
		// fCheckDist is compared with a squared distance, so pass the radius squared: for a 1.5
		// unit radius pass 2.25. The check point's height is set to 0 unless bCheckPosY is set,
		// and idle slots are included since no alive flag is checked.
		Vector3 vPos = vCheckPos;

		if (!bCheckPosY)
		{
			vPos.y = 0.0f;
		}

		s_lstTempMetalCubes.Clear();
		MetalObject[] oObj = ManagerBase<TileManager>.Instance.m_lstMetalObjects;
		for (int i = 0, nLength = oObj.Length; i < nLength; ++i)
		{
			MetalObject oRigidObj = oObj[i];

			float fDist = (oRigidObj.GetSelfTrans().localPosition - vPos).sqrMagnitude;
			if (fDist <= fCheckDist)
			{
				s_lstTempMetalCubes.Add(oRigidObj);
			}
		}

		return s_lstTempMetalCubes;
	}

	//複数の位置に1個でもノーマルキューブのオブジェクトが存在するか取得する
	public static List<NormalCube> GetNormalCubes(ref Vector3 vCheckPos, float fCheckDist, bool bCheckPosY = false)
	{
		// Same squared-distance rule as GetMetalCubes, over alive cubes only. In rush mode the
		// alive special block is added once for each of its forward positions in range, so it can
		// appear more than once.
		s_lstTempNormalCubes.Clear();
		NormalCube[] oObj = ManagerBase<TileManager>.Instance.m_lstNormalCubeList;
		Vector3 vPos = vCheckPos;

		if (!bCheckPosY)
		{
			vPos.y = 0.0f;
		}

		int nLength = oObj.Length;
		for (int i = 0; i < nLength; ++i)
		{
			NormalCube oRigidObj = oObj[i];

			if (!oRigidObj.m_bIsAliveFlag)
			{
				continue;
			}

			float fDist = (oRigidObj.GetSelfTrans().localPosition - vPos).sqrMagnitude;
			if (fDist <= fCheckDist)
			{
				s_lstTempNormalCubes.Add(oRigidObj);
			}
		}

		// 生成型も同時判定
		var oList = ManagerBase<TileManager>.Instance.m_lstCreateCubeList;
		nLength = oList.Count;

		for (int i = 0; i < nLength; ++i)
		{
			NormalCube oRigidObj = oList[i];

			if (!oRigidObj.m_bIsAliveFlag)
			{
				continue;
			}

			float fDist = (oRigidObj.GetSelfTrans().localPosition - vPos).sqrMagnitude;
			if (fDist <= fCheckDist)
			{
				s_lstTempNormalCubes.Add(oRigidObj);
			}
		}


		// 必殺ブロックの予告範囲のチェック
		if (ScrapRushManager.IsRushMode())
		{
			var oBlock = ManagerBase<TileManager>.Instance.m_cHissatsuBlock;

			if (null != oBlock)
			{
				if(oBlock.m_bIsAliveFlag)
				{
					Vector3[] aPos = null;
					oBlock.GetForwardPositions(ref aPos);

					for (int i = 0; i < aPos.Length; i++)
					{
						float fDist = (aPos[i] - vPos).sqrMagnitude;
						if (fDist <= fCheckDist)
						{
							s_lstTempNormalCubes.Add(oBlock);
						}
					}
				}
			}
		}

		return s_lstTempNormalCubes;
	}


	//複数の位置に1個でもノーマルキューブのオブジェクトが存在するか取得する
	public static List<NormalCube> GetNormalCubes(int nPosX, int nPosZ)
	{
		// Matches alive cubes by refreshed address; in rush mode the special block is added once
		// per forward position that rounds to the cell.
		NormalCube[] oObj		= ManagerBase<TileManager>.Instance.m_lstNormalCubeList;
		s_lstTempNormalCubes.Clear();
		Vector3 vPos			= GlobalParam.vZero;

		FieldAddress oFieldAddress = new FieldAddress();

		int nLength = oObj.Length;
		for (int i = 0; i < nLength; ++i)
		{
			NormalCube oRigidObj = oObj[i];

			if (!oRigidObj.m_bIsAliveFlag)
			{
				continue;
			}

			oRigidObj.UpdateFieldAddress();
			oRigidObj.GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
			{
				s_lstTempNormalCubes.Add(oRigidObj);
			}
		}

		// 生成型も同時判定
		var oList = ManagerBase<TileManager>.Instance.m_lstCreateCubeList;
		nLength = oList.Count;

		for (int i = 0; i < nLength; ++i)
		{
			NormalCube oRigidObj = oList[i];

			if (!oRigidObj.m_bIsAliveFlag)
			{
				continue;
			}

			oRigidObj.UpdateFieldAddress();
			oRigidObj.GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
			{
				s_lstTempNormalCubes.Add(oRigidObj);
			}
		}

		// 必殺ブロックの予告範囲のチェック
		if (ScrapRushManager.IsRushMode())
		{
			var oBlock = ManagerBase<TileManager>.Instance.m_cHissatsuBlock;

			if (null != oBlock)
			{
				if (oBlock.m_bIsAliveFlag)
				{
					Vector3[] aPos = null;
					oBlock.GetForwardPositions(ref aPos);

					for (int i = 0; i < aPos.Length; i++)
					{
						oFieldAddress.x = BattleUtility.RoundToInt(aPos[i].x);
						oFieldAddress.y = BattleUtility.RoundToInt(aPos[i].z);

						if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
						{
							s_lstTempNormalCubes.Add(oBlock);
						}
					}
				}
			}
		}

		return s_lstTempNormalCubes;
	}

	//複数の位置に1個でもノーマルキューブのオブジェクトが存在するか取得する
	public static List<NormalCube> GetNormalCubes()
	{
		// Every alive cube from the fixed array and then the created list.
		s_lstTempNormalCubes.Clear();
		NormalCube[] oObj						= ManagerBase<TileManager>.Instance.m_lstNormalCubeList;
		int nLength								= oObj.Length;
		for (int i = 0; i < nLength; ++i)
		{
			NormalCube oRigidObj				= oObj[i];

			if(!oRigidObj.m_bIsAliveFlag)
			{
				continue;
			}

			s_lstTempNormalCubes.Add(oRigidObj);
		}

		// 生成型も同時判定
		var oList								= ManagerBase<TileManager>.Instance.m_lstCreateCubeList;
		nLength									= oList.Count;
		for (int i = 0; i < nLength; ++i)
		{
			NormalCube oRigidObj				= oList[i];

			if (!oRigidObj.m_bIsAliveFlag)
			{
				continue;
			}

			s_lstTempNormalCubes.Add(oRigidObj);
		}

		return s_lstTempNormalCubes;
	}

	//　金属ブロック情報をうまくとる
	public static MetalObject[] GetMetalCubes()
	{
		// Returns the live array itself, idle slots included; changes by the caller affect the
		// manager.
		return ManagerBase<TileManager>.Instance.m_lstMetalObjects;
	}

	// 特定のタイルに落下オブジェクトをセット
	public static List<FieldAddress> GetRareJunkFallList()
	{
		// Live list, not a copy.
		return ManagerBase<TileManager>.Instance.m_lstRareJunkFallList;
	}

	// 特定位置プレイヤーの開始座標(強制復活時)
	public static FieldAddress GetPlayerStartPoint(ECHARACTER_NO eNo)
	{
		// Entries read -999 after DestroyField until the next creation records a start point.
		return ManagerBase<TileManager>.Instance.m_aPlayerStartPoints[(int)eNo];
	}

	// タイルオブジェクトが格納されてるかことがあるかチェック
	public static bool ExistTileObject(int nPosX,int nPosZ)
	{
		if (null != GetTileObject(nPosX, nPosZ))
		{
			return true;
		}

		return false;
	}

	// 金属ブロックのオブジェクトが格納されてるかことがあるかチェック
	public static bool ExistMetalCubeObject(int nPosX, int nPosZ)
	{
		// Reads the table built in the last LateUpdate, so a cube placed since then is not seen
		// yet; off-grid cells give false.
		if (GetSearchObjectID(nPosX, nPosZ) == ESEARCH_OBJECT_ID.eMETALCUBE)
		{
			return true;
		}
		return false;
	}

	private static bool ExistMetalCubeObject_Inner(int nPosX, int nPosZ)
	{
		// Checks the stored address of every slot, alive or idle; idle ones hold 99999 and match
		// no grid cell. LateUpdate uses this to fill the table.
		MetalObject[] oObj = ManagerBase<TileManager>.Instance.m_lstMetalObjects;
		int nLength			= oObj.Length;
		FieldAddress address = new FieldAddress();

		for (int i = 0; i < nLength; ++i)
		{
			MetalObject oRigidObj = oObj[i];
			address = oRigidObj.m_cFieldAddress;
			if (address.x == nPosX && address.y == nPosZ)
			{
				return true;
			}
		}

		return false;
	}

	// 金属ブロックの情報を取得
	public static MetalObject GetMetalCube(int nPosX, int nPosZ)
	{
		//--------------
		// 同条件を同フレームで何回も確か作ることはないので高速化
		if( GetSearchObjectID(nPosX,nPosZ) != ESEARCH_OBJECT_ID.eMETALCUBE)
		{
			return null;
		}
		//--------------

		MetalObject[] oObj = ManagerBase<TileManager>.Instance.m_lstMetalObjects;
		int nLength			= oObj.Length;
		FieldAddress address = new FieldAddress();

		for (int i = 0; i < nLength; ++i)
		{
			MetalObject oRigidObj	= oObj[i];
            address = oRigidObj.m_cFieldAddress;
			if (address.x == nPosX && address.y == nPosZ)
			{
				return oRigidObj;
			}
		}

		return null;
	}

	// ノーマルキューブのオブジェクトが格納されてるかことがあるかチェック
	public static bool ExistNormalCubeObject(int nPosX, int nPosZ)
	{
		// Refreshes each alive cube's address before comparing, so it is correct mid-frame; the
		// _Inner version below skips the refresh and relies on LateUpdate having just done it.
		NormalCube[] oObj					= ManagerBase<TileManager>.Instance.m_lstNormalCubeList;

		FieldAddress oFieldAddress = new FieldAddress();

		int nLength							= oObj.Length;

		for (int i = 0; i < nLength; ++i)
		{
			NormalCube oRigidObj			= oObj[i];

			if(!oRigidObj.m_bIsAliveFlag)
			{
				continue;
			}

			oRigidObj.UpdateFieldAddress();
			oRigidObj.GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
			{
				return true;
			}
		}

		// 生成型も両方
		var oList = ManagerBase<TileManager>.Instance.m_lstCreateCubeList;
		nLength = oList.Count;

		for (int i = 0; i < nLength; ++i)
		{
			NormalCube oRigidObj = oList[i];

			if (!oRigidObj.m_bIsAliveFlag)
			{
				continue;
			}

			oRigidObj.UpdateFieldAddress();
			oRigidObj.GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
			{
				return true;
			}
		}

		return false;
	}

	// ノーマルキューブのオブジェクトが格納されてるかことがあるかチェック
	private static bool ExistNormalCubeObject_Inner(int nPosX, int nPosZ)
	{
		NormalCube[] oObj = ManagerBase<TileManager>.Instance.m_lstNormalCubeList;

		FieldAddress oFieldAddress = new FieldAddress();

		int nLength = oObj.Length;

		for (int i = 0; i < nLength; ++i)
		{
			NormalCube oRigidObj = oObj[i];

			if (!oRigidObj.m_bIsAliveFlag)
			{
				continue;
			}

			oRigidObj.GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
			{
				return true;
			}
		}

		// 生成型も両方
		var oList = ManagerBase<TileManager>.Instance.m_lstCreateCubeList;
		nLength = oList.Count;

		for (int i = 0; i < nLength; ++i)
		{
			NormalCube oRigidObj = oList[i];

			if (!oRigidObj.m_bIsAliveFlag)
			{
				continue;
			}

			oRigidObj.GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
			{
				return true;
			}
		}

		return false;
	}

	// ギミック情報のオブジェクトが格納されてるかことがあるかチェック
	public static bool ExistItemPanelObject(int nPosX, int nPosZ)
	{
		// True when any registered panel sits at the cell, whatever its kind;
		// ExistGimmickPanelObject gives the same answer.
		List<ItemObject>	lstList				= ManagerBase<TileManager>.Instance.m_lstItemPanelList;

		FieldAddress oFieldAddress = new FieldAddress();

		for (int i = 0; i < lstList.Count; ++i)
		{
			lstList[i].GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
			{
				return true;
			}
		}

		return false;
	}

	// ギミック情報のオブジェクトが格納されてるかことがあるかチェック
	public static bool ExistItemShopObject(int nPosX, int nPosZ)
	{
		// Matches shops by their stored address.
		List<ItemShop> lstList = ManagerBase<TileManager>.Instance.m_lstItemShopList;

		FieldAddress oFieldAddress = new FieldAddress();

		for (int i = 0; i < lstList.Count; ++i)
		{
			lstList[i].GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
			{
				return true;
			}
		}

		return false;
	}

	
	// ギミック情報のオブジェクトが格納されてるかことがあるかチェック
	public static bool ExistGimmickPanelObject(int nPosX, int nPosZ)
	{
		List<ItemObject> lstList = ManagerBase<TileManager>.Instance.m_lstItemPanelList;

		FieldAddress oFieldAddress = new FieldAddress();

		for (int i = 0; i < lstList.Count; ++i)
		{
			lstList[i].GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
			{
				return true;
			}
		}

		return false;
	}

	// 侵攻地が存在するかチェック
	public static bool ExistTerritoryObjet(int nPosX, int nPosZ)
	{
		// Each territory's IsMatchAddress decides the match.
		var lstRef		= ManagerBase<TileManager>.Instance.m_lstTerritoryList;

		for (int i = 0; i < lstRef.Count; ++i)
		{
			// アドレス一致するオブジェクトがあるか登録していてもOKにする
			if (lstRef[i].IsMatchAddress(nPosX, nPosZ))
			{
				return true;
			}
		}

		return false;
	}

	// 隕石が落下してくるマスか
	public static bool ExistRareJunkFall(int nPosX, int nPosZ)
	{
		// Compares against the cells recorded from code 29.
		var lstRef = ManagerBase<TileManager>.Instance.m_lstRareJunkFallList;

		for (int i = 0; i < lstRef.Count; ++i)
		{
			// アドレス一致するオブジェクトがあるか登録していてもOKにする
			if (lstRef[i].x == nPosX)
			{
				if (lstRef[i].y == nPosZ)
				{
					return true;
				}
			}
		}

		return false;
	}

    // ギミック情報のオブジェクトが格納されてるかことがあるかチェック
    public static bool ExistArrowPanelObject(int nPosX, int nPosZ)
    {
        if (GetArrowPanelObject(nPosX, nPosZ) != null)
        {
            return true;
        }
        return false;
    }

    // 矢印パネルを取得
    public static Item_Arrow GetArrowPanelObject(int nPosX, int nPosZ)
    {
        // Only the four arrow IDs are considered; the first arrow at the cell is returned as
        // Item_Arrow.
        List<ItemObject> lstList = ManagerBase<TileManager>.Instance.m_lstItemPanelList;

		FieldAddress oFieldAddress = new FieldAddress();

		for (int i = 0; i < lstList.Count; ++i)
        {
            ItemObject oObj = lstList[i];
            Item.EITEM_ID eItem = oObj.GetItemID();
            if (eItem == Item.EITEM_ID.eID_ARROW_PANEL_DOWN ||
                eItem == Item.EITEM_ID.eID_ARROW_PANEL_UP ||
                eItem == Item.EITEM_ID.eID_ARROW_PANEL_LEFT ||
                eItem == Item.EITEM_ID.eID_ARROW_PANEL_RIGHT)
            {
                oObj.GetFieldAddress(ref oFieldAddress);

                if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
                {
                    return oObj as Item_Arrow;
                }
            }
        }

        return null;
    }

	// 矢印パネルが起動してるか(キャラクターに影響)
	public static		bool IsInvokeGimmickPanel(int nX,int nZ)
	{
		// Only the first panel at the cell is asked; false when none is there.
		List<ItemObject> lstList = ManagerBase<TileManager>.Instance.m_lstItemPanelList;

		FieldAddress oFieldAddress = new FieldAddress();

		for (int i = 0; i < lstList.Count; ++i)
		{
			lstList[i].GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nX && oFieldAddress.y == nZ)
			{
				return lstList[i].IsInvokeGimmickPanel();
			}
		}

		return false;
	}

	// 複数問いあわせで１つでも違う場所に置いてあるものを判定が出来るようにする
	public static bool ExistLostPanelObject(int nPosX, int nPosZ)
	{
		if (GetLostPanelObject(nPosX, nPosZ) != null)
		{
			return true;
		}
		return false;
	}

	// ロストパネル情報をとる
	public static Item_Lost GetLostPanelObject(int nPosX,int nPosZ)
	{
		// Returns the first lost panel at the cell, or null.
		List<ItemObject> lstList = ManagerBase<TileManager>.Instance.m_lstItemPanelList;

		FieldAddress oFieldAddress = new FieldAddress();

		for (int i = 0; i < lstList.Count; ++i)
		{
			if (lstList[i].GetItemID() == Item.EITEM_ID.eID_LOST_PANEL)
			{
				lstList[i].GetFieldAddress(ref oFieldAddress);

				if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
				{
					return lstList[i] as Item_Lost;
				}
			}
		}

		return null;
	}

	// 複数問いあわせで１つでも違う場所に置いてあるものを判定が出来るようにする
	public static bool ExistBombPanelObject(int nPosX, int nPosZ)
	{
		if (GetBombPanelObject(nPosX, nPosZ) != null)
		{
			return true;
		}
		return false;
	}

	// 爆弾パネル情報をとる
	public static Item_Bomb GetBombPanelObject(int nPosX, int nPosZ)
	{
		// Returns the first bomb panel at the cell, or null.
		List<ItemObject> lstList = ManagerBase<TileManager>.Instance.m_lstItemPanelList;

		FieldAddress oFieldAddress = new FieldAddress();

		for (int i = 0; i < lstList.Count; ++i)
		{
			if (lstList[i].GetItemID() == Item.EITEM_ID.eID_BOMB_PANEL)
			{
				lstList[i].GetFieldAddress(ref oFieldAddress);

				if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
				{
					return lstList[i] as Item_Bomb;
				}
			}
		}

		return null;
	}

	// 複数問いあわせで１つでも違う場所に置いてあるものを判定が出来るようにする
	public static bool ExistDecPanelObject(int nPosX, int nPosZ)
	{
		if (GetDecPanelObject(nPosX, nPosZ) != null)
		{
			return true;
		}
		return false;
	}

	// 減速パネル情報をとる
	public static Item_Deceleration GetDecPanelObject(int nPosX, int nPosZ)
	{
		// Returns the first deceleration panel at the cell, or null.
		List<ItemObject> lstList = ManagerBase<TileManager>.Instance.m_lstItemPanelList;

		FieldAddress oFieldAddress = new FieldAddress();

		for (int i = 0; i < lstList.Count; ++i)
		{
			if (lstList[i].GetItemID() == Item.EITEM_ID.eID_DECELERATION_PANEL)
			{
				lstList[i].GetFieldAddress(ref oFieldAddress);

				if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
				{
					return lstList[i] as Item_Deceleration;
				}
			}
		}

		return null;
	}

	// ギミックアイテム情報を配列で取得する
	public static List<ItemObject> GetGimmickPanelObjects()
	{
		// Live list, not a copy.
		List<ItemObject> lstList = ManagerBase<TileManager>.Instance.m_lstItemPanelList;

		return lstList;
	}

	// 指定マスのギミックアイテムを取得
	public static ItemObject	GetGimmickPanelObject(int nPosX, int nPosZ)
	{
		// First registered panel at the cell, of any kind; LateUpdate uses this to classify
		// panels.
		List<ItemObject>	lstList				= ManagerBase<TileManager>.Instance.m_lstItemPanelList;
		FieldAddress oFieldAddress = new FieldAddress();

		for (int i = 0; i < lstList.Count; ++i)
		{
			lstList[i].GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
			{
				return lstList[i];
			}
		}

		return null;
	}

	// アイテム情報のオブジェクトを取得
	public static List<ItemObject>	GetItemStatusObject(int nPosX, int nPosZ)
	{
		// Every status-up item at the cell, in the shared scratch list that each call clears.
		s_lstTempItemObjects.Clear();
		List<ItemObject> lstList = ManagerBase<TileManager>.Instance.m_lstItemStatusUpList;

		FieldAddress oFieldAddress = new FieldAddress();

		for (int i = 0; i < lstList.Count; ++i)
		{
			lstList[i].GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
			{
				s_lstTempItemObjects.Add(lstList[i]);
			}
		}

		return s_lstTempItemObjects;
	}

	//  パワーアップアイテム情報のオブジェクトが格納されてるかことがあるかチェック
	public static bool ExistItemStatusObject(int nPosX, int nPosZ)
	{
		// Same match as GetItemStatusObject, stopping at the first hit; LateUpdate uses it for
		// eITEM.
		List<ItemObject> lstList = ManagerBase<TileManager>.Instance.m_lstItemStatusUpList;

		FieldAddress oFieldAddress = new FieldAddress();

		for (int i = 0; i < lstList.Count; ++i)
		{
			lstList[i].GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
			{
				return true;
			}
		}

		return false;
	}

	// ショップアイテムの情報のオブジェクトが格納されてるかことがあるかチェック
	public static ItemShop GetItemShop(int nPosX, int nPosZ)
	{
		// First shop at the cell, or null.
		List<ItemShop> lstList = ManagerBase<TileManager>.Instance.m_lstItemShopList;

		FieldAddress oFieldAddress = new FieldAddress();

		for (int i = 0; i < lstList.Count; ++i)
		{
			lstList[i].GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nPosX && oFieldAddress.y == nPosZ)
			{
				return	ManagerBase<TileManager>.Instance.m_lstItemShopList[i];
			}
		}

		return null;
	}

	// ショップアイテムのリストを取得
	public static List<ItemShop> GetItemShop()
	{
		return ManagerBase<TileManager>.Instance.m_lstItemShopList;
	}

	// ギミック情報のオブジェクトが格納されてるかことがあるかチェック
	public static bool ExistTeleportPanelObject(int nPosX, int nPosZ)
	{
		// Reads m_cFieldAddress directly rather than through GetFieldAddress.
		List<ItemObject> lstList = ManagerBase<TileManager>.Instance.m_lstItemPanelList;

		for (int i = 0; i < lstList.Count; ++i)
		{
			if (lstList[i].GetItemID() == Item.EITEM_ID.eID_TELEPORT_PANEL && lstList[i].m_cFieldAddress.x == nPosX && lstList[i].m_cFieldAddress.y == nPosZ)
			{
				return true;
			}
		}

		return false;
	}

	// テレポートを取得
	public static List<Item_Teleport> GetTeleports()
	{
		// Teleport panels in registration order, in the shared scratch list;
		// OnCompleteCreatedField copies them out by type.
		s_lstTempTeleport.Clear();
		List<ItemObject> lstList = ManagerBase<TileManager>.Instance.m_lstItemPanelList;

		for (int i = 0; i < lstList.Count; ++i)
		{
			if (lstList[i].GetItemID() == Item.EITEM_ID.eID_TELEPORT_PANEL)
			{
				s_lstTempTeleport.Add(lstList[i] as Item_Teleport);
			}
		}

		return s_lstTempTeleport;
	}

	// 侵攻地情報を取得(そのControllerにセットしているTeamID)
	public static Territory GetTerritory(int nTeamID)
	{
		// First territory whose team ID equals nTeamID, or null.
		var lstRef = ManagerBase<TileManager>.Instance.m_lstTerritoryList;

		for (int i = 0; i < lstRef.Count; ++i)
		{
			// TeamIDと一致する場合はそのControllerを戻す
			if ((int)lstRef[i].GetTeamID() == nTeamID)
			{
				return lstRef[i];
			}
		}

		return null;
	}

	// 侵攻地情報を取得(そのControllerにセットしているTeamID)
	public static Territory GetEnemyTerritory(int nTeamID)
	{
		// First territory whose team ID differs from nTeamID; when several differ, registration
		// order decides which is returned.
		var lstRef = ManagerBase<TileManager>.Instance.m_lstTerritoryList;

		for (int i = 0; i < lstRef.Count; ++i)
		{
			// TeamIDと一致しない場合はそのControllerを戻す
			if ((int)lstRef[i].GetTeamID() != nTeamID)
			{
				return lstRef[i];
			}
		}

		return null;
	}

	// キャラクターの復活場所を取得する
	public static RespawnData GetRespawnData(ECHARACTER_NO eNo)
	{
		// Rush mode ignores eNo and tries up to 300 random entries of m_aRespawnDataArray,
		// returning the first whose m_bSallyFlag is clear, or null after 300 misses. Other modes
		// return the point stored for eNo, or null when the table had none.
		if (ScrapRushManager.IsRushMode())
		{
			int nMax = ManagerBase<TileManager>.Instance.m_aRespawnDataArray.Length;

			for (int i = 0; i < 300; ++i)
			{
				int rand = Random.Range(0, nMax);
				var data = ManagerBase < TileManager>.Instance.m_aRespawnDataArray[rand];

				// 誰も湧いていない座標はすぐ使う
				if (!data.m_bSallyFlag)
				{
					return data;
				}
			}
		}
		else
		{
			if (ManagerBase<TileManager>.Instance.m_dicRespawnDatas.ContainsKey(eNo))
			{
				return ManagerBase<TileManager>.Instance.m_dicRespawnDatas[eNo];
			}
		}

		return null;
	}

	// プレイヤーが誰もアルティメットしていない状態かチェック
	public static bool IsUltimateDiskCreate()
	{
		// True only when no non-null player or enemy has its ultimate flag, the same test
		// CreateUltimateDisk applies.
		var oPlayerData = PlayerManager.GetCharacters();
		for (int i = 0; i < oPlayerData.Length; ++i)
		{
			if (oPlayerData[i].m_bNullCharacter)
			{
				continue;
			}

			if (oPlayerData[i].m_cCharacter.m_bUltimateFlag)
			{
				return false;
			}
		}

		var oEnemyData = EnemyManager.GetCharacters();
		for (int i = 0; i < oEnemyData.Length; ++i)
		{
			if (oEnemyData[i].m_bNullCharacter)
			{
				continue;
			}

			if (oEnemyData[i].m_cCharacter.m_bUltimateFlag)
			{
				return false;
			}
		}

		return true;
	}

	public bool ExistEventCharacter(int nPosX, int nPosZ)
	{
		// Matches event characters by stored address; LateUpdate uses it for eEVENT_CHARA.
		List<EventCharacter> lstList = BattleManager.GetEventCharacters();

		for (int i = 0; i < lstList.Count; ++i)
		{
			var x = lstList[i].m_cAddress.x;
			var z = lstList[i].m_cAddress.y; 
			if (x == nPosX && z == nPosZ)
			{
				return true;
			}
		}

		return false;
	}

	// キャラクターが存在するか(プレイヤー、イベント問わず)
	public static bool ExistCharacter(int nPosX, int nPosZ)
	{

		// Checks players, event characters and enemies by stored address without looking at alive
		// flags, so a dead character whose address still names the cell counts.
		var oPlayer = PlayerManager.GetCharacters();
		if (oPlayer != null)
		{
			for (int i = 0; i < oPlayer.Length; ++i)
			{
				if (oPlayer[i].m_bNullCharacter)
				{
					continue;
				}

				var x  = oPlayer[i].m_cCharacter.m_cAddress.x;
				var z  = oPlayer[i].m_cCharacter.m_cAddress.y; 
				if (x == nPosX && z == nPosZ)
				{
					return true;
				}
			}
		}

		List<EventCharacter> lstList = BattleManager.GetEventCharacters();

		for (int i = 0; i < lstList.Count; ++i)
		{
			var x = lstList[i].m_cAddress.x;
			var z = lstList[i].m_cAddress.y;
			if (x == nPosX && z == nPosZ)
			{
				return true;
			}
		}

		var oEnemy = EnemyManager.GetCharacters();
		if (oEnemy != null)
		{
			for (int i = 0; i < oEnemy.Length; ++i)
			{
				if (oEnemy[i].m_bNullCharacter)
				{
					continue;
				}

				var x = oEnemy[i].m_cCharacter.m_cAddress.x;
				var z = oEnemy[i].m_cCharacter.m_cAddress.y;
				if (x == nPosX && z == nPosZ)
				{
					return true;
				}
			}
		}

		return false;
	}

	// キャラクターを大量で取得
	public static List<Character> GetCharacters(ref Vector3 vCheckPos, float fCheckDist)
	{
		// fCheckDist is a squared distance from vCheckPos, with no height zeroing. Event
		// characters are measured from their refreshed cell address, and the small boss from its
		// world position rather than its local one.
		s_lstTempCharacters.Clear();
		var oPlayer					= PlayerManager.GetCharacters();
		Vector3 vPos				= GlobalParam.vZero;

		for (int i = 0; i < oPlayer.Length; ++i)
		{
			if (oPlayer[i].m_bNullCharacter)
			{
				continue;
			}

			vPos					= oPlayer[i].m_cCharacter.GetSelfTrans().localPosition;

			float fDist				= (vPos - vCheckPos).sqrMagnitude;
			if (fDist <= fCheckDist)
			{
				s_lstTempCharacters.Add(oPlayer[i].m_cCharacter);
			}
		}

		List<EventCharacter> lstList		= BattleManager.GetEventCharacters();
		for (int i = 0, nLength = lstList.Count; i < nLength; ++i)
		{
			lstList[i].UpdateFieldAddress();
			vPos.x							= lstList[i].m_cAddress.x;
			vPos.z							= lstList[i].m_cAddress.y;
			float fDist						= (vPos - vCheckPos).sqrMagnitude;
			if (fDist <= fCheckDist)
			{
				s_lstTempCharacters.Add(lstList[i]);
			}
		}

		var oEnemy					= EnemyManager.GetCharacters();

		for (int i = 0; i < oEnemy.Length; ++i)
		{
			if (oEnemy[i].m_bNullCharacter)
			{
				continue;
			}

			if (oEnemy[i].m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS)
			{
				vPos = oEnemy[i].m_cCharacter.GetSelfTrans().position;
			}
			else
			{
				vPos					= oEnemy[i].m_cCharacter.GetSelfTrans().localPosition;
			}
			float fDist					= (vPos - vCheckPos).sqrMagnitude;
			if (fDist <= fCheckDist)
			{
				s_lstTempCharacters.Add(oEnemy[i].m_cCharacter);
			}
		}

		return s_lstTempCharacters;
	}

	//	指定したマスにいるキャラクターを取得
	public static List<Character> GetCharacters(int nAddressX, int nAddressZ)
	{
		s_lstTempCharacters.Clear();
		FieldAddress oFieldAddress = new FieldAddress();

		var oPlayer = PlayerManager.GetCharacters();

		for (int i = 0; i < oPlayer.Length; ++i)
		{
			if (oPlayer[i].m_bNullCharacter)
			{
				continue;
			}

			// 復活中はレスポンスボックスの位置でアドレスを確定
			if (oPlayer[i].m_cCharacter.GetResponseBoxController().IsGround())
			{
				// A character whose response box is grounded is matched by the box's cell first;
				// if that cell differs, it can still match by its own address when alive.
				oPlayer[i].m_cCharacter.GetResponseBoxController().GetFieldAddress(ref oFieldAddress);

				if (oFieldAddress.x == nAddressX && oFieldAddress.y == nAddressZ)
				{
					s_lstTempCharacters.Add(oPlayer[i].m_cCharacter);
					continue;
				}
			}

			if (!oPlayer[i].m_cCharacter.m_bIsAliveFlag)
			{
				continue;
			}

			var x = oPlayer[i].m_cCharacter.m_cAddress.x;
			var z = oPlayer[i].m_cCharacter.m_cAddress.y;
			if (x == nAddressX && z == nAddressZ)
			{
				s_lstTempCharacters.Add(oPlayer[i].m_cCharacter);
			}
		}

		// Event characters match by stored address alone.
		List<EventCharacter> lstList = BattleManager.GetEventCharacters();

		for (int i = 0; i < lstList.Count; ++i)
		{
			var x = lstList[i].m_cAddress.x;
			var z = lstList[i].m_cAddress.y;
			if (x == nAddressX && z == nAddressZ)
			{
				s_lstTempCharacters.Add(lstList[i]);
			}
		}

		var oEnemy = EnemyManager.GetCharacters();

		for (int i = 0; i < oEnemy.Length; ++i)
		{
			if (oEnemy[i].m_bNullCharacter)
			{
				continue;
			}

			// 復活中はレスポンスボックスの位置でアドレスを確定
			if (oEnemy[i].m_cCharacter.GetResponseBoxController().IsGround())
			{
				oEnemy[i].m_cCharacter.GetResponseBoxController().GetFieldAddress(ref oFieldAddress);

				if (oFieldAddress.x == nAddressX && oFieldAddress.y == nAddressZ)
				{
					s_lstTempCharacters.Add(oEnemy[i].m_cCharacter);
					continue;
				}
			}

			if (!oEnemy[i].m_cCharacter.m_bIsAliveFlag)
			{
				continue;
			}

			var x = oEnemy[i].m_cCharacter.m_cAddress.x;
			var z = oEnemy[i].m_cCharacter.m_cAddress.y;
			if (x == nAddressX && z == nAddressZ)
			{
				s_lstTempCharacters.Add(oEnemy[i].m_cCharacter);
			}
		}

		return s_lstTempCharacters;
	}

	// レスポンスボックス
	public static ResponseBoxController GetResponseBox(ref Vector3 vCheckPos, float fCheckDist)
	{

		// The check point's height is forced to -0.5 before the squared-distance test; the first
		// box in range wins, players before enemies.
		Vector3 vPos				= vCheckPos;
		vPos.y						= -0.5f;

		var oPlayer					= PlayerManager.GetCharacters();
		for (int i = 0; i < oPlayer.Length; ++i)
		{
			if (oPlayer[i].m_bNullCharacter)
			{
				continue;
			}

			var oResController		= oPlayer[i].m_cCharacter.GetResponseBoxController();
			
			float fDist				= (oResController.GetSelfTrans().localPosition - vPos).sqrMagnitude;
			if (fDist <= fCheckDist)
			{
				return oResController;
			}
		}

		var oEnemy					= EnemyManager.GetCharacters();
		for (int i = 0; i < oEnemy.Length; ++i)
		{
			if (oEnemy[i].m_bNullCharacter)
			{
				continue;
			}

			var oResController		= oEnemy[i].m_cCharacter.GetResponseBoxController();
			if (oResController == null)
			{
				continue;
			}
			float fDist				= (oResController.GetSelfTrans().localPosition - vPos).sqrMagnitude;
			if (fDist <= fCheckDist)
			{
				return oResController;
			}
		}

		return null;
	}

	// ストック中はそのキャラのオブジェクトの上にいる場合にデスボックス内と判定される
	public static ResponseBoxController GetResponseBox(int nAddressX, int nAddressZ)
	{
		// Each non-null character's box is compared by address whatever its state; players are
		// checked before enemies and the first match is returned.
		FieldAddress oFieldAddress = new FieldAddress();

		var oPlayer = PlayerManager.GetCharacters();
		for (int i = 0; i < oPlayer.Length; ++i)
		{
			if (oPlayer[i].m_bNullCharacter)
			{
				continue;
			}

			var oResController = oPlayer[i].m_cResponseBox as ResponseBoxController;
			oResController.GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nAddressX && oFieldAddress.y == nAddressZ)
			{
				return oResController;
			}
		}

		var oEnemy = EnemyManager.GetCharacters();
		for (int i = 0; i < oEnemy.Length; ++i)
		{
			if (oEnemy[i].m_bNullCharacter)
			{
				continue;
			}

			var oResController = oEnemy[i].m_cResponseBox as ResponseBoxController;
			oResController.GetFieldAddress(ref oFieldAddress);

			if (oFieldAddress.x == nAddressX && oFieldAddress.y == nAddressZ)
			{
				return oResController;
			}
		}

		return null;
	}

	// アイテム情報が格納されているオブジェクト情報取得
	public static Transform GetItemObjectRoot()
	{
		if (IsInstance == true)
		{
			return ManagerBase<TileManager>.Instance.m_cItemRoot.transform;
		}

		return null;
	}

	// 指定の場所にアイテムを設置できるか
	public static void SetRandomPos(ref Vector3 vRandomPos)
	{
		// Draws random cells until one has no metal cube in the table and no panel, then writes
		// its x and z; only those two fields of vRandomPos change. At least one such cell must
		// exist, as there is no attempt limit.
		int nAddressX = 0;
		int nAddressZ = 0;

		while (true)
		{
			nAddressX = Random.Range(0, s_TileNum_X);
			nAddressZ = Random.Range(0, s_TileNum_Z);

			// 金属ブロックがあったらとばす
			if (ExistMetalCubeObject(nAddressX,nAddressZ))
			{
				continue;
			}

			// アイテムパネルがあるなら生成しない
			if (ExistItemPanelObject(nAddressX, nAddressZ))
			{
				continue;
			}

			vRandomPos.x = nAddressX;
			vRandomPos.z = nAddressZ;
			break;
		}
	}

	// 指定の場所にある
	public static ESEARCH_OBJECT_ID GetSearchObjectID(int nPosX, int nPosZ)
	{
		// Cells outside the grid, and any cell when there is no instance, read as eNOT_OBJECT.
		if ( nPosX >= s_TileNum_X || nPosX < 0 )
		{
			return ESEARCH_OBJECT_ID.eNOT_OBJECT;
		}

		if (nPosZ >= s_TileNum_Z || nPosZ < 0)
		{
			return ESEARCH_OBJECT_ID.eNOT_OBJECT;
		}

		if (IsInstance)
		{
			return ManagerBase<TileManager>.Instance.m_aSearchObjectTable[nPosX, nPosZ];
		}

		return ESEARCH_OBJECT_ID.eNOT_OBJECT;
	}

	// 安全マスかどうか
	public static bool IsSafeArea(ESEARCH_OBJECT_ID eID)
	{
		// Status items, shops and plain or warning tiles count as safe; every other ID,
		// eNOT_OBJECT included, does not.
		return (
			eID == ESEARCH_OBJECT_ID.eITEM ||
			eID == ESEARCH_OBJECT_ID.eSHOP ||
			eID == ESEARCH_OBJECT_ID.eTILE ||
			eID == ESEARCH_OBJECT_ID.eTILE_WARNING
			 );
	}

	//=============================================================
	// 指定の方向の前方にキャラがいたか取得(矢印パネルで利用する)
	//=============================================================
	public static List<Character> GetFrontOfCharacter(EMOVE_DIRECTION eDir,ref Vector3 vSelfPos,int nSelfUuID,float fCheckDist)
	{
		// Lists live players and enemies other than nSelfUuID that BattleUtility.IsFrontOfObject
		// places ahead in eDir and whose squared distance is strictly below fCheckDist.
		s_lstTempCharacters.Clear();
		Vector3 vPos					= GlobalParam.vZero;

		var oPlayer						= PlayerManager.GetCharacters();
		for (int i = 0; i < oPlayer.Length; ++i)
		{
			if (oPlayer[i].m_bNullCharacter)
			{
				continue;
			}

			if(!oPlayer[i].m_cCharacter.m_bIsAliveFlag)
			{
				continue;
			}

			// 自分自身は除く
			if (nSelfUuID == oPlayer[i].m_cCharacter.GetUniqueID())
			{
				continue;
			}

			vPos						= oPlayer[i].m_cCharacter.GetSelfTrans().localPosition;

			if (!BattleUtility.IsFrontOfObject(eDir, ref vSelfPos, ref vPos))
			{
				continue;
			}

			float fDist					= (vSelfPos - vPos).sqrMagnitude;

			if (fDist < fCheckDist)
			{
				s_lstTempCharacters.Add(oPlayer[i].m_cCharacter);
			}
		}

		var oEnemy						= EnemyManager.GetCharacters();
		for (int i = 0; i < oEnemy.Length; ++i)
		{
			if (oEnemy[i].m_bNullCharacter)
			{
				continue;
			}

			if (!oEnemy[i].m_cCharacter.m_bIsAliveFlag)
			{
				continue;
			}

			// 自分自身は除く
			if (nSelfUuID == oEnemy[i].m_cCharacter.GetUniqueID())
			{
				continue;
			}

			vPos						= oEnemy[i].m_cCharacter.GetSelfTrans().localPosition;

			if (!BattleUtility.IsFrontOfObject(eDir, ref vSelfPos, ref vPos))
			{
				continue;
			}

			float fDist					= (vSelfPos - vPos).sqrMagnitude;

			if (fDist < fCheckDist)
			{
				s_lstTempCharacters.Add(oEnemy[i].m_cCharacter);
			}
		}

		return s_lstTempCharacters;
	}
}
