/*
 * Pools and drives the junk pickups of a battle. At Start it reads a pool size per junk kind from
 * ObjectPoolManager, pre-instantiates that many JunkObjects under one root, and hands them out
 * round-robin through static per-kind cursors. The static Create methods take the next pooled
 * object, set its scatter power and ID, and append it to the alive list. Each Update walks that
 * list from the end, moves live junk, resets timed-out junk, and offers the rest to players and
 * then enemies for suction (spread over frames in windows of about 100) and pickup. Character
 * heads come from separate per-level pools built when a battle or tutorial starts, and the battle
 * notifications reset junk, clear the alive list and release heads.
 */
using System.Collections.Generic;
using UnityEngine;
using static GameDefine;
using Stage;
using static Chara_Status;

/// <summary>
/// Singleton through ManagerBase. The static methods reach instance state through
/// ManagerBase&lt;JunkManager&gt;.Instance, so they need the manager to exist and Start to have
/// filled the pools.
/// </summary>
public class JunkManager : ManagerBase<JunkManager>
{
	/// <summary>
	/// Only the initial capacity of the alive list, not a cap; the List grows past it if more junk
	/// is added.
	/// </summary>
	private const int ALIVE_MAX_COUNT = 50000;
	/// <summary>
	/// Width of the suction window that Update advances each frame. Both ends are inclusive, so a
	/// window spans up to 101 positions (0..100, then 100..200), and the boundary positions are
	/// processed in two consecutive frames.
	/// </summary>
	private const int FRAME_UPDATE_MAX_COUNT = 100;

    /// <summary>
    /// The eleven non-rare junk IDs, in the same order as slots 0 to 10 that Start fills in
    /// s_aMaxIndexs.
    /// </summary>
    public static readonly Stage.EJUMK_ID[] JUNK_TABLE = { EJUMK_ID.eID_JUNK_NUT, 
                                                            EJUMK_ID.eID_JUNK_SCREW, 
                                                            EJUMK_ID.eID_JUNK_TV,
                                                            EJUMK_ID.eID_JUNK_VACUUM_TUBE, 
                                                            EJUMK_ID.eID_JUNK_MINI_GEAR,
                                                            EJUMK_ID.eID_JUNK_PULG, 
                                                            EJUMK_ID.eID_JUNK_DRY_BATTERY,
                                                            EJUMK_ID.eID_JUNK_GEAR,
                                                            EJUMK_ID.eID_JUNK_ARM, 
                                                            EJUMK_ID.eID_JUNK_DUCT,
                                                            EJUMK_ID.eID_JUNK_IC_CHIP };

	/// <summary>
	/// Parent of every pooled junk and head object. It is created in Start under the battle object
	/// root and returned by GetRootTrans.
	/// </summary>
	private Transform m_cJunkObjectRoot = null;		//ジャンク生成用.

	//自身が生成するジャンクの捜査一覧.
	private static int[] s_aMaxIndexs = null;
	/// <summary>
	/// Per-kind round-robin cursor into the pooled arrays, indexed by (int)EJUMK_ID - 1;
	/// s_aMaxIndexs holds the matching pool sizes. Both are static and sized 14 in Start. Slot k
	/// has to belong to the ID whose value is k + 1, so that the cursor and the size refer to the
	/// same pool.
	/// </summary>
	private static int[] s_aIndexs = null;			//現在の検索Index.
	/// <summary>
	/// Pre-instantiated junk per kind, keyed by (int)EJUMK_ID. It is filled once in Start and
	/// emptied in OnEndBattleSceneNotify.
	/// </summary>
	private Dictionary<int, JunkObject[]> m_dicJunkObjects = new Dictionary<int, JunkObject[]>();

    /// <summary>
    /// Junk currently handed out to gameplay. Update walks it from the end, DestroyJunk removes
    /// disabled entries from it, and the result-screen creators never add to it.
    /// </summary>
    private List<JunkObject> m_lstAliveJunkList = new List<JunkObject>(ALIVE_MAX_COUNT);			//生きてるジャンクの配列.
	
	/// <summary>
	/// Inclusive window of positions, counted back from the last entry of the alive list, whose
	/// junk gets suction this frame.
	/// </summary>
	private int m_nUpdateStartIndex = 0;
	private int m_nUpdateEndIndex = 0;

	//レアジャンクのテーブル.
	private static int[] s_aLotterArray = new int[10];
	/// <summary>
	/// Reusable weight buffers for the lotteries. Each lottery clears and refills them on every
	/// call, so their contents only matter during that call.
	/// </summary>
	private static float[] s_aLotterFloatArray = new float[10];
	
	/// <summary>
	/// Pairs a pooled head object with the character number it belongs to, so the lookups can find
	/// a free head for one character.
	/// </summary>
	private class HeadJunkData
	{
		public CharaHeadJunkObject cHeadJunkObject = null;
		public ECHARACTER_NO m_ePlayerNo = ECHARACTER_NO.eNONE;
	}
	
	/// <summary>
	/// Level 1 and level 3 head pools. CreateCharacterHead replaces these initial sizes, and the
	/// teardown handlers null the entries or the whole arrays.
	/// </summary>
	private HeadJunkData[] m_aPlayerHeadLv1JunkObjects = new HeadJunkData[9];
	private HeadJunkData[] m_aPlayerHeadLv3JunkObjects = new HeadJunkData[4];

	/// <summary>
	/// Builds the junk root and every junk pool once. The root must exist before
	/// BeforehandCreateJunkObject runs, because that method parents each object to it.
	/// </summary>
	private void Start()
	{
		m_cJunkObjectRoot = new GameObject("JunkObjectRoot").transform;
		m_cJunkObjectRoot.SetParent(BattleManager.GetObjectRoot());

		//初期化.
		{
			// Fourteen slots: eleven non-rare kinds followed by three rare kinds.
			s_aIndexs = new int[14];
			s_aMaxIndexs = new int[14];

			// Pool size per kind from ObjectPoolManager. The slot order here is the order the
			// cursor arrays use everywhere else.
			s_aMaxIndexs[0] = ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eJUNK_NUT);
			s_aMaxIndexs[1] = ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eJUNK_SCREW);
			s_aMaxIndexs[2] = ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eJUNK_TV);
			s_aMaxIndexs[3] = ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eJUNK_VACUUM_TUBE);
			s_aMaxIndexs[4] = ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eJUNK_MINI_GEAR);
			s_aMaxIndexs[5] = ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eJUNK_PULG);
			s_aMaxIndexs[6] = ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eJUNK_DRY_BATTERY);
			s_aMaxIndexs[7] = ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eJUNK_GEAR);
			s_aMaxIndexs[8] = ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eJUNK_ARM);
			s_aMaxIndexs[9] = ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eJUNK_DUCT);
			s_aMaxIndexs[10] = ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eJUNK_IC_CHIP);
			s_aMaxIndexs[11] = ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eJUNK_NUT_RARE);
			s_aMaxIndexs[12] = ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eJUNK_SCREW_RARE);
			s_aMaxIndexs[13] = ObjectPoolManager.GetPoolCreateCount(EOBJECT_TYPE.eJUNK_TV_RARE);

			// Each ID may appear only once, because Dictionary.Add throws on a duplicate key.
			BeforehandCreateJunkObject(EJUMK_ID.eID_JUNK_NUT, s_aMaxIndexs[0]);
			BeforehandCreateJunkObject(EJUMK_ID.eID_JUNK_SCREW, s_aMaxIndexs[1]);
			BeforehandCreateJunkObject(EJUMK_ID.eID_JUNK_TV, s_aMaxIndexs[2]);
			BeforehandCreateJunkObject(EJUMK_ID.eID_JUNK_VACUUM_TUBE, s_aMaxIndexs[3]);
			BeforehandCreateJunkObject(EJUMK_ID.eID_JUNK_MINI_GEAR, s_aMaxIndexs[4]);
			BeforehandCreateJunkObject(EJUMK_ID.eID_JUNK_PULG, s_aMaxIndexs[5]);
			BeforehandCreateJunkObject(EJUMK_ID.eID_JUNK_DRY_BATTERY, s_aMaxIndexs[6]);
			BeforehandCreateJunkObject(EJUMK_ID.eID_JUNK_GEAR, s_aMaxIndexs[7]);
			BeforehandCreateJunkObject(EJUMK_ID.eID_JUNK_ARM, s_aMaxIndexs[8]);
			BeforehandCreateJunkObject(EJUMK_ID.eID_JUNK_DUCT, s_aMaxIndexs[9]);
			BeforehandCreateJunkObject(EJUMK_ID.eID_JUNK_IC_CHIP, s_aMaxIndexs[10]);
			BeforehandCreateJunkObject(EJUMK_ID.eID_JUNK_NUT_RARE, s_aMaxIndexs[11]);
			BeforehandCreateJunkObject(EJUMK_ID.eID_JUNK_SCREW_RARE, s_aMaxIndexs[12]);
			BeforehandCreateJunkObject(EJUMK_ID.eID_JUNK_TV_RARE, s_aMaxIndexs[13]);

			// The suction window starts at positions 0..100.
			m_nUpdateStartIndex = 0;
			m_nUpdateEndIndex = FRAME_UPDATE_MAX_COUNT;
		}
	}

	/// <summary>
	/// Takes nCount objects of one kind from the object pool and parks them with the component
	/// disabled at GlobalParam.s_vDisablePos3. The Create methods later pick them by cursor.
	/// </summary>
	private void BeforehandCreateJunkObject(EJUMK_ID eID, int nCount)
	{
		EOBJECT_TYPE eType = GetConvertObjectTypeFromJunkType(eID);

		JunkObject[] aJunks = new JunkObject[nCount];

		for (int i = 0; i < aJunks.Length; ++i)
		{
			GameObject cNewJunkObject = ObjectPoolManager.Instatiate_FromObjectPool((int)eType, m_cJunkObjectRoot);
			JunkObject cJuk = cNewJunkObject.GetComponent<JunkObject>();
			// Stays disabled until a Create method enables it; DestroyJunk treats disabled entries
			// of the alive list as removable.
			cJuk.enabled = false;
			cJuk.GetSelfTrans().localPosition = GlobalParam.s_vDisablePos3;

			aJunks[i] = cJuk;
		}

		m_dicJunkObjects.Add((int)eID, aJunks);
	}


	public override EMANAGER_TYPE ManagerType()
	{
		return EMANAGER_TYPE.eJUNKMANAGER;
	}

	
	/// <summary>
	/// Per frame, moves every entry whose alive flag is set and resets those that report a
	/// time-out. For junk that can be picked up, it runs suction inside the window and acquisition
	/// always. With 250 entries (last index 249) the window goes 0..100, 100..200, 200..300 and
	/// then restarts. With 30 entries it is reset to 0..29 at the start of every frame, so all of
	/// them get suction each frame.
	/// </summary>
	private void Update()
	{
		//プレイヤー1〜4の取得
		PlayerManager.PlayerCharacterData[] aPlayers = PlayerManager.GetCharacters();

		//エネミー1〜7の取得.
		EnemyManager.EnemyCharacterData[] aEnemies = EnemyManager.GetCharacters();

		// Index of the last entry, not the count; it is -1 when the list is empty, and the loop
		// then does not run.
		int nAliveCount = m_lstAliveJunkList.Count - 1;

		//生存しているジャンクの数を参照して、常に計算するかジャンクの増減で動的に計算するか判定。
		
		//1:100ずつ計算をする分割方式.
		if (m_nUpdateStartIndex > nAliveCount)
		{
			// The window has passed the end, so it restarts at 0. With fewer than 100 entries, its
			// end is clamped to the last index.
			if (nAliveCount < FRAME_UPDATE_MAX_COUNT)
			{
				m_nUpdateEndIndex = nAliveCount;
			}
			else
			{
				m_nUpdateEndIndex = FRAME_UPDATE_MAX_COUNT;
			}
			m_nUpdateStartIndex = 0;
		}

		//繰り返し.
		for (int i = nAliveCount; i >= 0; --i)
		{
			// Guards against entries removed while this loop runs; DestroyJunk can remove several
			// at once.
			if (m_lstAliveJunkList.Count <= i)
			{
				continue;
			}

			JunkObject cJunk = m_lstAliveJunkList[i];

			// Dead entries stay in the list until DestroyJunk sweeps disabled ones, and they are
			// skipped here.
			if (cJunk.m_bIsAliveFlag == false)
			{
				continue;
			}

			//1フレームごとのジャンクの移動量と際移動情報をセットする.
			Vector3 vJunkPos = cJunk.GetSelfTrans().localPosition;
			Vector3 vJunkAngle = cJunk.GetSelfTrans().localEulerAngles;

			// UpdateJunkObject advances vJunkPos and vJunkAngle in place. A true result resets the
			// junk instead of writing the new transform.
			bool bIsTimeOut = cJunk.UpdateJunkObject(ref vJunkPos, ref vJunkAngle);

			if (bIsTimeOut == true)
			{
				//消します.
				cJunk.Reset();
			}
			else
			{
				//回転と座標をセットする。
				cJunk.GetSelfTrans().SetPositionAndRotation(vJunkPos, Quaternion.Euler(vJunkAngle.x, vJunkAngle.y, vJunkAngle.z));
				
				//もうじき放てるところだったら何もしないで返る.
				if (cJunk.CanCharacterPickup() == false)
				{
					// Junk that cannot be picked up yet skips both suction and acquisition this
					// frame, although it has already moved.
					continue;
				}
				
				//1フレームで処理するキャラとジャンクの関連性のある処理分だけ行う。
				int nUpdateIndex = nAliveCount - i;
				
				//メインとして計算するか.
				if (m_nUpdateStartIndex <= nUpdateIndex && m_nUpdateEndIndex >= nUpdateIndex && BattleManager.IsBattleFight())
				{
					// The window position counts from the end, so the last (newest) entry is 0.
					// Suction runs only inside the window and only while
					// BattleManager.IsBattleFight is true.
					UpdateSuctionJunk(cJunk, ref vJunkPos, ref aPlayers, ref aEnemies);
				}
				
				// Acquisition is tested for every pickable junk each frame, after suction, and it
				// receives the same vJunkPos that suction takes by ref.
				UpdateAcquireJunk(cJunk, ref vJunkPos, ref aPlayers, ref aEnemies);
			}
		}

		// Both ends move forward by 100; the reset at the top of the next frame catches the window
		// once it passes the last index.
		m_nUpdateEndIndex += FRAME_UPDATE_MAX_COUNT;
		m_nUpdateStartIndex += FRAME_UPDATE_MAX_COUNT;
	}

	/// <summary>
	/// Offers the junk to each non-null player and then, outside rush mode, to each non-null enemy.
	/// The first character whose UpdateAcquireJunkObject returns true ends the search, so players
	/// come before enemies and lower slots before higher ones.
	/// </summary>
	private void UpdateAcquireJunk(JunkObject cJunk, ref Vector3 vJunkPos, ref PlayerManager.PlayerCharacterData[] aPlayers, ref EnemyManager.EnemyCharacterData[] aEnemies)
	{
		for (int p = 0; p < aPlayers.Length; ++p)
		{
			if (aPlayers[p].m_bNullCharacter == true)
			{
				continue;
			}

			if (aPlayers[p].m_cCharacter.UpdateAcquireJunkObject(cJunk, ref vJunkPos) == true)
			{
				//売却ジャンク.
				return;
			}
		}

		// In rush mode, enemies never pick up junk.
		if (ScrapRushManager.IsRushMode() == false)
		{
			for (int e = 0; e < aEnemies.Length; ++e)
			{
				if (aEnemies[e].m_bNullCharacter == true)
				{
					continue;
				}
				
				if (aEnemies[e].m_cCharacter.UpdateAcquireJunkObject(cJunk, ref vJunkPos) == true)
				{
					//売却ジャンク.
					return;
				}
			}
		}
	}

	/// <summary>
	/// Uses the same order and early exit as UpdateAcquireJunk, but does nothing when
	/// IsSuctionCharacter is already true for this junk.
	/// </summary>
	private void UpdateSuctionJunk(JunkObject cJunk, ref Vector3 vJunkPos, ref PlayerManager.PlayerCharacterData[] aPlayers, ref EnemyManager.EnemyCharacterData[] aEnemies)
	{
		if (cJunk.IsSuctionCharacter() == false)
		{
			for (int p = 0; p < aPlayers.Length; ++p)
			{
				if (aPlayers[p].m_bNullCharacter == true)
				{
					continue;
				}
				
				if (aPlayers[p].m_cCharacter.UpdateSuctionJunk(cJunk, ref vJunkPos) == true)
				{
					//売却ジャンク.
					return;
				}
			}

			// Enemies are skipped in rush mode here too.
			if (ScrapRushManager.IsRushMode() == false)
			{
				for (int e = 0; e < aEnemies.Length; ++e)
				{
					if (aEnemies[e].m_bNullCharacter == true)
					{
						continue;
					}
					
					if (aEnemies[e].m_cCharacter.UpdateSuctionJunk(cJunk, ref vJunkPos) == true)
					{
						//売却ジャンク.
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Linear search of the junk table. The first row with that point value wins, and eID_NULL is
	/// returned when no row matches.
	/// </summary>
	public static EJUMK_ID GetJunkIDFromPoint(int nPoint)
	{
		for (int i = 0; i < DatabaseManager.s_cJunk.data.Length; ++i)
		{
			if (DatabaseManager.s_cJunk.data[i].point == nPoint)
			{
				EJUMK_ID eID = (EJUMK_ID)DatabaseManager.s_cJunk.data[i].id;
				return eID;
			}
		}

		return EJUMK_ID.eID_NULL;
	}

	/// <summary>
	/// Runs the same search as GetJunkIDFromPoint, then maps the ID to an object type. It returns
	/// eNONE when no row matches or when the row's ID is not one of the fourteen mapped kinds.
	/// </summary>
	public static EOBJECT_TYPE GetJunkObject(int nPoint)
	{
		for (int i = 0; i < DatabaseManager.s_cJunk.data.Length; ++i)
		{
			if (DatabaseManager.s_cJunk.data[i].point == nPoint)
			{
				EJUMK_ID eID = (EJUMK_ID)DatabaseManager.s_cJunk.data[i].id;
				return GetConvertObjectTypeFromJunkType(eID);
			}
		}
		
		return EOBJECT_TYPE.eNONE;
	}

	/// <summary>
	/// Returns 0 when the junk table has no row for the ID.
	/// </summary>
	public static int GetJunkPoint(EJUMK_ID eJunkID)
	{
		SelroZa.JunkInfo cData = GetJunkData(eJunkID);
		if (cData != null)
		{
			return cData.point;
		}
		return 0;
	}

	/// <summary>
	/// Only nut, screw and TV count here; the other eight non-rare kinds and the rare kinds return
	/// false.
	/// </summary>
	public static bool IsNormalJunk(EJUMK_ID eID)
	{
		switch(eID)
		{
		case EJUMK_ID.eID_JUNK_NUT:
		case EJUMK_ID.eID_JUNK_SCREW:
		case EJUMK_ID.eID_JUNK_TV:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only the three rare variants count; head IDs and all other kinds return false.
	/// </summary>
	public static bool IsRareJunk(EJUMK_ID eID)
	{
		switch(eID)
		{
		case EJUMK_ID.eID_JUNK_NUT_RARE:
		case EJUMK_ID.eID_JUNK_SCREW_RARE:
		case EJUMK_ID.eID_JUNK_TV_RARE:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Scatters a junk from a character, using that character's junk power ranges and
	/// GlobalParam.vOne as the direction. It then initializes the junk at the character's local
	/// position with eIndex and the character itself.
	/// </summary>
	public static void CreateJunkFromPlayer(EJUMK_ID eJunkID, Character cChara, ECHARACTER_NO eIndex)
	{
		Vector3 vDir = GlobalParam.vOne;
		Vector3 vPos = cChara.GetSelfTrans().localPosition;

		EOBJECT_TYPE eType = GetConvertObjectTypeFromJunkType(eJunkID);

		SelroZa.CharacterInfo cCharaData = cChara.GetPlayerCharacterInfo();
		JunkObject cJunk = CreateJunk_Inner(eType, ref vDir, cCharaData.junk_min_power, cCharaData.junk_max_power, cCharaData.junk_up_min_power, cCharaData.junk_up_max_power);
		
		cJunk.Initialize(eIndex, cChara, ref vPos);
	}

	/// <summary>
	/// Spawns the same way as CreateJunkFromPlayer, but initializes through Initialize_IgmoreChara
	/// with only the character's own number and no Character reference.
	/// </summary>
	public static void CreateJunkFormPlayer_LostPanelVer(EJUMK_ID eJunkID, Character cChara, ECHARACTER_NO eSelfCharaNo)
	{
		Vector3 vDir = GlobalParam.vOne;
		Vector3 vPos = cChara.GetSelfTrans().localPosition;
		
		EOBJECT_TYPE eType = GetConvertObjectTypeFromJunkType(eJunkID);
		
		SelroZa.CharacterInfo cCharaData = cChara.GetPlayerCharacterInfo();
		JunkObject cJunk = CreateJunk_Inner(eType, ref vDir, cCharaData.junk_min_power, cCharaData.junk_max_power, cCharaData.junk_up_min_power, cCharaData.junk_up_max_power);

		cJunk.Initialize_IgmoreChara(eSelfCharaNo, ref vPos);
	}

	/// <summary>
	/// Always hands out a TV rare junk, parented to the event character's transform. It is added to
	/// the alive list without an Initialize call.
	/// </summary>
	public static JunkObject GetEventCharacterRareJunk(EventCharacter cChara)
	{
		JunkObject cRetJunk = null;
		
		//レアジャンクの生成.
		EOBJECT_TYPE eObjectType = GetConvertObjectTypeFromJunkType(EJUMK_ID.eID_JUNK_TV_RARE);
		// The round trip through the object type yields eID_JUNK_TV_RARE again.
		EJUMK_ID eID = GetConvertJunkTypeFromObjectType(eObjectType);
		int nIndex = (int)eID - 1;
		int nUseJunkIndex = s_aIndexs[nIndex]++;
		
		cRetJunk = ManagerBase<JunkManager>.Instance.m_dicJunkObjects[(int)eID][nUseJunkIndex];
		cRetJunk.enabled = true;
		cRetJunk.GetSelfTrans().SetParent(cChara.GetSelfTrans());
		cRetJunk.PlayAppearRareJunkEffect();			//出現エフェクト再生.
		cRetJunk.SetID(eID);
		ManagerBase<JunkManager>.Instance.m_lstAliveJunkList.Add(cRetJunk);
		
		// Here the cursor wraps after use, so with a pool of 5 the slots go 0, 1, 2, 3, 4, 0.
		// CreateJunk_Inner instead wraps before use.
		if (nUseJunkIndex >= s_aMaxIndexs[nIndex] - 1)
		{
			s_aIndexs[nIndex] = 0;
		}
		
		return cRetJunk;
	}

	/// <summary>
	/// Creates a rare junk with zero scatter power at vCreatePos and records its field cell from
	/// the position truncated toward zero; for example, (3.7, 0, 5.2) gives cell (3, 5).
	/// </summary>
	public static JunkObject CreateRareJunk(EJUMK_ID eJunkID, ref Vector3 vCreatePos)
	{
		EOBJECT_TYPE eType = GetConvertObjectTypeFromJunkType(eJunkID);

		JunkObject cJunk = CreateJunk(eType, ref vCreatePos, 0.0f, 0.0f, 0.0f, 0.0f);
		cJunk.SetFieldAddress((int)vCreatePos.x, (int)vCreatePos.z);
		return cJunk;
	}

    /// <summary>
    /// Same as the other overload, except that eType is used as given and no field address is set.
    /// </summary>
    public static JunkObject CreateRareJunk(EOBJECT_TYPE eType, ref Vector3 vCreatePos)
    {
        JunkObject cJunk = CreateJunk(eType, ref vCreatePos, 0.0f, 0.0f, 0.0f, 0.0f);
        return cJunk;
    }

	//オブジェクトのタイプから対応するIDを引き出す
	public static JunkObject CreateJunkForRecycleWhale(EOBJECT_TYPE eObjectType, ref Vector3 vPos, ref Vector3 vScatterPower)
	{
		// Returns null for object types with no junk ID. Unlike CreateJunk, the scatter power is
		// taken directly from the given vector, and the junk is initialized with no owner at vPos.
		EJUMK_ID eID = GetConvertJunkTypeFromObjectType(eObjectType);
		if (eID == EJUMK_ID.eID_NULL)
		{
			return null;
		}
		
		int nIndex = (int)eID-1;

		// Round-robin: the cursor returns to 0 once it reaches the pool size minus one. Slots are
		// reused whether or not their earlier junk is still alive.
		int nUseJunkIndex = s_aIndexs[nIndex]++;
		if (nUseJunkIndex >= s_aMaxIndexs[nIndex] - 1)
		{
			//リーセットする.
			s_aIndexs[nIndex] = 0;
			nUseJunkIndex = 0;
		}
		
		JunkObject cRetJunk = null;
		cRetJunk = ManagerBase<JunkManager>.Instance.m_dicJunkObjects[(int)eID][nUseJunkIndex];
		cRetJunk.enabled = true;
		cRetJunk.SetScatterPower(ref vScatterPower);
		cRetJunk.SetID(eID);
		
		cRetJunk.Initialize(ECHARACTER_NO.eNONE, null, ref vPos);
		ManagerBase<JunkManager>.Instance.m_lstAliveJunkList.Add(cRetJunk);
		
		
		if (nUseJunkIndex >= s_aMaxIndexs[nIndex] - 1)
		{
			s_aIndexs[nIndex] = 0;
		}

		return cRetJunk;
	}

	/// <summary>
	/// Shared body of the scatter creators. It picks the next pooled object of the kind, enables
	/// it, sets scatter power from the ranges and direction, sets its ID and appends it to the
	/// alive list. It returns null for unmapped object types, and callers still have to call an
	/// Initialize variant.
	/// </summary>
	private static JunkObject CreateJunk_Inner(EOBJECT_TYPE eObjectType, ref Vector3 vDir, float fMinPower, float fMaxPower, float fUpMinPower, float fUpMaxPower)
	{
		EJUMK_ID eID = GetConvertJunkTypeFromObjectType(eObjectType);
		if (eID == EJUMK_ID.eID_NULL)
		{
			return null;
		}

		int nIndex = (int)eID-1;
		// The cursor wraps to 0 before use once it reaches the pool size minus one, as in
		// CreateJunkForRecycleWhale.
		int nUseJunkIndex = s_aIndexs[nIndex]++;
		if (nUseJunkIndex >= s_aMaxIndexs[nIndex] - 1)
		{
			//リーセットする.
			s_aIndexs[nIndex] = 0;
			nUseJunkIndex = 0;
		}

		JunkObject cRetJunk = null;
		cRetJunk = ManagerBase<JunkManager>.Instance.m_dicJunkObjects[(int)eID][nUseJunkIndex];
		cRetJunk.enabled = true;
		cRetJunk.SetScatterPower(fMinPower, fMaxPower, fUpMinPower, fUpMaxPower, ref vDir);
		cRetJunk.SetID(eID);

		ManagerBase<JunkManager>.Instance.m_lstAliveJunkList.Add(cRetJunk);

		return cRetJunk;
	}

	//取得してないジャンク.規定量になったら消える.
	public static JunkObject CreateJunk(EOBJECT_TYPE eObjectType, ref Vector3 vPos, float fMinPower, float fMaxPower, float fUpMinPower, float fUpMaxPower)
	{
		// Spawns unowned junk at vPos with the given scatter ranges, using GlobalParam.vOne as the
		// direction.
		Vector3 vDir = GlobalParam.vOne;
		JunkObject cJunk = CreateJunk_Inner(eObjectType, ref vDir, fMinPower, fMaxPower, fUpMinPower, fUpMaxPower);
		cJunk.Initialize(ECHARACTER_NO.eNONE, null, ref vPos);

		return cJunk;
	}

	/// <summary>
	/// Places a pooled junk for the result screen: disabled, at world position vPos, then passed to
	/// CreateResultJunk with the parent and team. It is not added to the alive list, so Update
	/// never moves it.
	/// </summary>
	public static JunkObject CreateJunkResult(EJUMK_ID eJunkID, ref Vector3 vPos, ETEAM_TYPE eTeam, Transform cParent)
	{
		int nTypeNo = (int)eJunkID;
		int nIndex = nTypeNo - 1;
		int nUseJunkIndex = s_aIndexs[nIndex]++;
		// This kind's pool is at its end. For IDs up to 8, the first of slots 0 to 7 whose cursor
		// is still below its pool size lends an object instead; for example, if slot 2 is
		// exhausted and slot 0 is at 3 of 10, nut object 3 is used. The exhausted slot itself is
		// never chosen, since its cursor already equals its size after the increment.
		if (nUseJunkIndex >= s_aMaxIndexs[nIndex] - 1)
		{
			bool bFindSameJunk = false;
			//ジャンクが設定したサイズは超えたらカウントがずれて間違った場所にジャンクを生成してしまいBM1.3.1のようなバグが発生します
			//ですので射出ジャンクの場合は周り(ダメ)と被らないかチェックした後に空いている場所を見つけてそこの表示をしています
			if ((int)eJunkID <= 8)//射出ジャンク
			{
				int end = 8;
				for (int i = 0; i < end; ++i)
				{
					if (s_aIndexs[i] < s_aMaxIndexs[i])
					{
						//的スタートの場所にジャンクが設定した数を超えていないのなら
						nTypeNo = i + 1;
						nIndex = i;
						nUseJunkIndex = s_aIndexs[nIndex]++;
						bFindSameJunk = true;
						break;
					}
				}
			}

			// No lender was found, or the kind is rare, so this kind's cursor wraps to 0.
			if (bFindSameJunk == false)
			{
				//終端エラー回避.リーセットする.
				s_aIndexs[nIndex] = 0;
				nUseJunkIndex = 0;
			}
		}
	
		JunkObject cRetJunk = null;
		cRetJunk = ManagerBase<JunkManager>.Instance.m_dicJunkObjects[nTypeNo][nUseJunkIndex];
		// The ID is eJunkID even when another kind's pool lent the object.
		cRetJunk.SetID(eJunkID);
		cRetJunk.enabled = false;
		cRetJunk.GetSelfTrans().position = vPos;
		cRetJunk.CreateResultJunk(cParent, eTeam);
		return cRetJunk;
	}

	/// <summary>
	/// Follows the same borrowing rule as CreateJunkResult, but calls CreateResultBankJunk with
	/// only a parent. It applies vPos as a local position after that call, whereas CreateJunkResult
	/// sets a world position before its call.
	/// </summary>
	public static JunkObject CreateBankJunkResult(EJUMK_ID eJunkID, ref Vector3 vPos, Transform cParent)
	{
		int nTypeNo = (int)eJunkID;
		int nIndex = nTypeNo - 1;
		int nUseJunkIndex = s_aIndexs[nIndex]++;
		if (nUseJunkIndex >= s_aMaxIndexs[nIndex] - 1)
		{
			bool bFindSameJunk = false;
			//ジャンクが設定したサイズは超えたらカウントがずれて間違った場所にジャンクを生成してしまいBM1.3.1のようなバグが発生します
			//ですので射出ジャンクの場合は周り(ダメ)と被らないかチェックした後に空いている場所を見つけてそこの表示をしています
			if ((int)eJunkID <= 8)//射出ジャンク
			{
				int end = 8;
				for (int i = 0; i < end; ++i)
				{
					if (s_aIndexs[i] < s_aMaxIndexs[i])
					{
						//的スタートの場所にジャンクが設定した数を超えていないのなら
						nTypeNo = i + 1;
						nIndex = i;
						nUseJunkIndex = s_aIndexs[nIndex]++;
						bFindSameJunk = true;
						break;
					}
				}
			}

			if (bFindSameJunk == false)
			{
				//終端エラー回避.リーセットする.
				s_aIndexs[nIndex] = 0;
				nUseJunkIndex = 0;
			}
		}
		
		JunkObject cRetJunk = null;
		cRetJunk = ManagerBase<JunkManager>.Instance.m_dicJunkObjects[nTypeNo][nUseJunkIndex];
		cRetJunk.SetID(eJunkID);
		cRetJunk.enabled = false;
		cRetJunk.CreateResultBankJunk(cParent);
		cRetJunk.GetSelfTrans().localPosition = vPos;
		return cRetJunk;
	}
	
	/// <summary>
	/// Disables the given junk, then sweeps the whole alive list from the back and removes every
	/// disabled entry, not only this one. Walking backwards keeps RemoveAt from shifting entries
	/// not yet visited.
	/// </summary>
	public static void DestroyJunk(JunkObject cJunk)
	{
		cJunk.enabled = false;

		int nListCount = ManagerBase<JunkManager>.Instance.m_lstAliveJunkList.Count;

		//後ろから末尾検索にする.
		for (int i = nListCount - 1; i >= 0; --i)
		{
			if (ManagerBase<JunkManager>.Instance.m_lstAliveJunkList[i].enabled == true)
			{
				continue;
			}

			ManagerBase<JunkManager>.Instance.m_lstAliveJunkList.RemoveAt(i);
		}
	}

	/// <summary>
	/// Resets and disables every pooled junk before building the head pools for the new battle.
	/// </summary>
	public override void OnStartBattleNotify()
    {
        foreach (JunkObject[] aJunks in m_dicJunkObjects.Values)
        {
            for (int i = 0; i < aJunks.Length; ++i)
            {
                JunkObject cJuk = aJunks[i];
				cJuk.Reset();
                cJuk.enabled = false;
            }
        }
        CreateCharacterHead();
	}

	/// <summary>
	/// Builds the head pools only; pooled junk is not reset here.
	/// </summary>
	public override void OnStartTutorialNotify(TutorialManager.ESEQ_STATE eSequence)
	{
		CreateCharacterHead();
	}
	
	/// <summary>
	/// Resets every pooled junk, returns each head object to ObjectPoolManager and drops both head
	/// arrays, then clears the alive list and restarts the suction window. The head arrays are null
	/// afterwards, so CreateCharacterHead has to run before any head lookup.
	/// </summary>
	public override void OnEndTutorialNotify(TutorialManager.ESEQ_STATE eSequence)
	{
		foreach (JunkObject[] aJunks in m_dicJunkObjects.Values)
		{
			for (int i = 0; i < aJunks.Length; ++i)
			{
				JunkObject cJuk = aJunks[i];
				cJuk.Reset();
				cJuk.enabled = false;
			}
		}

		//初期化したので作り直す.
		if (m_aPlayerHeadLv1JunkObjects != null)
		{
			for (int h = 0; h < m_aPlayerHeadLv1JunkObjects.Length; ++h)
			{
				if (m_aPlayerHeadLv1JunkObjects[h] == null)
				{
					continue;
				}
				
				m_aPlayerHeadLv1JunkObjects[h].cHeadJunkObject.Reset();
				m_aPlayerHeadLv1JunkObjects[h].cHeadJunkObject.enabled = false;
				ObjectPoolManager.ResetGameObject(m_aPlayerHeadLv1JunkObjects[h].cHeadJunkObject.gameObject);
				m_aPlayerHeadLv1JunkObjects[h] = null;
			}
		}
		m_aPlayerHeadLv1JunkObjects = null;
		if (m_aPlayerHeadLv3JunkObjects != null)
		{
			for (int i = 0; i < m_aPlayerHeadLv3JunkObjects.Length; ++i)
			{
				if (m_aPlayerHeadLv3JunkObjects[i] == null)
				{
					continue;
				}
				
				m_aPlayerHeadLv3JunkObjects[i].cHeadJunkObject.Reset();
				m_aPlayerHeadLv3JunkObjects[i].cHeadJunkObject.enabled = false;
				ObjectPoolManager.ResetGameObject(m_aPlayerHeadLv3JunkObjects[i].cHeadJunkObject.gameObject);
				m_aPlayerHeadLv3JunkObjects[i] = null;
			}
		}
		m_aPlayerHeadLv3JunkObjects = null;


		m_lstAliveJunkList.Clear();


		m_nUpdateStartIndex = 0;
		m_nUpdateEndIndex = FRAME_UPDATE_MAX_COUNT;
	}
	
	public override void OnFinishBattleNotify()
	{
	}

	/// <summary>
	/// Stops only the junk in the alive list and disables the heads without returning them to the
	/// pool. It then sets every pool cursor back to 0, so the result-screen creators start from
	/// slot 0. Both head arrays must exist, since their lengths are read without a null check.
	/// </summary>
	public override void OnStartBattleResultNotify()
	{
		for(int i=0;i < m_lstAliveJunkList.Count;i++)
		{
			JunkObject cJuk = m_lstAliveJunkList[i];
			cJuk.Reset();
			cJuk.enabled = false;
		}
		for(int i=0;i < m_aPlayerHeadLv1JunkObjects.Length;i++)
		{
			if(m_aPlayerHeadLv1JunkObjects[i] == null)
			{
				continue;
			}
			CharaHeadJunkObject cJuk = m_aPlayerHeadLv1JunkObjects[i].cHeadJunkObject;
			cJuk.Reset();
			cJuk.enabled = false;
		}
		for(int i=0;i < m_aPlayerHeadLv3JunkObjects.Length;i++)
		{
			if(m_aPlayerHeadLv3JunkObjects[i] == null)
			{
				continue;
			}
			CharaHeadJunkObject cJuk = m_aPlayerHeadLv3JunkObjects[i].cHeadJunkObject;
			cJuk.Reset();
			cJuk.enabled = false;
		}
		
		// With every cursor at 0, the result-screen creators hand out each pool's objects from its
		// first slot.
		for(int i = 0;i < s_aIndexs.Length;i++)
		{
			s_aIndexs[i] = 0;
		}
		
		m_lstAliveJunkList.Clear();
	}
	
	/// <summary>
	/// Works like OnEndTutorialNotify, but the head arrays keep their size with every entry set to
	/// null. Because their lengths are read unguarded, the arrays must exist when this runs.
	/// </summary>
	public override void OnRestartBattleSceneNotify()
	{
		//全ジャンクを初期化する.
		foreach (JunkObject[] aJunks in m_dicJunkObjects.Values)
		{
			for (int i = 0; i < aJunks.Length; ++i)
			{
				JunkObject cJuk = aJunks[i];
				cJuk.Reset();
				cJuk.enabled = false;
			}
		}

		for (int h = 0; h < m_aPlayerHeadLv1JunkObjects.Length; ++h)
		{
			if (m_aPlayerHeadLv1JunkObjects[h] == null)
			{
				continue;
			}

			m_aPlayerHeadLv1JunkObjects[h].cHeadJunkObject.Reset();
			m_aPlayerHeadLv1JunkObjects[h].cHeadJunkObject.enabled = false;
			ObjectPoolManager.ResetGameObject(m_aPlayerHeadLv1JunkObjects[h].cHeadJunkObject.gameObject);
			m_aPlayerHeadLv1JunkObjects[h] = null;
		}

		for (int i = 0; i < m_aPlayerHeadLv3JunkObjects.Length; ++i)
		{
			if (m_aPlayerHeadLv3JunkObjects[i] == null)
			{
				continue;
			}

			m_aPlayerHeadLv3JunkObjects[i].cHeadJunkObject.Reset();
			m_aPlayerHeadLv3JunkObjects[i].cHeadJunkObject.enabled = false;
			ObjectPoolManager.ResetGameObject(m_aPlayerHeadLv3JunkObjects[i].cHeadJunkObject.gameObject);
			m_aPlayerHeadLv3JunkObjects[i] = null;
		}

		m_lstAliveJunkList.Clear();


		m_nUpdateStartIndex = 0;
		m_nUpdateEndIndex = FRAME_UPDATE_MAX_COUNT;
	}

	/// <summary>
	/// Returns every pooled junk and head object to ObjectPoolManager and empties the per-kind
	/// dictionary. Only Start fills that dictionary, so the Create methods find no arrays
	/// afterwards.
	/// </summary>
	public override void OnEndBattleSceneNotify()
    {
        foreach (JunkObject[] aJunks in m_dicJunkObjects.Values)
        {
            for (int i = 0; i < aJunks.Length; ++i)
            {
                JunkObject cJuk = aJunks[i];
                cJuk.Reset();
                cJuk.enabled = false;
				ObjectPoolManager.ResetGameObject(cJuk.gameObject);
            }
        }

		//初期化したので作り直す.
		if(m_aPlayerHeadLv1JunkObjects != null)
		{
			for(int h = 0;h < m_aPlayerHeadLv1JunkObjects.Length;++h)
			{
				if(m_aPlayerHeadLv1JunkObjects[h] == null)
				{
					continue;
				}
				
				m_aPlayerHeadLv1JunkObjects[h].cHeadJunkObject.Reset();
				m_aPlayerHeadLv1JunkObjects[h].cHeadJunkObject.enabled = false;
				ObjectPoolManager.ResetGameObject(m_aPlayerHeadLv1JunkObjects[h].cHeadJunkObject.gameObject);
				m_aPlayerHeadLv1JunkObjects[h] = null;
			}
		}
		m_aPlayerHeadLv1JunkObjects = null;
		if(m_aPlayerHeadLv3JunkObjects != null)
		{
			for(int i = 0;i < m_aPlayerHeadLv3JunkObjects.Length;++i)
			{
				if(m_aPlayerHeadLv3JunkObjects[i] == null)
				{
					continue;
				}
				
				m_aPlayerHeadLv3JunkObjects[i].cHeadJunkObject.Reset();
				m_aPlayerHeadLv3JunkObjects[i].cHeadJunkObject.enabled = false;
				ObjectPoolManager.ResetGameObject(m_aPlayerHeadLv3JunkObjects[i].cHeadJunkObject.gameObject);
				m_aPlayerHeadLv3JunkObjects[i] = null;
			}
		}
		m_aPlayerHeadLv3JunkObjects = null;

		m_dicJunkObjects.Clear();
	}
	
	/// <summary>
	/// Sizes both head pools by game mode, then fills them with a block of heads for each non-null
	/// player and after that for each non-null, non-boss enemy. Local battle and tutorial get 48
	/// slots with 12 per character, mission gets 96 with 12 each, rush gets 11 with 1 each, and any
	/// other mode gets empty arrays. With four players and no enemy heads in local battle, the 48
	/// slots fill exactly; unfilled slots stay null.
	/// </summary>
	private void CreateCharacterHead()
	{
		//キャラクターの情報を取得.
		PlayerManager.PlayerCharacterData[] aPlayers = PlayerManager.GetCharacters();

		int nHeadDataIndex = 0;
		int nCreateCharaPlayerNum = 0;
		int nHeadNum = 0;

		switch(GameParam.GetGameMode())
		{
		case EGAME_MODE.eLOCAL_BATTLE:
		case EGAME_MODE.eTUTORIAL:
			nHeadNum = 48;
			// 48 / 4 gives 12 heads per character.
			nCreateCharaPlayerNum = nHeadNum / 4;
			break;
		case EGAME_MODE.eMISSION:
			nHeadNum = 96;
			// 96 / 8 gives 12 heads per character.
			nCreateCharaPlayerNum = nHeadNum / 8;
			break;
		case EGAME_MODE.eRUSH_MODE:
			nHeadNum = 11;
			nCreateCharaPlayerNum = 1;
			break;
		}

		//予め作っておくプレイヤーレベル1の頭を、参加人数分作る.
		m_aPlayerHeadLv1JunkObjects = new HeadJunkData[nHeadNum];
		for(int i=0;i < aPlayers.Length;++i)
		{
			if(aPlayers[i].m_bNullCharacter == true)
			{
				continue;
			}
			for(int k = 0;k < nCreateCharaPlayerNum;++k)
			{
				GameObject cNewJunkObject = ObjectPoolManager.Instatiate_FromObjectPool(EOBJECT_TYPE.eHEAD_PLAYER_LV_01, m_cJunkObjectRoot);
				m_aPlayerHeadLv1JunkObjects[nHeadDataIndex] = new HeadJunkData();
				m_aPlayerHeadLv1JunkObjects[nHeadDataIndex].m_ePlayerNo = aPlayers[i].m_ePlayerNo;
				m_aPlayerHeadLv1JunkObjects[nHeadDataIndex].cHeadJunkObject = cNewJunkObject.GetComponent<CharaHeadJunkObject>();
				m_aPlayerHeadLv1JunkObjects[nHeadDataIndex].cHeadJunkObject.enabled = false;
				nHeadDataIndex++;
			}
		}
		{
			EnemyManager.EnemyCharacterData[] aEnemy = EnemyManager.GetCharacters();

			// A null enemy array means no enemy heads are created.
			if(aEnemy != null)
			{
				for(int i=0;i < aEnemy.Length;++i)
				{
					if(aEnemy[i].m_bNullCharacter == true)
					{
						continue;
					}
					//ボスは作成しない
					if(aEnemy[i].m_ePlayerNo == ECHARACTER_NO.eBIG_BOSS)
					{
						continue;
					}
					//ボスは作成しない
					if(aEnemy[i].m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS)
					{
						continue;
					}
				
					for(int k = 0;k < nCreateCharaPlayerNum;++k)
					{
						GameObject cNewJunkObject = ObjectPoolManager.Instatiate_FromObjectPool(EOBJECT_TYPE.eHEAD_PLAYER_LV_01, m_cJunkObjectRoot);
						m_aPlayerHeadLv1JunkObjects[nHeadDataIndex] = new HeadJunkData();
						m_aPlayerHeadLv1JunkObjects[nHeadDataIndex].m_ePlayerNo = aEnemy[i].m_ePlayerNo;
						m_aPlayerHeadLv1JunkObjects[nHeadDataIndex].cHeadJunkObject = cNewJunkObject.GetComponent<CharaHeadJunkObject>();
						m_aPlayerHeadLv1JunkObjects[nHeadDataIndex].cHeadJunkObject.enabled = false;
						nHeadDataIndex++;
					}
				}
			}
		}
		
		//予め作っておくプレイヤーレベル3の頭を作る.
		nHeadDataIndex = 0;
		// The level 3 pool is filled from index 0 with the same layout as the level 1 pool.
		m_aPlayerHeadLv3JunkObjects = new HeadJunkData[nHeadNum];
		for(int i=0;i < aPlayers.Length;++i)
		{
			if(aPlayers[i].m_bNullCharacter == true)
			{
				continue;
			}
			for(int k = 0;k < nCreateCharaPlayerNum;++k)
			{
				GameObject cNewJunkObject = ObjectPoolManager.Instatiate_FromObjectPool(EOBJECT_TYPE.eHEAD_PLAYER_LV_03, m_cJunkObjectRoot);
				m_aPlayerHeadLv3JunkObjects[nHeadDataIndex] = new HeadJunkData();
				m_aPlayerHeadLv3JunkObjects[nHeadDataIndex].m_ePlayerNo = aPlayers[i].m_ePlayerNo;
				m_aPlayerHeadLv3JunkObjects[nHeadDataIndex].cHeadJunkObject = cNewJunkObject.GetComponent<CharaHeadJunkObject>();
				m_aPlayerHeadLv3JunkObjects[nHeadDataIndex].cHeadJunkObject.enabled = false;
				nHeadDataIndex++;
			}
		}
		{
			EnemyManager.EnemyCharacterData[] aEnemy = EnemyManager.GetCharacters();
			if(aEnemy != null)
			{
				for(int i=0;i < aEnemy.Length;++i)
				{
					if(aEnemy[i].m_bNullCharacter == true)
					{
						continue;
					}
					if(aEnemy[i].m_ePlayerNo == ECHARACTER_NO.eBIG_BOSS)
					{
						continue;
					}
					if(aEnemy[i].m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS)
					{
						continue;
					}
					for(int k = 0;k < nCreateCharaPlayerNum;++k)
					{
						GameObject cNewJunkObject = ObjectPoolManager.Instatiate_FromObjectPool(EOBJECT_TYPE.eHEAD_PLAYER_LV_03, m_cJunkObjectRoot);
						m_aPlayerHeadLv3JunkObjects[nHeadDataIndex] = new HeadJunkData();
						m_aPlayerHeadLv3JunkObjects[nHeadDataIndex].m_ePlayerNo = aEnemy[i].m_ePlayerNo;
						m_aPlayerHeadLv3JunkObjects[nHeadDataIndex].cHeadJunkObject = cNewJunkObject.GetComponent<CharaHeadJunkObject>();
						m_aPlayerHeadLv3JunkObjects[nHeadDataIndex].cHeadJunkObject.enabled = false;
						nHeadDataIndex++;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Linear search by ID. It returns null when the table has no row for the ID, which
	/// GetJunkPoint turns into 0.
	/// </summary>
	public static SelroZa.JunkInfo GetJunkData(EJUMK_ID eJunkID)
	{
		for (int i = 0; i < DatabaseManager.s_cJunk.data.Length; ++i)
		{
			if (DatabaseManager.s_cJunk.data[i].id == (int)eJunkID)
			{
				return DatabaseManager.s_cJunk.data[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Maps each of the fourteen junk object types to its ID. Anything else, heads included, gives
	/// eID_NULL, for which CreateJunk_Inner and CreateJunkForRecycleWhale return null.
	/// </summary>
	public static EJUMK_ID GetConvertJunkTypeFromObjectType(EOBJECT_TYPE eObjectType)
	{
		switch (eObjectType)
		{
		//通常.
		case EOBJECT_TYPE.eJUNK_NUT:
			return EJUMK_ID.eID_JUNK_NUT;
		case EOBJECT_TYPE.eJUNK_SCREW:
			return EJUMK_ID.eID_JUNK_SCREW;
		case EOBJECT_TYPE.eJUNK_TV:
			return EJUMK_ID.eID_JUNK_TV;

		//射出.
		case EOBJECT_TYPE.eJUNK_GEAR:
			return EJUMK_ID.eID_JUNK_GEAR;
		case EOBJECT_TYPE.eJUNK_MINI_GEAR:
			return EJUMK_ID.eID_JUNK_MINI_GEAR;
        case EOBJECT_TYPE.eJUNK_PULG:
			return EJUMK_ID.eID_JUNK_PULG;
		case EOBJECT_TYPE.eJUNK_ARM:
			return EJUMK_ID.eID_JUNK_ARM;
        case EOBJECT_TYPE.eJUNK_IC_CHIP:
			return EJUMK_ID.eID_JUNK_IC_CHIP;
        case EOBJECT_TYPE.eJUNK_DUCT:
			return EJUMK_ID.eID_JUNK_DUCT;
        case EOBJECT_TYPE.eJUNK_VACUUM_TUBE:
			return EJUMK_ID.eID_JUNK_VACUUM_TUBE;
		case EOBJECT_TYPE.eJUNK_DRY_BATTERY:
			return EJUMK_ID.eID_JUNK_DRY_BATTERY;

		//レア.
		case EOBJECT_TYPE.eJUNK_NUT_RARE:
			return EJUMK_ID.eID_JUNK_NUT_RARE;
		case EOBJECT_TYPE.eJUNK_SCREW_RARE:
			return EJUMK_ID.eID_JUNK_SCREW_RARE;
		case EOBJECT_TYPE.eJUNK_TV_RARE:
			return EJUMK_ID.eID_JUNK_TV_RARE;
		}

		return EJUMK_ID.eID_NULL;
	}

	/// <summary>
	/// Inverse of GetConvertJunkTypeFromObjectType for the same fourteen kinds; any other ID gives
	/// eNONE.
	/// </summary>
	public static EOBJECT_TYPE GetConvertObjectTypeFromJunkType(EJUMK_ID eJunkType)
	{
		switch (eJunkType)
		{
		//通常.
		case EJUMK_ID.eID_JUNK_NUT:
			return EOBJECT_TYPE.eJUNK_NUT;
		case EJUMK_ID.eID_JUNK_SCREW:
			return EOBJECT_TYPE.eJUNK_SCREW;
		case EJUMK_ID.eID_JUNK_TV:
			return EOBJECT_TYPE.eJUNK_TV;

		//射出.
		case EJUMK_ID.eID_JUNK_GEAR:
			return EOBJECT_TYPE.eJUNK_GEAR;
		case EJUMK_ID.eID_JUNK_MINI_GEAR:
			return EOBJECT_TYPE.eJUNK_MINI_GEAR;
        case EJUMK_ID.eID_JUNK_PULG:
			return EOBJECT_TYPE.eJUNK_PULG;
		case EJUMK_ID.eID_JUNK_ARM:
			return EOBJECT_TYPE.eJUNK_ARM;
        case EJUMK_ID.eID_JUNK_IC_CHIP:
			return EOBJECT_TYPE.eJUNK_IC_CHIP;
        case EJUMK_ID.eID_JUNK_DUCT:
			return EOBJECT_TYPE.eJUNK_DUCT;
        case EJUMK_ID.eID_JUNK_VACUUM_TUBE:
			return EOBJECT_TYPE.eJUNK_VACUUM_TUBE;
		case EJUMK_ID.eID_JUNK_DRY_BATTERY:
			return EOBJECT_TYPE.eJUNK_DRY_BATTERY;

		//レア.
		case EJUMK_ID.eID_JUNK_NUT_RARE:
			return EOBJECT_TYPE.eJUNK_NUT_RARE;
		case EJUMK_ID.eID_JUNK_SCREW_RARE:
			return EOBJECT_TYPE.eJUNK_SCREW_RARE;
		case EJUMK_ID.eID_JUNK_TV_RARE:
			return EOBJECT_TYPE.eJUNK_TV_RARE;
		}
		
		return EOBJECT_TYPE.eNONE;
	}

	public static Transform GetRootTrans()
	{
		return ManagerBase<JunkManager>.Instance.m_cJunkObjectRoot;
	}

	/// <summary>
	/// Returns the manager's own list, not a copy, so callers' changes affect what Update walks.
	/// </summary>
	public static List<JunkObject> GetAllJunk()
	{
		return ManagerBase<JunkManager>.Instance.m_lstAliveJunkList;
	}

	//キューブから生成するジャンクの数を取得する
	public static int GetCreateJunkNum(SelroZa.CubeInfo cCubeData)
	{
		// Null cube data gives 0 junk.
		if (cCubeData == null)
		{
			return 0;
		}
		// The integer Random.Range excludes its maximum, so min 2 and max 5 yield 2, 3 or 4, and
		// equal bounds yield that value.
		return Random.Range(cCubeData.junk_min_num, cCubeData.junk_max_num);
	}

	//通常ジャンク抽選.
	public static EOBJECT_TYPE GetLotteryJunkObjectType(SelroZa.CubeInfo cCubeData, Character cPushCharacter = null)
	{
		if (cCubeData == null)
		{
			return EOBJECT_TYPE.eJUNK_NUT;
		}

		// Clears the shared buffer so that no weight from an earlier lottery, such as the meteor
		// variant's slots 3 to 6, carries over.
		for (int i = 0; i < s_aLotterArray.Length; ++i)
		{
			s_aLotterArray[i] = 0;
		}

		// Weights for nut, screw and TV. Slots 3 to 6 stay 0, so only those three kinds can be
		// drawn.
		s_aLotterArray[0] = cCubeData.create_nut_rate;
		s_aLotterArray[1] = cCubeData.create_haguruma_rate;
		s_aLotterArray[2] = cCubeData.create_tv_rate;
        s_aLotterArray[3] = 0;
        s_aLotterArray[4] = 0;
        s_aLotterArray[5] = 0;
        s_aLotterArray[6] = 0;

		//アイテムを拾うキャラクターからのジャンク掛け算をかけるか判定.
		if (cPushCharacter != null && cPushCharacter.IsBottomJunkPointRank() == true)
		{
			//ジャンクを上げる.
			s_aLotterArray[0] = cCubeData.create_nut_rate_bottom_rank;
			s_aLotterArray[1] = cCubeData.create_haguruma_rate_bottom_rank;
			s_aLotterArray[2] = cCubeData.create_tv_rate_bottom_rank;
		}
		
		const int NUT_NO = 0;
		const int SCREW_NO = 1;
		const int TV_NO = 2;

		// Lottery returns an index into the weights. Any index other than 0, 1 or 2 falls back to
		// nut, as null cube data does.
		int nDecideJunkNo = GameParamUtil.Lottery(ref s_aLotterArray);
		switch (nDecideJunkNo)
		{
		case NUT_NO:
			return EOBJECT_TYPE.eJUNK_NUT; //0;
		case SCREW_NO:
			return EOBJECT_TYPE.eJUNK_SCREW; //1;
		case TV_NO:
			return EOBJECT_TYPE.eJUNK_TV; //2;

		default:
			return EOBJECT_TYPE.eJUNK_NUT; //0;
		}
	}

    //通常ジャンク抽選.メテオ用.
    public static EOBJECT_TYPE GetLotteryJunkObjectType_Meteor(SelroZa.CubeInfo cCubeData)
    {
        if (cCubeData == null)
        {
            return EOBJECT_TYPE.eJUNK_NUT;
        }

        for (int i = 0; i < s_aLotterArray.Length; ++i)
        {
            s_aLotterArray[i] = 0;
        }

        // Seven weights: the three normal kinds plus mini gear, battery, plug and vacuum tube, in
        // the order of the constants below.
        s_aLotterArray[0] = cCubeData.create_nut_rate;
        s_aLotterArray[1] = cCubeData.create_haguruma_rate;
        s_aLotterArray[2] = cCubeData.create_tv_rate;
        s_aLotterArray[3] = cCubeData.create_minigear_rate;
        s_aLotterArray[4] = cCubeData.create_battery_rate;
        s_aLotterArray[5] = cCubeData.create_pulg_rate;
        s_aLotterArray[6] = cCubeData.create_vacuumtube_rate;

        const int NUT_NO = 0;
        const int SCREW_NO = 1;
        const int TV_NO = 2;
        const int MINIGEAR_NO = 3;
        const int BATTERY_NO = 4;
        const int PULG_NO = 5;
        const int VACUMTUBE_NO = 6;

        // Any index outside 0 to 6 falls back to nut.
        int nDecideJunkNo = GameParamUtil.Lottery(ref s_aLotterArray);
        switch (nDecideJunkNo)
        {
        case NUT_NO:
            return EOBJECT_TYPE.eJUNK_NUT; //0;
        case SCREW_NO:
            return EOBJECT_TYPE.eJUNK_SCREW; //1;
        case TV_NO:
            return EOBJECT_TYPE.eJUNK_TV; //2;
        case MINIGEAR_NO:
            return EOBJECT_TYPE.eJUNK_MINI_GEAR;
        case BATTERY_NO:
            return EOBJECT_TYPE.eJUNK_DRY_BATTERY;
        case PULG_NO:
            return EOBJECT_TYPE.eJUNK_PULG;
        case VACUMTUBE_NO:
            return EOBJECT_TYPE.eJUNK_VACUUM_TUBE;

        default:
            return EOBJECT_TYPE.eJUNK_NUT; //0;
        }
    }

	//レアジャンク抽選.
	public static EJUMK_ID GetLotteryRareJunkID(SelroZa.CubeInfo cCubeData, Character cPushCharacter = null)
	{
		// Null cube data gives no rare junk.
		if (cCubeData == null)
		{
			return EJUMK_ID.eID_NULL;
		}

		for (int i = 0; i < s_aLotterFloatArray.Length; ++i)
		{
			s_aLotterFloatArray[i] = 0;
		}
		
		// A picker in the bottom junk-point rank switches all three rare rates to their
		// bottom-rank values.
		bool bFindRankUpJunk = false;
		
		//アイテムを拾うキャラクターからのジャンク掛け算をかけるか判定.
		if (cPushCharacter != null && cPushCharacter.IsBottomJunkPointRank() == true)
		{
			bFindRankUpJunk = true;
		}
		
		if (bFindRankUpJunk == true)
		{
			//ジャンクを上げる.
			s_aLotterFloatArray[0] = cCubeData.create_rare_nut_rate_bottom_rank;
		}
		else
		{
			s_aLotterFloatArray[0] = cCubeData.create_rare_nut_rate;
		}
		// Three single-slot draws run in the order nut, screw, TV, and the first non-negative
		// result wins. A later kind is therefore only drawn when every earlier draw fails, and
		// eID_NULL is returned when all three fail.
		int nDecideJunkNo = GameParamUtil.Lottery(ref s_aLotterFloatArray);
		if (nDecideJunkNo >= 0)
		{
			return EJUMK_ID.eID_JUNK_NUT_RARE;
		}
		
		
		
		if (bFindRankUpJunk == true)
		{
			//ジャンクを上げる.
			s_aLotterFloatArray[0] = cCubeData.create_rare_haguruma_rate_bottom_rank;
		}
		else
		{
			s_aLotterFloatArray[0] = cCubeData.create_rare_haguruma_rate;
		}
		nDecideJunkNo = GameParamUtil.Lottery(ref s_aLotterFloatArray);
		if (nDecideJunkNo >= 0)
		{
			return EJUMK_ID.eID_JUNK_SCREW_RARE;
		}
		
		
		
		if (bFindRankUpJunk == true)
		{
			//ジャンクを上げる.
			s_aLotterFloatArray[0] = cCubeData.create_rare_tv_rate_bottom_rank;
		}
		else
		{
			s_aLotterFloatArray[0] = cCubeData.create_rare_tv_rate;
		}
		nDecideJunkNo = GameParamUtil.Lottery(ref s_aLotterFloatArray);
		if (nDecideJunkNo >= 0)
		{
			return EJUMK_ID.eID_JUNK_TV_RARE;
		}
		
		return EJUMK_ID.eID_NULL;
	}

	//レアジャンクが生きてるかどうかをやる.
	public static List<JunkObject> GetRareJunk()
	{
		// Builds a new list on each call, holding the alive-list entries whose IsRareJunk is true.
		List<JunkObject> lstAliveJunkList = ManagerBase<JunkManager>.Instance.m_lstAliveJunkList;
		List<JunkObject> lstRareJunk = new List<JunkObject>();

		for (int i = 0; i < lstAliveJunkList.Count; ++i)
		{
			if (lstAliveJunkList[i].IsRareJunk() == true)
			{
				lstRareJunk.Add(lstAliveJunkList[i]);
			}
		}

		return lstRareJunk;
	}

    /// <summary>
    /// Finds a free head of the recorded level for a player character and places it for the result
    /// screen, disabled, at world position vPos, through CreateResultJunk. Only players are
    /// searched, and only levels 1 and 3 have heads. In any other case, or when no head of that
    /// player is free, it returns null; the head is never added to the alive list.
    /// </summary>
    public static JunkObject CreateCharacterHeadResult(ref Chara_Status.CharaHeadHistoryData cData, ref Vector3 vPos, ETEAM_TYPE eTeam, Transform cParent)
    {
		JunkObject cRetJunk = null;
		
		//ヘッド.
		PlayerManager.PlayerCharacterData[] aPlayers = PlayerManager.GetCharacters();
		for (int i = 0; i < aPlayers.Length; ++i)
		{
			if(aPlayers[i].m_bNullCharacter == true)
			{
				continue;
			}

			if(aPlayers[i].m_ePlayerNo == cData.m_ePlayerNo)
			{
				if(cData.m_eLevel == ELEVEL.eLEVEL_1)
				{
					cRetJunk = ManagerBase<JunkManager>.Instance.GetCharaHeadLv1JunkObject(cData.m_ePlayerNo);
					if (cRetJunk == null)
					{
						break;
					}
					cRetJunk.SetID(EJUMK_ID.eID_JUNK_CHARA_HEAD_LV1);
					
					CharaHeadJunkObject cJunkObject = cRetJunk as CharaHeadJunkObject;
					cJunkObject.SetHeadOwnerCharacter(PlayerManager.GetCharacter(cData.m_ePlayerNo), ELEVEL.eLEVEL_1);
					break;
				}
				else
				if(cData.m_eLevel == ELEVEL.eLEVEL_3)
				{
					cRetJunk = ManagerBase<JunkManager>.Instance.GetCharaHeadLv3JunkObject(cData.m_ePlayerNo);
					if (cRetJunk == null)
					{
						break;
					}
					cRetJunk.SetID(EJUMK_ID.eID_JUNK_CHARA_HEAD_LV3);
					
					CharaHeadJunkObject cJunkObject = cRetJunk as CharaHeadJunkObject;
					cJunkObject.SetHeadOwnerCharacter(PlayerManager.GetCharacter(cData.m_ePlayerNo), ELEVEL.eLEVEL_3);
					break;
				}
			}
		}
		
		// Placement happens only when a head was found; otherwise null is returned as is.
		if (cRetJunk != null)
		{
			cRetJunk.GetSelfTrans().position = vPos;
			cRetJunk.enabled = false;
			cRetJunk.CreateResultJunk(cParent, eTeam);
		}
		
		return cRetJunk;
	}
    
	/// <summary>
	/// Spawns the killed character's head for its current level from the head transform's world
	/// position, using 5 to 10 for both the power and the up-power ranges. The head is initialized
	/// with the pushing character's number and added to the alive list. It returns null for other
	/// levels or when every head of that character is alive.
	/// </summary>
	public static JunkObject CreateCharacterHead(Character cPushChara, Character cKillChara)
	{
		CharaHeadJunkObject cHead = null;
		if (cKillChara.GetCurrentLevel() == ELEVEL.eLEVEL_1)
		{

			cHead = ManagerBase<JunkManager>.Instance.GetCharaHeadLv1JunkObject(cKillChara.m_ePlayerNo);
			if (cHead != null)
			{
				cHead.SetID(EJUMK_ID.eID_JUNK_CHARA_HEAD_LV1);
			}
		}
		else if (cKillChara.GetCurrentLevel() == ELEVEL.eLEVEL_3)
		{
			cHead = ManagerBase<JunkManager>.Instance.GetCharaHeadLv3JunkObject(cKillChara.m_ePlayerNo);
			if (cHead != null)
			{
				cHead.SetID(EJUMK_ID.eID_JUNK_CHARA_HEAD_LV3);
			}
		}

		if (cHead == null)
		{
			return null;
		}

		// Enabled before joining the alive list; DestroyJunk would sweep a disabled entry out on
		// its next call.
		cHead.enabled = true;
		cHead.SetHeadOwnerCharacter(cKillChara, cKillChara.GetCurrentLevel());

		Vector3 vPos = cKillChara.GetTransform(Character.ECHARA_TRANSFORM.eHEAD).position;
		Vector3 vScatterPower = GlobalParam.vOne;
		cHead.SetScatterPower(5, 10, 5, 10, ref vScatterPower);
		
		cHead.Initialize(cPushChara.m_ePlayerNo, cKillChara, ref vPos);
		ManagerBase<JunkManager>.Instance.m_lstAliveJunkList.Add(cHead);

		return cHead;
	}
	
	/// <summary>
	/// Returns the first head of that character whose alive flag is false, or null if all are alive
	/// or the character has none. The array must not be null, so CreateCharacterHead has to have
	/// run since the last teardown.
	/// </summary>
	private CharaHeadJunkObject GetCharaHeadLv1JunkObject(ECHARACTER_NO ePlayerNo)
	{
		for (int i = 0; i < m_aPlayerHeadLv1JunkObjects.Length; ++i)
		{
			if (m_aPlayerHeadLv1JunkObjects[i] != null && m_aPlayerHeadLv1JunkObjects[i].m_ePlayerNo == ePlayerNo)
			{
				if (m_aPlayerHeadLv1JunkObjects[i].cHeadJunkObject.m_bIsAliveFlag == false)
				{
					return m_aPlayerHeadLv1JunkObjects[i].cHeadJunkObject;
				}
			}
		}

		return null;
	}
	
	/// <summary>
	/// Same lookup in the level 3 pool, with the same requirement that the array exists.
	/// </summary>
	private CharaHeadJunkObject GetCharaHeadLv3JunkObject(ECHARACTER_NO ePlayerNo)
	{
		for (int i = 0; i < m_aPlayerHeadLv3JunkObjects.Length; ++i)
		{
			if (m_aPlayerHeadLv3JunkObjects[i] != null && m_aPlayerHeadLv3JunkObjects[i].m_ePlayerNo == ePlayerNo)
			{
				if (m_aPlayerHeadLv3JunkObjects[i].cHeadJunkObject.m_bIsAliveFlag == false)
				{
					return m_aPlayerHeadLv3JunkObjects[i].cHeadJunkObject;
				}
			}
		}

		return null;
	}
}
