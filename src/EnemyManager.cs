/*
 * Loads enemy character prefabs, creates enemy instances and tracks them in a fixed table of slots
 * indexed by EEMENY_TYPE, then destroys them at battle boundaries. DoAwake sets the sequence to
 * eINIT. Update then waits for the character databases, queues asset loads, builds the slot table
 * and per-slot skin params, and moves to eLOAD; there it handles finished loads until the queue is
 * empty, then moves to eUPDATE, which IsLoaded reports. Create, CreateBoss and CreateSmallBoss
 * instantiate prefabs under a lazily made EnemyRoot, and every slot loop skips slots whose
 * m_bNullCharacter flag is set. Fever and pause notifications save each live enemy's input state,
 * force eEND, and later restore the saved state.
 */
using SelroZa;
using Chara;
using static GameDefine;
using GamepadInput;
using System.Collections.Generic;
using UnityEngine;

//===================================================
/// <summary>
/// Enemy管理クラス
/// </summary>
//===================================================
public class EnemyManager : ManagerBase<EnemyManager>
{
	/// <summary>
	/// Values 0 to eMAX-1 double as slot indexes into m_aEnemyCharaDatas, m_aEnemyGameParam and
	/// both input-state arrays, and eMAX (12) sizes them; eNONE and eALL are outside that range.
	/// </summary>
	public enum EEMENY_TYPE
	{
		eNONE       = -1,

		eENEMY_1    = 0,
		eENEMY_2,
		eENEMY_3,
		eENEMY_4,
		eSMALL_BOSS,
		eBIG_BOSS,
		eENEMY_5,
		eENEMY_6,
		eENEMY_7,
		eENEMY_8,
		eENEMY_9,
		eENEMY_10,

		eMAX,
		eALL,
	};

	/// <summary>
	/// タイムラインイベントで動かすキャラのトラックID
	/// </summary>
	public enum ECHARA_ID
	{
		eID_ENEMY_BOSS = 0,			// コックピットのキャラ(4人分)
		eID_ENEMY_BOSS_ROBO = 4,	// ボスロボ
		/// <summary>
		/// Implicitly numbered after eID_ENEMY_BOSS_ROBO, so the small boss is 5 and normal enemies
		/// start at 6.
		/// </summary>
		eID_ENEMY_SMALL_BOSS,		// 小ボス
		eID_ENEMY_NORMAL,			// 通常の敵(3人分)
	};

	/// <summary>
	/// Update advances the sequence from eINIT to eLOAD to eUPDATE; IsLoaded reports true only in
	/// eUPDATE.
	/// </summary>
	private enum ESEQ_STATE
	{
		eNONE,
		eINIT,
		eLOAD,
		eUPDATE,
	};

	/// <summary>
	/// Pairs a pending asset handle with the character id under which the loaded prefab is stored
	/// in m_dicCharaLoadedTable.
	/// </summary>
	private class LoadCharaData
	{
		public AssetLoadHandle m_cLoadHandle;		//!< ロードに必要な情報
		public int m_nCharaID;						//!< キャラID
	};
	
	// ここからインスペクターで設定する項目
	[Space(8.0f)] [SerializeField] private GameObject m_cEnemyBase;				//!< 一般的な敵Prefab
	/// <summary>
	/// Instantiated only by CreateBoss; the boss is kept outside the slot table.
	/// </summary>
	[Space(8.0f)] [SerializeField] private GameObject m_cBossEnemy;				//!< ボス
	/// <summary>
	/// Create picks this prefab when the computed character number is eSMALL_BOSS, before it checks
	/// for rush mode.
	/// </summary>
	[Space(8.0f)] [SerializeField] private GameObject m_cSmallBossEnemy;		//!< ボスキャラ（Timeline用格闘キャラ）
	/// <summary>
	/// Create picks this prefab in eRUSH_MODE for every slot except the small boss.
	/// </summary>
	[Space(8.0f)] [SerializeField] private GameObject m_cRushCharaBase;			//!< ラッシュ用キャラ
    // ここまで >>>>>>>>>>>>>>>>

    /// <summary>
    /// エネミーごとに自由に決められるパラメーターの番号（キャラID）
    /// </summary>
    public class EnemyGameParam
    {
        /// <summary>
        /// Update sets eID_SKIN_DOLL_ENEMY_01 for every type except eSMALL_BOSS; Create passes it
        /// to SetParam and uses it to choose the pooled response box type.
        /// </summary>
        public Chara.ECHARACTER_SKIN_ID m_eSkinID;
    }
	/// <summary>
	/// Enemyキャラのパラメータ管理データ
	/// </summary>
	public class EnemyCharacterData
	{
		public Chara.EPLAYER_CHARACTER_ID	m_ePlayerID;		//!< キャラ番号
		public Character	m_cCharacter;		//!< キャラ情報
		public EEMENY_TYPE	m_eType;			//!< 種類
		/// <summary>
		/// Set true by Create and false on every teardown; SetAllCharacterPause only touches slots
		/// where this is true.
		/// </summary>
		public bool			m_bIsAlive;			//!< 存在状態
		public 	ETEAM_TYPE	m_eTeamID;         //!< チームID
		public 	Chara.ECHARACTER_SKIN_ID m_eSkinID;   //!< スキンID
		public ResponseBoxController m_cResponseBox; //!< リスポンスボックスオブジェクトのコントローラー

		// 管理ツール要項目
		public bool m_bNullCharacter = true;		//!< NULLフラグ
		/// <summary>
		/// Update overwrites this with ECHARACTER_NO(4 + slot index); SetPlayerCharacter subtracts
		/// 4 to map a number back to its slot.
		/// </summary>
		public ECHARACTER_NO m_ePlayerNo = ECHARACTER_NO.eENEMY_01;
	}

	/// <summary>
	/// Null until Update's eINIT step runs once the databases are loaded, so methods that index or
	/// iterate it need that step to have run first.
	/// </summary>
	private EnemyCharacterData[]			m_aEnemyCharaDatas;			//!< キャラデータTBLシーンに配置している敵の数だけ作成する

	private Transform						m_cRootTrans;				//!< 親オブジェクトのトランスフォーム
	/// <summary>
	/// Incremented by every Create call, including calls that return null, and reset to 0 in
	/// OnEndBattleSceneNotify.
	/// </summary>
	private int 							m_nEnemyCount = 0;          //!< 敵生成カウント

    /// <summary>
    /// Maps CharacterInfo.id to a loaded prefab; RequestLoadCharacter skips ids already present,
    /// GetCharacterModel reads it, and ReleaseCharacter clears it.
    /// </summary>
    private Dictionary<int, GameObject> 	m_dicCharaLoadedTable = new Dictionary<int, GameObject> ();
	/// <summary>
	/// Holds the input state saved per slot for fever time. Pause uses its own array below, so a
	/// pause during fever does not overwrite the state that fever will restore.
	/// </summary>
	private EINPUT_BEHABIOR[]			   m_aInputBehabiors = new EINPUT_BEHABIOR[(int)EnemyManager.EEMENY_TYPE.eMAX];
	private EINPUT_BEHABIOR[]			   m_aPauseInputBehabiors = new EINPUT_BEHABIOR[(int)EnemyManager.EEMENY_TYPE.eMAX];
	
	/// <summary>
	/// While non-empty, IsCharacterLoaded returns false and Update stays in eLOAD.
	/// </summary>
	private List<LoadCharaData>			   m_lstLoadList = new List<LoadCharaData>();   //!< ロード管理リスト

    /// <summary>
    /// Entries stay null until Update fills them; Create returns null for a slot whose entry is
    /// null.
    /// </summary>
    private EnemyGameParam[]		       m_aEnemyGameParam = new EnemyGameParam[(int)EnemyManager.EEMENY_TYPE.eMAX];
    private UtilSequence<ESEQ_STATE>       m_eSeqState       = new UtilSequence<ESEQ_STATE>();

    /// <summary>
    /// Shared result list for GetEnemyCharacter(int, int), cleared on each call, so a caller must
    /// copy it before calling again.
    /// </summary>
    private static List<Character>         s_lstTempCharaList = new List<Character>(10);   //!< キャラクターのリストを一時的に保存しておく（毎回ご生成するのでGCが発生するかも

	private BossCharacter				    m_cBossCharacter;   //!< ボスキャラ
	/// <summary>
	/// Filled by Create in rush mode and cleared by RestartBattle and OnEndBattleSceneNotify; the
	/// rush query methods search only this list.
	/// </summary>
	private List<RushCharacter>				m_lstRushCharacters = new List<RushCharacter>();
	private SmallBossCharacter				m_cSmallBossCharacter;  //!< ボスキャラ用に動かすキャラ

    public override EMANAGER_TYPE ManagerType() { return EMANAGER_TYPE.eENEMY; }

    // 生成
    protected override void DoAwake()
    {
		// Both game-mode branches start the sequence at eINIT, so Update begins by waiting for the
		// databases.
		var eGameMode = GameParam.GetGameMode();

		if (eGameMode == GameDefine.EGAME_MODE.eMISSION)
		{
			m_eSeqState.ChangeSequence(ESEQ_STATE.eINIT);
		}
		else
		{
			m_eSeqState.ChangeSequence(ESEQ_STATE.eINIT);
		}

	}

	//! @fix 初期化
	public static void Initialize()
	{
	}


	//!< フィーバー状態開始
	public override void OnBattleFerverTimeNotify()
	{
		// During sudden death the enemies keep their input state, and nothing is saved into
		// m_aInputBehabiors.
		if (BattleManager.IsSuddenDeath()) { return ; }

		// 全キャラクターをフィーバー状態に持っていく
		var instance = Instance;
		// Saves each live slot's state before forcing eEND, so OnFerverUIEndCallback can put back
		// exactly what was running.
		for (int i = 0; i < instance.m_aEnemyCharaDatas.Length; i++)
		{
			if (instance.m_aEnemyCharaDatas[i].m_bNullCharacter) { continue; }  // dead chara.
			instance.m_aInputBehabiors[i]= instance.m_aEnemyCharaDatas[i].m_cCharacter.m_cInputBehabior.GetState();
			instance.m_aEnemyCharaDatas[i].m_cCharacter.m_cInputBehabior.SetState(EINPUT_BEHABIOR.eEND);
		}
	}
	//!< フィーバーUIが消えたら。     
	public static void OnFerverUIEndCallback()
	{
		var instance = Instance;
		// Restores by slot index, so it relies on the same slots being filled as when the states
		// were saved.
		for (int i = 0; i < instance.m_aEnemyCharaDatas.Length; i++)
		{
			if (instance.m_aEnemyCharaDatas[i].m_bNullCharacter) { continue; }  // dead chara.
			instance.m_aEnemyCharaDatas[i].m_cCharacter.m_cInputBehabior.SetState(instance.m_aInputBehabiors[i]);
		}
	}


	//!< ポーズ開始
	public override void OnBattlePauseNotify()
	{
		var instance = Instance;
		// Same save-then-freeze pattern as fever time, but into m_aPauseInputBehabiors, so both
		// saved states can exist at once.
		for (int i = 0; i < instance.m_aEnemyCharaDatas.Length; i++)
		{
			if (instance.m_aEnemyCharaDatas[i].m_bNullCharacter) { continue; }  // dead chara.
			instance.m_aPauseInputBehabiors[i]= instance.m_aEnemyCharaDatas[i].m_cCharacter.m_cInputBehabior.GetState();
			instance.m_aEnemyCharaDatas[i].m_cCharacter.m_cInputBehabior.SetState(EINPUT_BEHABIOR.eEND);
		}
	}
	//!< ポーズ終了
	public override void OnBattlePauseEndNotify()
	{
		var instance = Instance;
		// Restores from the pause array only; the fever array is left untouched.
		for (int i = 0; i < instance.m_aEnemyCharaDatas.Length; i++)
		{
			if (instance.m_aEnemyCharaDatas[i].m_bNullCharacter) { continue; }  // dead chara.
			instance.m_aEnemyCharaDatas[i].m_cCharacter.m_cInputBehabior.SetState(instance.m_aPauseInputBehabiors[i]);
		}
	}

    /// <summary>
    /// Acts only in eINIT and eLOAD; once the sequence reaches eUPDATE, this method does nothing.
    /// </summary>
    void Update()
    {
		if (m_eSeqState.GetSequence() == ESEQ_STATE.eINIT)
        {
            // All three databases are needed because RequestLoadCharacter and
            // GetPlayerCharacterInfo read the character and player-character tables.
            if (DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_CHARACTER) && DatabaseManager.IsLoaded(EDB_ID.eDB_PLAYER_CHARACTER) && DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_CHARACTER_SKIN))
            {
                // Queues a load for each character listed under this player character id; the
                // queue is processed in the eLOAD state.
                RequestLoadCharacter( EPLAYER_CHARACTER_ID.eID_PLAYER_CHARA_SWEEPPROTO );
                
                m_aEnemyCharaDatas = new EnemyCharacterData[(int)EEMENY_TYPE.eMAX];
                for (int i = 0; i < m_aEnemyCharaDatas.Length; i++)
                {
                    m_aEnemyCharaDatas[i] = new EnemyCharacterData();
					m_aEnemyCharaDatas[i].m_eType = (EEMENY_TYPE)i;
					// Gives slot i the player number 4 + i, so for example slot 4 (eSMALL_BOSS)
					// gets number 8, which matches Create's nNo + 3 + 1.
					m_aEnemyCharaDatas[i].m_ePlayerNo = (ECHARACTER_NO)(4 + i);
                }

				for (int i = 0; i < m_aEnemyGameParam.Length; ++i)
				{
					var eType = (EEMENY_TYPE)i;
					m_aEnemyGameParam[i] = new EnemyGameParam ();

					ECHARACTER_SKIN_ID eId = ECHARACTER_SKIN_ID.eID_SKIN_DOLL_ENEMY_01;
					if (eType == EEMENY_TYPE.eSMALL_BOSS)
					{
						eId = Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_09;
					}
					m_aEnemyGameParam [i].m_eSkinID = eId;
				}

				m_eSeqState.ChangeSequence(ESEQ_STATE.eLOAD);
			}
        }
		else if (m_eSeqState.GetSequence() == ESEQ_STATE.eLOAD)
		{
			// Handles at most one finished handle per frame. The break after RemoveAt stops the
			// loop from skipping the element that shifts into index i.
			for (int i = 0; i < m_lstLoadList.Count; ++i)
			{
				// 成功
				if (m_lstLoadList[i].m_cLoadHandle.GetLoadState() == EASSET_LOAD_STATE.eSUCCESS)
				{
					GameObject cGO = m_lstLoadList[i].m_cLoadHandle.GetObject<GameObject>();

                    // Loadしたキャラ
                    m_dicCharaLoadedTable.Add(m_lstLoadList[i].m_nCharaID, cGO);

					// The prefab reference is already in the dictionary, so the handle is released
					// with the same owner it was loaded with.
					AssetLoadManager.Unload(ref m_lstLoadList[i].m_cLoadHandle, EASSET_LOAD_OWNER.eCHARACTER);
					m_lstLoadList.RemoveAt(i);
					break;
				}
				// 失敗
				else if (m_lstLoadList[i].m_cLoadHandle.GetLoadState() == EASSET_LOAD_STATE.eFAIL)
				{
					// A failed load is dropped without adding a dictionary entry, so
					// GetCharacterModel later finds no prefab for that id.
					AssetLoadManager.Unload(ref m_lstLoadList[i].m_cLoadHandle, EASSET_LOAD_OWNER.eCHARACTER);
					m_lstLoadList.RemoveAt(i);
					break;
				}
			}

			// すべてロード完了
			if (m_lstLoadList.Count == 0)
			{
				// Also reached on the first eLOAD frame if RequestLoadCharacter queued nothing,
				// for example when every entry was already loaded or had an empty prefab folder or
				// name.
				m_eSeqState.ChangeSequence(ESEQ_STATE.eUPDATE);
			}

		}

    }

    /// <summary>
   /// 事前にキャラデータをロードする
   /// </summary>
    public static void RequestLoadCharacter(EPLAYER_CHARACTER_ID ePlayerID )
    {
		// Resolves each hash in the player character's list to a CharacterInfo; the databases must
		// already be loaded.
		SelroZa.PlayerCharacterInfo cPlayerInfo = EnemyManager.GetPlayerCharacterInfo (ePlayerID);
		for (int i = 0; i < cPlayerInfo.characters.Length; ++i)
		{
			SelroZa.CharacterInfo cInfo = DatabaseFile.GetDatabaseInfoForHash<SelroZa.CharacterInfo>(DatabaseManager.s_cCharacter.data, cPlayerInfo.characters[i]);
            if (EnemyManager.Instance.m_dicCharaLoadedTable.ContainsKey(cInfo.id))
            {
                continue;
            }

            // Entries without a prefab folder or name are skipped, so they never get a load handle
            // or a dictionary entry.
            if (string.IsNullOrEmpty(cInfo.prefab_folder))
            {
                continue;
            }
            if (string.IsNullOrEmpty(cInfo.prefab_name))
            {
                continue;
            }
			// The asset path is the folder string joined directly to the name, with no separator
			// added here.
			Instance.m_lstLoadList.Add (new LoadCharaData (){
				m_cLoadHandle = AssetLoadManager.Load<GameObject> (cInfo.prefab_folder + cInfo.prefab_name, EASSET_LOAD_OWNER.eCHARACTER),
				m_nCharaID = cInfo.id
			});
		}
    }

    /// <summary>
    /// ロードしたキャラを削除する
    /// </summary>
    public static void ReleaseCharacter()
    {
        // Clears the prefab table first; the loop then destroys instances and returns their
        // response boxes to the object pool.
        EnemyManager.Instance.m_dicCharaLoadedTable.Clear();

        // 遷移時にロードしたキャラを解放する及び生成したキャラを削除する
        foreach (var data in EnemyManager.Instance.m_aEnemyCharaDatas )
        {
            // Only filled slots hold an instance to destroy; the flags and references are reset on
            // every slot.
            if (!data.m_bNullCharacter)
            {
                UnityEngine.GameObject.Destroy(data.m_cCharacter.gameObject);
            }
            data.m_cCharacter    = null;
            data.m_bNullCharacter = true;
            data.m_bIsAlive       = false;

			// Checked for null because a slot that was never created has no response box.
			if (data.m_cResponseBox != null)
			{
				ObjectPoolManager.ResetGameObject (data.m_cResponseBox.gameObject);
			}
			data.m_cResponseBox = null;
        }
		if (EnemyManager.Instance.m_cBossCharacter != null)
		{
			UnityEngine.GameObject.Destroy(EnemyManager.Instance.m_cBossCharacter.gameObject);
			EnemyManager.Instance.m_cBossCharacter = null;
		}
    }

	/// <summary>
	/// 全キャラロードしたか
	/// </summary>
	/// <returns><c>true</c> if this instance is character loaded; otherwise, <c>false</c>.</returns>
	public static bool IsCharacterLoaded()
	{
		// Looks only at the pending queue and not at the sequence state, so it also returns true
		// before any load has been requested.
		if (EnemyManager.Instance.m_lstLoadList.Count > 0)
		{
			return false;
		}
		return true;
	}

    /// <summary>
    /// プレイヤーが選択したキャラのID
    /// </summary>
    public static void SetPlayerCharacter(ECHARACTER_NO ePlayerNo, EPLAYER_CHARACTER_ID eID )
    {
        // Inverse of Update's 4 + i mapping: for example, player number 8 gives slot 4.
        int nIndex = (int)ePlayerNo - 4;
        EnemyManager.Instance.m_aEnemyCharaDatas[nIndex].m_ePlayerID = eID;        
    }

	//! @fix キャラ生成
	public static Character Create( int nNo, int nPosX, int nPosZ )
	{
		// nNo is the slot index, which is also the EEMENY_TYPE value. The character number is nNo
		// + 4, so slot 0 gives 4 and slot 4 gives 8.
		var instance = Instance;

		int nEnemyNo = instance.m_nEnemyCount++;

        // ゲームモードからキャラID取得
        ECHARACTER_NO eCharaNo = (ECHARACTER_NO)(nNo + 3 + 1);

		// ミッション時は生成できる敵か確認する。
		if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
		{
			// In mission mode, numbers up to 7 (slots 0 to 3) are checked with the 1-based index
			// nNo + 1, and the method returns null before anything is instantiated.
			if ((int)eCharaNo <= 7)
			{
				if (MissionManager.IsCreateEnemy(nNo + 1) == false) { return null; }
			}
		}

		// The root is created lazily under the battle object root. OnEndBattleSceneNotify clears
		// this reference, so the next battle makes a new root.
		if (EnemyManager.Instance.m_cRootTrans == null)
		{
			EnemyManager.Instance.m_cRootTrans = new GameObject ("EnemyRoot").transform;
			EnemyManager.Instance.m_cRootTrans.SetParent (BattleManager.GetObjectRoot ());
			EnemyManager.Instance.m_cRootTrans.localPosition = GlobalParam.vZero;
		}

        // プレイヤー数分確認
        EnemyGameParam cGameParam    = EnemyManager.Instance.m_aEnemyGameParam[nNo];

        // Nullならreturn
        if (cGameParam == null) { return null; }

        bool bIsCreate = true;

        // The small-boss prefab takes precedence, and the rush prefab applies only to other slots
        // in rush mode.
        var prefab = instance.m_cEnemyBase;
        // 9番のキャラは特殊入力のボスキャラを生成する。
        if (eCharaNo == ECHARACTER_NO.eSMALL_BOSS)
        {
            prefab = EnemyManager.Instance.m_cSmallBossEnemy;
        }
		else if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
		{
			prefab = EnemyManager.Instance.m_cRushCharaBase;
		}

		GameObject cCharactorBase = GameObject.Instantiate(prefab, EnemyManager.Instance.m_cRootTrans) as GameObject;
		NPC_BT bt = cCharactorBase.GetComponent<NPC_BT>();
        
		// bt behavior tree
		if (bt != null)
		{
			// Only prefabs that carry an NPC_BT component get a behaviour tree.
			bt.AddBT();
		}

		// 各キャラ個別のレスポンスガードを作成する
		var objType = CharacterUtil.GetRespawnBoxObjectType(cGameParam.m_eSkinID);
        // The response box comes from the object pool, with its type chosen by skin id, and is
        // parented under the same EnemyRoot.
        var cRespawnObject = ObjectPoolManager.Instatiate_FromObjectPool(objType, EnemyManager.GetCharacterRoot());
		var cResponseCtrl = cRespawnObject.GetComponent<ResponseBoxController> ();
		EnemyManager.Instance.m_aEnemyCharaDatas [nNo].m_cResponseBox = cResponseCtrl;

        EnemyCharacter cEnemyCharacter = cCharactorBase.GetComponent<EnemyCharacter>();
		// Passes the character number, a fixed character id, the slot index and the slot's game
		// param.
		cEnemyCharacter.SetParam( eCharaNo, ECHARACTER_ID.eID_CHARA_SWEEPPROTO_LV1, nNo, cGameParam );
        cEnemyCharacter.m_cAddress.Set(nPosX, nPosZ);

		// HP stock is set only in survival and boss battle modes. Scrap rush forces a stock of 1;
		// otherwise slots 0 to 4 read init_hpstock from the current mission's enemy_type entry.
		if (BattleManager.GetBattleMode() == EBATTLE_MODE.eSURVIVAL || BattleManager.GetBattleMode() == EBATTLE_MODE.eBOSS)
		{
			// スクラップラッシュだったら常に１
			if (ScrapRushManager.IsRushMode())
			{
				cEnemyCharacter.SetPlayerHpStock(1);
			}
			// 体力は取得したが体力ストックだけ取得できていないので取得する。メンバーは毎回使うのでここで取得する
			else if ( nNo <= 4 ) // enemyは4人までしかいない。
			{
				SelroZa.EnemyInfo info = DatabaseFile.GetDatabaseInfoForHash<SelroZa.EnemyInfo>( (DatabaseManager.s_Enemy.data), MissionManager.GetCurrentMissionInfo().enemy_type[nNo] );
				// If the enemy record is not found, the stock is not set here.
				if (info != null) {
					cEnemyCharacter.SetPlayerHpStock(info.init_hpstock);
				}
			}
		}

		if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
		{
			// NPCのラッシュ用AIを作る。
			RushCharacter cRushCharacter = cCharactorBase.GetComponent<RushCharacter> ();
			// Registering the component lets GetRushCharacter and GetAroundRushCharacter find this
			// enemy.
			if (cRushCharacter != null)
			{
				instance.m_lstRushCharacters.Add (cRushCharacter);
			}
		}

		// ゲームモード　ミッション不滅の魂時に、敵チームにしておく
		if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION || GameParam.GetGameMode () == GameDefine.EGAME_MODE.eRUSH_MODE) {
			// Mission and rush modes put enemies on team B; other modes leave the team unchanged
			// here.
			cEnemyCharacter.SetTeamID (ETEAM_TYPE.eTEAM_B);
		}

		// Every enemy starts paused.
		cEnemyCharacter.SetPause(true);
        cEnemyCharacter.enabled = bIsCreate;

        // 参照を保存しておく
        EnemyManager.Instance.m_aEnemyCharaDatas[nNo].m_eSkinID       = cEnemyCharacter.GetSkinID();
        EnemyManager.Instance.m_aEnemyCharaDatas[nNo].m_eTeamID       = cEnemyCharacter.GetTeamID();
        EnemyManager.Instance.m_aEnemyCharaDatas[nNo].m_bIsAlive      = bIsCreate;
        EnemyManager.Instance.m_aEnemyCharaDatas[nNo].m_cCharacter    = cEnemyCharacter;
        EnemyManager.Instance.m_aEnemyCharaDatas[nNo].m_bNullCharacter = false;
        if (bIsCreate)
        {
            return cEnemyCharacter;
        }

        cEnemyCharacter.transform.localPosition = GlobalParam.s_vDisablePos3;
        return null;
	}

	// ボスキャラ生成
	public static BossCharacter CreateBoss()
	{
		// The boss is not stored in a slot, so slot loops never touch it; it is reached through
		// m_cBossCharacter only.
		var instance = Instance;

		if (EnemyManager.Instance.m_cRootTrans == null)
		{
			EnemyManager.Instance.m_cRootTrans = new GameObject ("EnemyRoot").transform;
			EnemyManager.Instance.m_cRootTrans.SetParent (
				BattleManager.GetObjectRoot ());
			EnemyManager.Instance.m_cRootTrans.localPosition = GlobalParam.vZero;
		}

		GameObject cCharactorBase = GameObject.Instantiate(instance.m_cBossEnemy, EnemyManager.Instance.m_cRootTrans) as GameObject;
		BossCharacter cBossCharacter = cCharactorBase.GetComponent<BossCharacter>();

		instance.m_cBossCharacter = cBossCharacter;
		return cBossCharacter;
	}
	//!< ボスキャラ生成専用
	public static Character CreateSmallBoss()
	{
		// ほかのキャラと同じように生成する
		var instance = Instance;
		// Goes through Create with the eSMALL_BOSS slot, so the small-boss prefab is used; the
		// cast below needs that prefab to carry a SmallBossCharacter component.
		Character chara = Create((int)EEMENY_TYPE.eSMALL_BOSS, 0, 0);

		SmallBossCharacter cCharacter = chara as SmallBossCharacter;
		// A kinematic rigidbody is not moved by the physics simulation.
		cCharacter.m_cRigidBody.isKinematic = true;

		// 管理クラスに保存する
		EnemyManager.Instance.m_cSmallBossCharacter = cCharacter;
		return cCharacter;
	}

    public override void OnStartBattleNotify()
    {
        // Expects CreateBoss to have run when the mission is a boss battle.
        if (MissionManager.IsBossBattle())
        {
            EnemyManager.Instance.m_cBossCharacter.OnStartBattle();
        }
    }

    public static void RestartBattle()
    {
        // Calls OnDestroyCharacter before Destroy and resets each response box before returning it
        // to the pool. Unlike OnEndBattleSceneNotify, this keeps m_cRootTrans and m_nEnemyCount,
        // so the next Create reuses the same root.
        foreach (var data in EnemyManager.Instance.m_aEnemyCharaDatas)
        {
            if (!data.m_bNullCharacter)
            {
                // 消す
                data.m_cCharacter.OnDestroyCharacter();
                UnityEngine.GameObject.Destroy(data.m_cCharacter.gameObject);
                data.m_cCharacter = null;
				data.m_cResponseBox.Reset ();
				ObjectPoolManager.ResetGameObject (data.m_cResponseBox.gameObject);
				data.m_cResponseBox = null;

            }

            data.m_bNullCharacter = true;
            data.m_bIsAlive = false;
        }
		if (EnemyManager.Instance.m_cBossCharacter != null)
		{
			UnityEngine.GameObject.Destroy (EnemyManager.Instance.m_cBossCharacter.gameObject);
			EnemyManager.Instance.m_cBossCharacter = null;
		}
		if (EnemyManager.Instance.m_lstRushCharacters.Count > 0)
		{
			EnemyManager.Instance.m_lstRushCharacters.Clear ();
		}
    }

    //!< 終わったら開放する
    public static void EndBattle()
    {
    }

    public static EnemyCharacterData[] GetCharacters()
    {
        // Returns the live array itself, which callers can modify. It is null when no instance
        // exists or before Update allocates it.
        if (Instance == null)
        {
            return null;
        }
        return Instance.m_aEnemyCharaDatas;
    }
    // IDから取得
	public static Character GetCharacter(EEMENY_TYPE eType)
	{
		// Because slot i holds type i, this returns that slot's reference, which is null for an
		// empty slot and may belong to a dead character; eNONE, eMAX and eALL match no slot.
		var datas = GetCharacters();
		foreach (var data in datas)
		{
			if (data.m_eType == eType)
			{
				return data.m_cCharacter;
			}	
		}
		return null;
	}

	public static List<Character> GetEnemyCharacter( int nPosX, int nPosZ)
	{
		// Compares the grid address's x with nPosX and its y with nPosZ.
		s_lstTempCharaList.Clear ();

		var datas = EnemyManager.Instance.m_aEnemyCharaDatas;

		for (int i = 0; i < datas.Length; ++i)
		{
			if (datas[i].m_bNullCharacter) { continue; }

			if (datas[i].m_cCharacter.m_cAddress.x == nPosX && datas[i].m_cCharacter.m_cAddress.y == nPosZ)
			{
				s_lstTempCharaList.Add (datas [i].m_cCharacter);
			}
		}

		return s_lstTempCharaList;
	}

	/// <summary>
	/// Skips empty and dead slots. The as cast yields null if the component is not an
	/// EnemyCharacter.
	/// </summary>
	public static EnemyCharacter GetEnemyCharacter(EEMENY_TYPE eType )
	{
		var list = EnemyManager.GetCharacters ();

		// チームじゃなくて指定したTYPEの敵かどうか
		for (int i = 0; i < list.Length; ++i)
		{
			if (list [i].m_bNullCharacter) { continue; }
			if (list [i].m_cCharacter.IsDead ()) { continue; }


			if (list [i].m_eType == eType)
			{
				return list [i].m_cCharacter as EnemyCharacter;
			}
		}
		return null;
	}

	/// <summary>
	/// キャラ番号からキャラのPrefabを返す
	/// </summary>
	/// <returns>The character model.</returns>
	/// <param name="ePlayerID">Player character ID.</param>
	/// <param name="eLevel">Level.</param>
    public static UnityEngine.GameObject GetCharacterModel( EPLAYER_CHARACTER_ID ePlayerID, Chara_Status.ELEVEL eLevel )
    {
        // The level value is used as an index into the characters array, so eNONE is rejected
        // first.
        if (eLevel == Chara_Status.ELEVEL.eNONE)
        {
            return null;
        }
        SelroZa.PlayerCharacterInfo cPlayerInfo = EnemyManager.GetPlayerCharacterInfo(ePlayerID);
        if (cPlayerInfo != null)
        {
            long nHash = cPlayerInfo.characters[(int)eLevel];
            SelroZa.CharacterInfo cCharInfo = DatabaseFile.GetDatabaseInfoForHash<SelroZa.CharacterInfo>(DatabaseManager.s_cCharacter.data, nHash);
            if (cCharInfo != null)
            {
                // The indexer requires this character's prefab to have loaded successfully into
                // the table.
                return EnemyManager.Instance.m_dicCharaLoadedTable[cCharInfo.id];
            }
        }
        return null;
    }

    /// <summary>
   /// プレイヤー番号とレベルからIDを取得する
   /// </summary>
   /// <returns>The character I.</returns>
   /// <param name="ePlayerID">E player I.</param>
   /// <param name="eLevel">E level.</param>
	public static ECHARACTER_ID GetCharacterID(EPLAYER_CHARACTER_ID ePlayerID, Chara_Status.ELEVEL eLevel )
    {
        // Same lookup as GetCharacterModel, but returns the id; it returns eID_NULL for eNONE or
        // when a record is missing.
        ECHARACTER_ID eCharaID = ECHARACTER_ID.eID_NULL;

        if ( eLevel == Chara_Status.ELEVEL.eNONE )
        {
            return eCharaID;
        }

		SelroZa.PlayerCharacterInfo cPlayerInfo = GetPlayerCharacterInfo (ePlayerID);
        if (cPlayerInfo != null)
        {
            long nHash = cPlayerInfo.characters[(int)eLevel];
            SelroZa.CharacterInfo cCharInfo = DatabaseFile.GetDatabaseInfoForHash<SelroZa.CharacterInfo>(DatabaseManager.s_cCharacter.data, nHash);
            if (cCharInfo != null)
            {
                eCharaID = (ECHARACTER_ID)cCharInfo.id;
            }
        }
		return eCharaID;
    }

	// キャラID（辞書ID）からPalyerCharacterDictionaryInfoを取得
	public static PlayerCharacterInfo GetPlayerCharacterInfo( EPLAYER_CHARACTER_ID eID )
	{
        // Linear scan by id; returns null when no row matches.
        for (int i = 0; i < DatabaseManager.s_cPlayerCharacter.data.Length; ++i)
        {
			if (DatabaseManager.s_cPlayerCharacter.data [i].id == (int)eID) {
				return DatabaseManager.s_cPlayerCharacter.data [i];
			}
        }
        return null;
	}
    // キャラ情報の取得
    public static SelroZa.CharacterInfo GetCharacterInfo( ECHARACTER_ID eID )
    {
        // Linear scan over the character table; returns null when no id matches.
        for (int i = 0; i < DatabaseManager.s_cCharacter.data.Length; ++i)
        {
            if (DatabaseManager.s_cCharacter.data[i].id == (int)eID)
            {
                return DatabaseManager.s_cCharacter.data[i];
            }
        }
        return null;
    }
    public static BossCharacter GetBossCharcter()
    {
        return EnemyManager.Instance.m_cBossCharacter;
    }
	//!< Timeline用キャラの参照取得
	public static Character GetSmallBossCharacter()
	{
		return EnemyManager.Instance.m_cSmallBossCharacter;
	}

    public override void OnEndBattleSceneNotify()
    {
        // Full end-of-scene teardown: destroys slot instances, pools response boxes, ends the boss
        // only in a boss battle when one exists, and resets the root, counter and rush list.
        EnemyCharacterData[] cCharacters = GetCharacters();

        for (int i = 0; i < cCharacters.Length; ++i)
        {
            if (!cCharacters[i].m_bNullCharacter)
            {
                // 消す
                cCharacters[i].m_cCharacter.OnDestroyCharacter();
				UnityEngine.GameObject.Destroy(cCharacters[i].m_cCharacter.gameObject);
                cCharacters[i].m_cCharacter = null;

				cCharacters [i].m_cResponseBox.Reset ();
				ObjectPoolManager.ResetGameObject (cCharacters [i].m_cResponseBox.gameObject);
				cCharacters [i].m_cResponseBox = null;
            }
            cCharacters[i].m_bNullCharacter = true;
            cCharacters[i].m_bIsAlive = false;
        }

		// ボスバトルだったら終了処理を書く
		if (MissionManager.IsBossBattle() && m_cBossCharacter != null)
		{
			m_cBossCharacter.OnEndBattleScene();
			m_cBossCharacter = null;
		}

		EnemyManager.Instance.m_cRootTrans = null;
		EnemyManager.Instance.m_nEnemyCount = 0;
		EnemyManager.Instance.m_lstRushCharacters.Clear();
    }
    public override void OnFinishBattleNotify()
    {
        // Unlike the teardown methods, this keeps every instance; it only runs each character's
        // finish logic and resets its response box.
        EnemyCharacterData[] cCharacters = GetCharacters();

        for (int i = 0; i < cCharacters.Length; ++i)
        {
            if (!cCharacters[i].m_bNullCharacter)
            {
                cCharacters[i].m_cCharacter.FinishFunc();

				cCharacters[i].m_cResponseBox.Reset ();
            }
        }
        
        if (MissionManager.IsBossBattle())
        {
            m_cBossCharacter.OnFinishBattle();
        }
    }

	/// <summary>
	/// Enemyごとに一つのレスポンスボックスオブジェクトを返す
	/// </summary>
	public static ResponseBoxController GetResponseBox( EEMENY_TYPE eType )
	{
		// eType is used directly as the slot index, so only 0 to eMAX-1 are valid.
		if (!IsInstance)
		{
			return null;
		}

		return Instance.m_aEnemyCharaDatas [(int)eType].m_cResponseBox;
	}

	public static Transform GetCharacterRoot()
	{
		if (!IsInstance)
		{
			return null;
		}

		return EnemyManager.Instance.m_cRootTrans;
	}

    /// <summary>
   /// ロード終わったか
   /// </summary>
   /// <returns><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</returns>
    public static bool IsLoaded()
    {
        // Unlike IsCharacterLoaded, this waits for the whole sequence, including the database
        // wait, to reach eUPDATE.
        if (!IsInstance)
            return false;
        return Instance.m_eSeqState.GetSequence() == ESEQ_STATE.eUPDATE;
    }

    /// <summary>
    /// 無敵状態にある敵を取得する
    /// </summary>
    public static List<Character> GetInvincible()
    {
        var instance = EnemyManager.Instance;

        // Allocates a new list on each call, unlike the shared list that GetEnemyCharacter
        // returns.
        List<Character> lstChars = new List<Character>();
        for(int i = 0; i < instance.m_aEnemyCharaDatas.Length; ++i)
        {
            if (instance.m_aEnemyCharaDatas[i].m_bNullCharacter) { continue; }
            if (instance.m_aEnemyCharaDatas[i].m_cCharacter.m_bInvincibleFlag)
            {
                lstChars.Add(instance.m_aEnemyCharaDatas[i].m_cCharacter);
            }
        }

        return lstChars;
    }

	//ポーズに使う。
	public static void SetAllCharacterPause (bool bPause)
	{
		// Skips slots that are empty or not marked alive.
		var enemys = EnemyManager.GetCharacters ();
		for (int i = 0; i < enemys.Length; i++)
		{
			if (enemys [i].m_bNullCharacter) { continue; }
			if (!enemys [i].m_bIsAlive) { continue; }
			
			enemys [i].m_cCharacter.SetPause(bPause);
		}
	}

	//!< キャラID（unityインスタンス）
	public static Character GetCharacter_FromID(int nID)
	{
		var datas = GetCharacters();
		foreach (var data in datas)
		{
			if (data.m_bNullCharacter) { continue; }
			// Matches on the character's m_nUuID.
			if (data.m_cCharacter.m_nUuID == nID )
			{
				return data.m_cCharacter;
			}	
		}
		return null;
	}

	/// <summary>
	/// Searches only the rush list, so it finds nothing outside rush mode; it returns a new list
	/// with dead entries left out.
	/// </summary>
	public static List<RushCharacter> GetRushCharacter( int nX, int nZ )
	{
		// AIを持っているキャラクター
		List<RushCharacter> lstRushAI = EnemyManager.Instance.m_lstRushCharacters;
		List<RushCharacter> lstTargetPos = new List<RushCharacter>();

		// プレイヤーAIの対象がいる場所をリストに保存していく
		for(int i=0; i<lstRushAI.Count; ++i)
		{
			if (lstRushAI [i].IsDead ()) { continue; }
			
			if (lstRushAI [i].m_cAddress.x == nX &&
				lstRushAI [i].m_cAddress.y == nZ)
			{
				lstTargetPos.Add (lstRushAI [i]);
			}
		}
		return lstTargetPos;
	}

	public static RushCharacter GetRushCharacter(EEMENY_TYPE eType )
	{
		List<RushCharacter> lstRushAI = EnemyManager.Instance.m_lstRushCharacters;

		for(int i=0; i<lstRushAI.Count; ++i)
		{
			if (lstRushAI [i].IsDead ()) { continue; }

			if (lstRushAI [i].m_eType == eType)
			{
				return lstRushAI [i];
			}
		}
		return null;
	}

	public static List<RushCharacter> GetRushCharacters()
	{
		return EnemyManager.Instance.m_lstRushCharacters;
	}

	/// <summary>
	/// fCheckDist is compared with a squared distance, so callers pass the radius squared (radius 3
	/// means 9). Entries of the caller's own eType are excluded, and positions are taken from
	/// localPosition.
	/// </summary>
	public static List<RushCharacter> GetAroundRushCharacter(ref Vector3 vPos, EEMENY_TYPE eType, float fCheckDist )
	{
		// AIを持っているキャラクター
		List<RushCharacter> lstRushAI = EnemyManager.Instance.m_lstRushCharacters;
		List<RushCharacter> lstTargetPos = new List<RushCharacter>();

		Vector3 vTargetPos = Vector3.zero;
		// プレイヤーAIの対象がいる場所をリストに保存していく
		for(int i=0; i<lstRushAI.Count; ++i)
		{
			if (lstRushAI [i].IsDead ()) { continue; }

			// 自分じゃないこと
			if (lstRushAI [i].m_eType == eType) { continue; }

			vTargetPos = lstRushAI [i].GetSelfTrans ().localPosition;
			float fLength = (vPos - vTargetPos).sqrMagnitude;

			if (fLength <= fCheckDist)
			{
				lstTargetPos.Add (lstRushAI [i]);
			}
		}
		return lstTargetPos;
	}

    // フィールド上にいる特定のキャラクター以外との当たり判定を無視する
    public static void IngorePlayerCollision(UnityEngine.Collider cCol, int nID)
    {
        // Makes physics ignore contacts between cCol and every enemy collider except the one whose
        // m_nUuID equals nID; ResetIgnorePlayerCollision undoes this with the same rule.
        EnemyCharacterData[] cCharas = EnemyManager.GetCharacters();
        for (int i = 0; i < cCharas.Length; ++i)
        {
            if (cCharas[i].m_bNullCharacter) { continue; }
            if (nID != cCharas[i].m_cCharacter.m_nUuID )
            {
                Physics.IgnoreCollision(cCol, cCharas[i].m_cCharacter.GetCollider(), true);
            }

        }
    }
    public static void ResetIgnorePlayerCollision(UnityEngine.Collider cCol, int nID)
    {
        EnemyCharacterData[] cCharas = EnemyManager.GetCharacters();
        for (int i = 0; i < cCharas.Length; ++i)
        {
            if (cCharas[i].m_bNullCharacter) { continue; }
            if (nID != cCharas[i].m_cCharacter.m_nUuID)
            {
                Physics.IgnoreCollision(cCol, cCharas[i].m_cCharacter.GetCollider(), false);
            }

        }
    }


	public static void CreateTimelineEventCharacter(int nTrackId, ECHARACTER_SKIN_ID eSkinID, EEMENY_TYPE eEnemyType )
	{
		if (!EnemyManager.IsInstance) { return;}

		EnemyCharacter enemy = null;
		// The small boss goes through CreateSmallBoss so that m_cSmallBossCharacter is recorded;
		// other types use Create with the type as the slot index.
		if (eEnemyType == EEMENY_TYPE.eSMALL_BOSS)
		{
			enemy = EnemyManager.CreateSmallBoss() as EnemyCharacter;
		}
		else
		{
			enemy = EnemyManager.Create((int)eEnemyType, 0, 0) as EnemyCharacter;
		}

		// The enemy is held paused while the timeline track drives it.
		enemy.SetPause (true);
		enemy.GetTimelineActor().PlayableActor ( nTrackId);
	}
	public static void CreateTimelineEventBossRobot(int nTrackId )
	{
		if (!EnemyManager.IsInstance) { return;}
		// The boss robot is created through CreateBoss, so it is kept outside the slot table.
		BossCharacter boss = CreateBoss ();
		boss.GetTimelineEventActor().PlayableActor (nTrackId);
	}

	/// <summary>
	/// 登場時以外でシネマティックが終了したら	
	/// </summary>
	public static void FinishTimelineEvent()
	{
		if (!EnemyManager.IsInstance) { return; }

		// The small boss stays in place but is paused and given MaxAddress. Every other filled
		// slot is marked not alive, made kinematic, moved to the disable position, given
		// MaxAddress and paused.
		for( int i=0; i<EnemyManager.Instance.m_aEnemyCharaDatas.Length; ++i)
		{
			if (EnemyManager.Instance.m_aEnemyCharaDatas[i].m_bNullCharacter) { continue; }
			if (EnemyManager.Instance.m_aEnemyCharaDatas[i].m_eType == EEMENY_TYPE.eSMALL_BOSS)
			{
				EnemyManager.Instance.m_aEnemyCharaDatas [i].m_cCharacter.m_cAddress = FieldAddress.MaxAddress;
				EnemyManager.Instance.m_aEnemyCharaDatas [i].m_cCharacter.SetPause (true);
			}
			else
			{
				EnemyManager.Instance.m_aEnemyCharaDatas [i].m_cCharacter.m_bIsAliveFlag = false;
				EnemyManager.Instance.m_aEnemyCharaDatas [i].m_cCharacter.m_cRigidBody.isKinematic = true;

				EnemyManager.Instance.m_aEnemyCharaDatas [i].m_cCharacter.GetSelfTrans ().localPosition = GlobalParam.s_vDisablePos3;
				EnemyManager.Instance.m_aEnemyCharaDatas [i].m_cCharacter.m_cAddress = FieldAddress.MaxAddress;

				EnemyManager.Instance.m_aEnemyCharaDatas [i].m_cCharacter.SetPause (true);

				// 5番目以降のキャラは消す。
				if (EnemyManager.Instance.m_aEnemyCharaDatas [i].m_eType >= EEMENY_TYPE.eSMALL_BOSS)
				{
					EnemyCharacter enemy = EnemyManager.Instance.m_aEnemyCharaDatas [i].m_cCharacter as EnemyCharacter;
					// The AI is removed before the object is destroyed, and the slot is marked
					// null so later slot loops skip it.
					AIManager.RemoveAI (enemy.m_cBT);

					EnemyManager.Instance.m_aEnemyCharaDatas [i].m_bNullCharacter = true;
					// 消す
					EnemyManager.Instance.m_aEnemyCharaDatas [i].m_cCharacter.OnDestroyCharacter ();
					UnityEngine.GameObject.Destroy (EnemyManager.Instance.m_aEnemyCharaDatas [i].m_cCharacter.gameObject);
					EnemyManager.Instance.m_aEnemyCharaDatas [i].m_cCharacter = null;
					if (EnemyManager.Instance.m_aEnemyCharaDatas[i].m_cResponseBox != null)
					{
						EnemyManager.Instance.m_aEnemyCharaDatas [i].m_cResponseBox.Reset ();
						ObjectPoolManager.ResetGameObject (EnemyManager.Instance.m_aEnemyCharaDatas[i].m_cResponseBox.gameObject);
						EnemyManager.Instance.m_aEnemyCharaDatas [i].m_cResponseBox = null;
					}
				}

			}
		}

        // Runs once after the loop, after all the removals.
        AIManager.SetBehabiorAI();
	}

	public static void SetAnimatorSpeed( float fSpeed )
	{
		EnemyCharacterData[] cCharacters = EnemyManager.Instance.m_aEnemyCharaDatas;

		for (int i = 0; i < cCharacters.Length; ++i)
		{
			if (cCharacters [i].m_bNullCharacter) { continue; }
			// Skips empty and dead slots; only live enemies get the new speed.
			if (cCharacters [i].m_cCharacter.IsDead ()) { continue; }

			cCharacters [i].m_cCharacter.m_cAnimator.speed = fSpeed;
		}
	}

	public static void SetAnimationState( ECHARA_ANIM_TYPE eType )
	{
		EnemyCharacterData[] cCharacters = EnemyManager.Instance.m_aEnemyCharaDatas;

		for (int i = 0; i < cCharacters.Length; ++i)
		{
			if (cCharacters [i].m_bNullCharacter) { continue; }
			if (cCharacters [i].m_cCharacter.IsDead ()) { continue; }

			// Skips empty and dead slots; AnimationManager plays the animation on each live
			// enemy's animator.
			AnimationManager.PlayCharaAnimation (ref  cCharacters [i].m_cCharacter.m_cAnimator, eType);
		}
	}


};
