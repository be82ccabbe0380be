/*
 * Keeps four fixed player slots and the loaded player character prefabs, and builds, looks up and
 * tears down the battle characters that fill those slots. Update runs a sequence of init, load and
 * update steps. Once the character databases are loaded, it queues a prefab load per player
 * character and sets up the slots, then moves finished loads into a table keyed by character id
 * until nothing is pending. Create instantiates a player or NPC object for a joined slot and
 * records it there; the battle notifications, RestartBattle and ReleaseCharacter destroy those
 * objects and reset the slot flags. Lookups by number, gamepad, id or grid cell search the player
 * slots and, in several cases, the enemy manager's list as well, and three of them return one
 * shared static list that each call clears.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// @brief プレイヤーキャラクターを管理する
public class PlayerManager : ManagerBase<PlayerManager>
{
    /// <summary>
    /// One pending prefab load: the handle polled by Update and the character database id that the
    /// loaded object is stored under.
    /// </summary>
    private class LoadCharaData
    {
        public AssetLoadHandle  m_cLoadHandle;          // アセットハンドル
        public int              m_nCharaID;             // キャラID
    }

    /// <summary>
    /// State of one player slot. m_bNullCharacter stays true until Create stores a character, and
    /// the loops here that touch m_cCharacter check it first. m_bJoin is set separately by
    /// JoinPlayer and is what Create checks before building anything.
    /// </summary>
    public class PlayerCharacterData
    {
        public Chara.EPLAYER_CHARACTER_ID m_ePlayerID;      //!< どのプレイヤーか
        public Character m_cCharacter;             //!< キャラクター
        public ECHARACTER_NO m_ePlayerNo;         //!< プレイヤーNo
        public GamepadInput.GamePad.Index m_eGamePadIndex;       //!< ゲームパッド番号
        public bool m_bIsAlive;              //!< 生きてる
        public GameDefine.ETEAM_TYPE m_eTeamID;                  //!< チームID
        public Chara.ECHARACTER_SKIN_ID m_eSkinID;           //!< スキンID
        public ResponseBoxController m_cResponseBox;       //!< 石化ボックス
        public bool m_bNullCharacter = true; //!< nullチェック
        public bool m_bCpu;                  //!< CPUかどうか
        public bool m_bJoin;                  //!< ゲームに参加してるかどうか
    }

    //! シーケンス内容
    enum ESEQ_STATE
    {
        eNONE = 0,
        eINIT,                      //!< 初期化
        eLOAD,                     //!< 読み込み
        eUPDATE,                    //!< 更新
    };

    /// <summary>
    /// Prefab instantiated by Create for a human-controlled slot; the NPC prefab below is used
    /// instead when the slot is judged to be an NPC.
    /// </summary>
    [SerializeField, Space(8)]
    private GameObject m_cCharaBase = null;
    [SerializeField, Space(8)]
    private GameObject m_cNPCCharaBase = null;

    /// <summary>
    /// Four slots created in the eINIT step of Update and indexed by the ECHARACTER_NO value; it is
    /// null until that step runs, so the static methods that read it need Update to have got that
    /// far.
    /// </summary>
    PlayerCharacterData[] m_aPlayerCharas = null;              //!< プレイヤーキャラ
    /// <summary>
    /// Parent of all created characters, made on first use by Create and dropped by
    /// OnEndBattleSceneNotify so the next battle builds a new one.
    /// </summary>
    Transform m_cRootTrans;

    /// <summary>
    /// Per-slot input state saved when fever time starts and restored by OnFerverUIEndCallback; it
    /// is kept apart from the pause copy below, so saving one never overwrites the other.
    /// </summary>
    EINPUT_BEHABIOR[] m_aInputBehabiors = new EINPUT_BEHABIOR[4];     //!< 入力制御
    EINPUT_BEHABIOR[] m_aPauseInputBehabiors = new EINPUT_BEHABIOR[4];     //!< ポーズ中の入力制御

    /// <summary>
    /// Loaded prefab per character id. RequestLoadCharacter skips ids already here or already
    /// queued, so the Add in Update does not meet an existing key.
    /// </summary>
    Dictionary<int, GameObject> m_dicCharaLoadedTable   = new Dictionary<int, GameObject>();    // 読み込み済みの一覧
    /// <summary>
    /// Loads still pending; IsCharacterLoaded reports true only when this is empty.
    /// </summary>
    List<LoadCharaData>         m_lstLoadList           = new List<LoadCharaData>();    // 読み込み情報
    /// <summary>
    /// Current step of Update; DoAwake sets eINIT, and IsLoaded reports true only once this reaches
    /// eUPDATE.
    /// </summary>
    UtilSequence<ESEQ_STATE> m_eSeqState = new UtilSequence<ESEQ_STATE>();            // シーケンス管理

    // 一時的に使用する動的リスト
    static List<Character> s_lstTempCharaList = new List<Character>( 20 );

    /// @brief ManagerBaseから継承する各派生クラスでマネージャーの種別を返すメソッドの定義
    public override EMANAGER_TYPE ManagerType()
    {
        return EMANAGER_TYPE.eCHARA_MANAGER;
    }

    /// @brief アタッチ時の処理
    protected override void DoAwake()
    {
        // Starting in eINIT makes the first Update calls wait for the databases before any load is
        // requested.
        m_eSeqState.ChangeSequence( ESEQ_STATE.eINIT );
    }

    public static void Initialize()
    {

    }

    #region BattleNotify
    ///@brief フィーバータイム開始
    public override void OnBattleFerverTimeNotify()
    {
        // During sudden death nothing is saved or stopped here, so inputs keep their current
        // state.
        if (!BattleManager.IsSuddenDeath())
        {
            PlayerManager instance = ManagerBase<PlayerManager>.Instance;

            // 入力行動を保存
            for (int i = 0; i < instance.m_aPlayerCharas.Length; ++i)
            {
                // Empty slots have no character to read from, so their saved entry keeps whatever
                // it held before.
                if (instance.m_aPlayerCharas[i].m_bNullCharacter) { continue; }

                // Saves the current input state and then sets eEND; OnFerverUIEndCallback later
                // restores the saved value by the same slot index.
                instance.m_aInputBehabiors[i] = instance.m_aPlayerCharas[i].m_cCharacter.m_cInputBehabior.GetState();
                instance.m_aPlayerCharas[i].m_cCharacter.m_cInputBehabior.SetState( EINPUT_BEHABIOR.eEND );
            }
        }
    }

    /// @brief フィーバータイムUI終了時コール
    /// @brief フィーバーUIからの呼び出し
    public static void OnFerverUIEndCallback()
    {
        // Restores whatever m_aInputBehabiors holds for each filled slot by index, setting it back
        // on that slot's input control.
        PlayerManager instance = Instance;

        for (int i = 0; i < instance.m_aPlayerCharas.Length; ++i)
        {
            if (instance.m_aPlayerCharas[i].m_bNullCharacter ) { continue; }
            instance.m_aPlayerCharas[i].m_cCharacter.m_cInputBehabior.SetState(instance.m_aInputBehabiors[i]);
        }
    }

    /// @brief ポーズ時コール
    public override void OnBattlePauseNotify()
    {
        PlayerManager instance = Instance;

        // 入力行動を保存
        for (int i = 0; i < instance.m_aPlayerCharas.Length; ++i)
        {
            if (instance.m_aPlayerCharas[i].m_bNullCharacter) { continue; }

            // Same save-and-stop as fever time, but into the pause array and without the
            // sudden-death check.
            instance.m_aPauseInputBehabiors[i] = instance.m_aPlayerCharas[i].m_cCharacter.m_cInputBehabior.GetState();
            instance.m_aPlayerCharas[i].m_cCharacter.m_cInputBehabior.SetState(EINPUT_BEHABIOR.eEND);
        }
    }

    /// @brief ポーズ解除時にコール
    public override void OnBattlePauseEndNotify()
    {
        PlayerManager instance = Instance;

        for (int i = 0; i < instance.m_aPlayerCharas.Length; ++i)
        {
            if (instance.m_aPlayerCharas[i].m_bNullCharacter) { continue; }
            // Restores from the pause array by slot index, undoing the eEND set in
            // OnBattlePauseNotify.
            instance.m_aPlayerCharas[i].m_cCharacter.m_cInputBehabior.SetState(instance.m_aPauseInputBehabiors[i]);
         }
    }

    #endregion

    /// @brief CPUモード移行
    public static void NoConnectedPlayer( ECHARACTER_NO eNo )
    {
        PlayerManager instance = Instance;

        // Acts only on a real slot that is not already CPU-controlled, so a repeated call does
        // nothing.
        if (eNo != ECHARACTER_NO.eNONE && !instance.m_aPlayerCharas[(int)eNo].m_bCpu)
        {
            if(instance.m_aPlayerCharas[(int)eNo].m_bNullCharacter)
            {
                return;
            }
            // 生存数が0だったらスルー
            if (BattleManager.GetBattleMode() == EBATTLE_MODE.eSURVIVAL && instance.m_aPlayerCharas[(int)eNo].m_cCharacter.IsNotHpStock()) {
                return; 
            }

            // ChangeCharaMode returns a Character and the slot is pointed at that result, so later
            // lookups get the object now in use.
            Character pData = instance.m_aPlayerCharas[(int)eNo].m_cCharacter.ChangeCharaMode( PlayerGameParam.EMODE_TYPE.eCPU );
            instance.m_aPlayerCharas[(int)eNo].m_cCharacter = pData;
            instance.m_aPlayerCharas[(int)eNo].m_bCpu = true;
        }
    }

    //! @brief プレイヤーモードに戻す
    public static void ReConnectPlayer( ECHARACTER_NO eNo )
    {
        PlayerManager instance = Instance;

        // Mirror of NoConnectedPlayer: only a slot currently in CPU mode is switched back to
        // player mode, with the same empty-slot and survival checks.
        if( eNo != ECHARACTER_NO.eNONE && instance.m_aPlayerCharas[ ( int )eNo ].m_bCpu )
        {
            if(instance.m_aPlayerCharas[(int)eNo].m_bNullCharacter)
            {
                return;
            }
            // 生存数が0だったらスルー
            if (BattleManager.GetBattleMode() == EBATTLE_MODE.eSURVIVAL && instance.m_aPlayerCharas[(int)eNo].m_cCharacter.IsNotHpStock()) {
                return; 
            }

            Character pData = instance.m_aPlayerCharas[(int)eNo].m_cCharacter.ChangeCharaMode( PlayerGameParam.EMODE_TYPE.ePLAYER );
            instance.m_aPlayerCharas[(int)eNo].m_cCharacter = pData;
            instance.m_aPlayerCharas[(int)eNo].m_bCpu = false;
        }
    }

    /// @brief フレーム更新
    void Update()
    {
        if( m_eSeqState.GetSequence() == ESEQ_STATE.eINIT )
        {
            // Returns each frame until the character, player character and skin databases are all
            // loaded, since RequestLoadCharacter reads the first two. It then queues loads for
            // player character ids from MAGNEX while the id's integer value is below 3.
            if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_CHARACTER)            // データベースの読み込み確認
                || !DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_PLAYER_CHARACTER)  // データベースの読み込み確認
                || !DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_CHARACTER_SKIN)    // データベースの読み込み確認
                )
            {
                return;
            }

            // 全プレイヤーキャラを読み込む
            for( Chara.EPLAYER_CHARACTER_ID id = Chara.EPLAYER_CHARACTER_ID.eID_PLAYER_CHARA_MAGNEX; (int)id < 3; ++id )
            {
                // キャラクターをロード
                PlayerManager.RequestLoadCharacter( id );
            }

            // プレイヤーキャラ情報を初期化
            m_aPlayerCharas = new PlayerCharacterData[4];
            // The slot index doubles as player number and gamepad index, e.g. slot 2 gets player
            // number value 2 and pad index value 2; m_bJoin starts false until JoinPlayer sets it.
            for(int no = 0; no < m_aPlayerCharas.Length; ++no)
            {
                m_aPlayerCharas[no] = new PlayerCharacterData();
                m_aPlayerCharas[no].m_ePlayerNo = (ECHARACTER_NO)no;
                m_aPlayerCharas[no].m_eGamePadIndex = (GamepadInput.GamePad.Index)no;
                m_aPlayerCharas[no].m_bJoin = false;
            }

            // The loads queued above are polled from the next frame on in eLOAD.
            m_eSeqState.ChangeSequence( ESEQ_STATE.eLOAD );
        }
        else if(m_eSeqState.GetSequence() == ESEQ_STATE.eLOAD )
        {
            // キャラクターロード
            for( int i = 0 ; i < m_lstLoadList.Count ; ++i )
            {
                // At most one finished load is handled per frame, because the loop breaks right
                // after RemoveAt and so never reads the shifted indices in the same pass. Entries
                // still loading are passed over, so a later entry that is done can be taken.
                // Example: three loads that finish together take three frames to move into the
                // table.
                if( m_lstLoadList[i].m_cLoadHandle.GetLoadState() == EASSET_LOAD_STATE.eSUCCESS )
                {
                    // ハンドルからキャラオブジェクトを取得
                    GameObject tCharaObject = m_lstLoadList[i].m_cLoadHandle.GetObject<GameObject>();
                    
                    // キャラオブジェクトをプールに保存
                    m_dicCharaLoadedTable.Add( m_lstLoadList[i].m_nCharaID, tCharaObject );

                    // The handle is released once its object is stored in the table, with the same
                    // owner tag that was given to Load.
                    AssetLoadManager.Unload( ref m_lstLoadList[i].m_cLoadHandle , EASSET_LOAD_OWNER.eCHARACTER );
                    m_lstLoadList.RemoveAt( i );
                    break;
                }
                else if( m_lstLoadList[i].m_cLoadHandle.GetLoadState() == EASSET_LOAD_STATE.eFAIL )
                {
                    // A failed load is dropped without a table entry, so GetCharacterModel finds
                    // nothing for that id.
                    AssetLoadManager.Unload( ref m_lstLoadList[i].m_cLoadHandle , EASSET_LOAD_OWNER.eCHARACTER );
                    m_lstLoadList.RemoveAt( i );
                    break;
                }
            }

            // The sequence reaches eUPDATE only when every queued load has succeeded or failed; a
            // load that never leaves the loading state keeps it in eLOAD.
            if( m_lstLoadList.Count == 0 )
            {
                m_eSeqState.ChangeSequence( ESEQ_STATE.eUPDATE );
            }
        }
        else if( m_eSeqState.GetSequence() == ESEQ_STATE.eUPDATE )
        {
        }
    }

    /// @brief キャラクタープレハブのロード
    public static void RequestLoadCharacter( Chara.EPLAYER_CHARACTER_ID ePlayerID )
    {
        // Queues one load for each character hash listed for this player character, reading the
        // manager instance's own lists, so the instance and the databases must already exist.
        SelroZa.PlayerCharacterInfo playerData = PlayerManager.GetPlayerCharacterInfo( ePlayerID );

        for (int i = 0; i < playerData.characters.Length; ++i)
        {
            // Each entry of characters is a hash, resolved here against the character database.
            SelroZa.CharacterInfo hCharaData = DatabaseFile.GetDatabaseInfoForHash<SelroZa.CharacterInfo>( DatabaseManager.s_cCharacter.data , playerData.characters[i] );

            // 読み込み予約
            bool bAlreadyLoaded = false;
            // Skips ids that are already queued or already in the loaded table, so calling this
            // twice for the same player character queues nothing new.
            for( int j = 0 ; j < ManagerBase<PlayerManager>.Instance.m_lstLoadList.Count ; ++j )
            {
                if( ManagerBase<PlayerManager>.Instance.m_lstLoadList[j].m_nCharaID == hCharaData.id )
                {
                    bAlreadyLoaded = true;
                    break;
                }
            }

            // 読み込み済みであるか
            if( bAlreadyLoaded ) { continue; }

            // プレハブが存在しているかどうか
            if( ManagerBase<PlayerManager>.Instance.m_dicCharaLoadedTable.ContainsKey( hCharaData.id ) ) { continue; }

            // Entries without a folder or a prefab name are skipped and never enter the pending
            // list.
            if( string.IsNullOrEmpty( hCharaData.prefab_folder ) ) { continue; }
            if( string.IsNullOrEmpty( hCharaData.prefab_name ) ) { continue; }

            // 読み込み
            LoadCharaData hData = new LoadCharaData();
            // The asset path is the folder and name joined directly, with no separator added.
            hData.m_cLoadHandle = AssetLoadManager.Load<GameObject>( hCharaData.prefab_folder + hCharaData.prefab_name , EASSET_LOAD_OWNER.eCHARACTER );
            hData.m_nCharaID = hCharaData.id;
            ManagerBase<PlayerManager>.Instance.m_lstLoadList.Add( hData );
        }
    }

    /// @brief キャラクターの打ち切り
    public static void ReleaseCharacter()
    {
        // Clears the loaded models and empties every slot, including m_bJoin, so GetCharacterModel
        // has nothing to return until loads are requested again.
        ManagerBase<PlayerManager>.Instance.m_dicCharaLoadedTable.Clear();

        foreach(var data in ManagerBase<PlayerManager>.Instance.m_aPlayerCharas)
        {
            if( data.m_cCharacter != null ) { GameObject.Destroy( data.m_cCharacter.gameObject ); }
            data.m_cCharacter = null;
            data.m_bNullCharacter = true;
            data.m_bIsAlive = false;
            data.m_bCpu = false;
            data.m_bJoin = false;
            // The response box came from the object pool in Create, so it is handed back to the
            // pool instead of being destroyed.
            if( data.m_cResponseBox != null ) { ObjectPoolManager.ResetGameObject( data.m_cResponseBox.gameObject ); }
            data.m_cResponseBox = null;
        }
    }

    /// @brief キャラクターの読み込み完了確認
    public static bool IsCharacterLoaded()
    {
        // True when no load is pending; it does not check whether any load was requested or
        // succeeded.
        if( ManagerBase<PlayerManager>.Instance.m_lstLoadList.Count > 0 )
        {
            return false;
        }

        return true;
    }

    //! プレイヤー参加
    public static void JoinPlayer( ECHARACTER_NO ePlayerNo , GamepadInput.GamePad.Index eIndex )
    {
        // Only the join flag is set; the gamepad index argument is not stored, and the slot keeps
        // the index set at init.
        ManagerBase<PlayerManager>.Instance.m_aPlayerCharas[ ( int )ePlayerNo ].m_bJoin = true;
    }
    public static void ResetJoinPlayer( ECHARACTER_NO ePlayerNo)
    {
        ManagerBase<PlayerManager>.Instance.m_aPlayerCharas[(int)ePlayerNo].m_bJoin = false;
    }

    //! プレイヤーキャラの設定
    public static void SetPlayerCharacter( ECHARACTER_NO ePlayerNo , Chara.EPLAYER_CHARACTER_ID eID )
    {
        int no = (int)ePlayerNo;
        // Stores which player character this slot uses; Create reads it to resolve the character
        // id and passes it on to SetParam.
        ManagerBase<PlayerManager>.Instance.m_aPlayerCharas[ no ].m_ePlayerID = eID;
    }

    //! キャラクターの生成
    public static Character Create( int nNo , int nPosX , int nPosZ )
    {
        // The root is made on first use and parented under the battle object root, so
        // BattleManager must have that root ready by then.
        if( ManagerBase<PlayerManager>.Instance.m_cRootTrans == null )
        {
            ManagerBase<PlayerManager>.Instance.m_cRootTrans = new GameObject( "CharacterRoot" ).transform;
            ManagerBase<PlayerManager>.Instance.m_cRootTrans.SetParent( BattleManager.GetObjectRoot() );
            ManagerBase<PlayerManager>.Instance.m_cRootTrans.localPosition = GlobalParam.vZero;
        }

        ECHARACTER_NO eNo = (ECHARACTER_NO)nNo;

        // キャラをNPCにするかどうか
        PlayerGameParam pParam = GameParam.GetPlayerParam( eNo );

        bool bIsNpc = false;

        // A mode index of 1 marks the slot as an NPC; other values leave it a player unless a
        // later check changes that.
        if (pParam.m_nModeIndex == 1)
        {
            bIsNpc = true;
        }

        Chara.ECHARACTER_SKIN_ID eSkinID = (Chara.ECHARACTER_SKIN_ID)pParam.m_nSkinID;
        Stage.ECUBE_ID eGimmickID = (Stage.ECUBE_ID)pParam.m_nGimmickCubeID;

        // チュートリアルならスキン差し替え
        if (TutorialManager.IsPlaying())
        {
            // In a tutorial only player 1 stays human, and the skin and gimmick cube come from the
            // tutorial settings instead of the slot params.
            bIsNpc = (eNo != ECHARACTER_NO.eNO_1);
            eSkinID = TutorialManager.GetCharacterSkinID( eNo );
            eGimmickID = Stage.ECUBE_ID.eID_CUBE_001;
        }

        // プレイヤーがいるかどうか
        int no = (int)eNo;
        // A slot that has not joined gets no object and its player info UI is hidden; its
        // PlayerCharacterData is left unchanged.
        if (!ManagerBase<PlayerManager>.Instance.m_aPlayerCharas[no].m_bJoin)
        {
            // いない場合はUIを非表示にします
            UIBattleController.HiddenPlayerInfo(nNo);
            return null;
        }

        // プレイヤーが生存してるかどうか
        bool isAlive = true;

        // サバイバルなら生存数取得
        int nHp = 0;
        // Life count is read only in survival sudden death, where a slot with 0 lives is still
        // built but marked not alive; in every other case isAlive stays true.
        if( BattleManager.GetBattleMode() == EBATTLE_MODE.eSURVIVAL && BattleManager.IsSuddenDeath() )
        {
            nHp = BattleManager.GetSuddenDeathPlayerLife(eNo);
            isAlive = nHp > 0;
        }

        // The pad index is the player number cast to it, e.g. nNo 3 uses pad index value 3.
        GamepadInput.GamePad.Index gamepad = GamepadInput.GamePad.Index.Min;

        // コントローラー番号

        // プレイヤーとエネミーで共通の番号になるはず

        gamepad = (GamepadInput.GamePad.Index)nNo;

        // If the pad for this number is not enabled, the slot becomes an NPC even when its params
        // say player.
        GameObject tCharaObject = null;

        //何らかの原因でパッドがつながっていないならNPCをアタッチする。
        if (!ScrapDollInputManager.EasyGetPadEnable(gamepad)) { bIsNpc = true; }

        // 生成
        if ( bIsNpc)
        {
            // NPCの生成
            bIsNpc = true;// bIsNpc=false条件を変更したので一度trueに上書きするように追記。スクリプト側乗り換えを安易におこなわないようにするため。。

            // The NPC prefab gets its behaviour tree added when it has that component.
            tCharaObject = GameObject.Instantiate( ManagerBase<PlayerManager>.Instance.m_cNPCCharaBase , ManagerBase<PlayerManager>.Instance.m_cRootTrans );
            NPC_BT pBT = tCharaObject.GetComponent<NPC_BT>();

            // ビヘイビアツリーの実装
            if( pBT ) { pBT.AddBT(); }
        }
        else
        {
            // プレイヤーの生成
            tCharaObject = GameObject.Instantiate( ManagerBase<PlayerManager>.Instance.m_cCharaBase , ManagerBase<PlayerManager>.Instance.m_cRootTrans );
        }


        // 石化ボックスの生成
        EOBJECT_TYPE eResBoxType = CharacterUtil.GetRespawnBoxObjectType(eSkinID);
        // The response box type depends on the skin, and the box is taken from the pool under the
        // character root made above.
        GameObject tResBox = ObjectPoolManager.Instatiate_FromObjectPool(eResBoxType, GetCharacterRoot());
        ResponseBoxController tResBoxController = tResBox.GetComponent< ResponseBoxController >();
        ManagerBase<PlayerManager>.Instance.m_aPlayerCharas[(int)eNo].m_cResponseBox = tResBoxController;

        // コンポーネントの取得とパラメーター設定
        Character pData = tCharaObject.GetComponent< Character >();

        Chara.EPLAYER_CHARACTER_ID eID = ManagerBase<PlayerManager>.Instance.m_aPlayerCharas[no].m_ePlayerID;

        // The character id is always resolved at eLEVEL_1 here.
        pData.SetParam( gamepad , eNo , bIsNpc , GetCharacterID( eID , Chara_Status.ELEVEL.eLEVEL_1 ) ,eID, eSkinID , eGimmickID, nPosX , nPosZ );
        //! サバイバルの固有コード
        if( BattleManager.GetBattleMode() == EBATTLE_MODE.eSURVIVAL )
        {
            if( BattleManager.IsSuddenDeath() )
            {
                // In sudden death the result params come from the battle manager. A living
                // character gets its remaining lives, a level-up item, a speed boost from the
                // first item param of eID_MOVE_SPEED_UP and a default junk point of 9999. A dead
                // one gets 0 junk points and its alive flag cleared.
                pData.m_cResultParam = BattleManager.GetSuddenDeathPlayerResultParam( eNo );

                //! 生存中か
                if( isAlive )
                {
                    pData.SetPlayerHpStock( nHp );
                    pData.AcquireLevelupItem( true );
                    pData.JunkSuctionPowerUp( ItemManager.GetItemData( Item.EITEM_ID.eID_MOVE_SPEED_UP ).item_params[0] , true );

                    // ジャンクポイントを確保し続ける
                    pData.m_cStatus.SetDefaultJunkPoint( 9999 );

                }
                else
                {
                    // ジャンクポイントを0にする
                    pData.m_cStatus.SetDefaultJunkPoint( 0 );

                    // オブジェクトを停止
                    pData.m_bIsAliveFlag = false;
                }
            }
            else
            {
                // Outside sudden death, a survival character starts at the maximum life stock.
                pData.SetPlayerHpStock( BattleManager.GetMaxPlayerHpStock() );
            }
        }

        // ジャンクスチール
        if( BattleManager.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL )
        {
            
        }

        // バトルモードがボスなら
        if( BattleManager.GetBattleMode() == EBATTLE_MODE.eBOSS )
        {
            pData.SetPlayerHpStock( BattleManager.GetMaxPlayerHpStock() );
        }

        // バリアブリッツ
        if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION )
        {
            // Mission mode puts every character created here on team eMIN.
            pData.SetTeamID( GameDefine.ETEAM_TYPE.eMIN );
        }

        // The junk point in the shared game params is reset except in sudden death, where it
        // carries over.
        if (!BattleManager.IsSuddenDeath())
        {
            // ジャンクポイント初期化
            GameParam.GetPlayerParam(eNo).m_nJunkPoint = 0;
        }
        // 初期ポーズ
        pData.SetPause( true );
        // Every character starts paused; a dead one is also disabled, so its component Update does
        // not run.
        pData.enabled = isAlive;

        // プレイヤー名表示UI
        UIBattleController.SetupPlayerInfo( nNo, pData );

        // バリアブリッツ用にチーム情報を確保しておく
        ManagerBase<PlayerManager>.Instance.m_aPlayerCharas[no].m_eSkinID = pData.GetSkinID();
        // Skin and team are read back from the character after SetParam and SetTeamID, so the slot
        // holds the values those calls left.
        ManagerBase<PlayerManager>.Instance.m_aPlayerCharas[no].m_eTeamID = pData.GetTeamID();
        ManagerBase<PlayerManager>.Instance.m_aPlayerCharas[no].m_bIsAlive = isAlive;
        ManagerBase<PlayerManager>.Instance.m_aPlayerCharas[no].m_cCharacter = pData;
        // From here the slot counts as filled, so the pause, lookup and teardown methods act on it
        // even when its character is dead.
        ManagerBase<PlayerManager>.Instance.m_aPlayerCharas[no].m_bNullCharacter = false;
        ManagerBase<PlayerManager>.Instance.m_aPlayerCharas[no].m_bCpu = bIsNpc;

        if (isAlive)
        {
            return pData;
        }
        else
        {
            // A dead character keeps its slot entry but is moved to the disabled position and null
            // is returned, the same value as for an unjoined slot.
            pData.transform.localPosition = GlobalParam.s_vDisablePos3;
            return null;
        }
    }

    //! バトル開始
    public static void StartBattle()
    {
        // エンドタイム0終了
        if (BattleUtility.IsAllPlayerMaxJunkPoint())
        {
            // Acts only when every player already has maximum junk points; otherwise this method
            // does nothing.
            GameParamUtil.AllPlayerJunkPointMaxBattleStart();
            return;
        }
    }

    //! バトル再開
    public static void RestartBattle()
    {
        // Destroys each built character and returns its response box to the pool but keeps
        // m_bJoin, so Create can rebuild the same joined slots.
        foreach( var data in ManagerBase<PlayerManager>.Instance.m_aPlayerCharas)
        {
            if (!data.m_bNullCharacter)
            {
                data.m_cCharacter.OnDestroyCharacter();
                GameObject.Destroy(data.m_cCharacter.gameObject);
                data.m_cCharacter = null;
                data.m_cResponseBox.Reset();
                ObjectPoolManager.ResetGameObject( data.m_cResponseBox.gameObject );
                data.m_cResponseBox = null;
            }

            data.m_bNullCharacter = true;
            data.m_bIsAlive = false;
            data.m_bCpu = false;
        }
    }

    //! バトル終了
    public static void EndBattle()
    {
    }

    //! キャラクターの取得
    public static PlayerCharacterData[] GetCharacters()
    {
        // Returns null before the instance exists; otherwise it hands out the slot array itself,
        // so callers can change slot fields directly.
        if( ManagerBase<PlayerManager>.Instance == null )
        {
            return null;
        }

        // 完全な配列を渡す
        return ManagerBase<PlayerManager>.Instance.m_aPlayerCharas;
    }

	public static Character GetCharacter( GamepadInput.GamePad.Index eIndex )
	{
		PlayerCharacterData[] pChara = GetCharacters();

		// Pad indices equal slot indices after init, so this finds the slot of that number and can
		// return null for an empty slot.
		foreach( var data in pChara )
		{
			if( data.m_eGamePadIndex == eIndex )
			{
				return data.m_cCharacter;
			}
		}

		return null;
	}

    //! キャラクターの取得
    public static void GetRefChara( ECHARACTER_NO eNo , ref Character cCharacter )
    {
        PlayerManager instance = ManagerBase<PlayerManager>.Instance;

        // プレイヤー
        for(int i = 0; i < instance.m_aPlayerCharas.Length; ++i )
        {
            // There is no break: the last match wins, and an enemy with the same number, checked
            // afterwards, overrides a player. When nothing matches, cCharacter keeps the value
            // passed in.
            if( instance.m_aPlayerCharas[i].m_ePlayerNo == eNo )
            {
                cCharacter = instance.m_aPlayerCharas[i].m_cCharacter;
            }
        }

        // エネミー
        EnemyManager.EnemyCharacterData[] pEnemyList = EnemyManager.GetCharacters();
        for( int i = 0 ; i < pEnemyList.Length ; ++i )
        {
            if (pEnemyList[i].m_bNullCharacter)
            {
                continue;
            }
            if( pEnemyList[i].m_ePlayerNo == eNo )
            {
                cCharacter = pEnemyList[i].m_cCharacter;
            }
        }
    }

    /// <summary>
    /// Returns the slot for eNo even when it holds no character.
    /// </summary>
    public static PlayerCharacterData GetPlayerCharacterData( ECHARACTER_NO eNo )
    {
        PlayerCharacterData[] pChara = GetCharacters();

        // プレイヤー
        foreach( var data in pChara )
        {
            if (data.m_ePlayerNo == eNo)
            {
                return data;
            }
        }

        return null;
    }

    //! プレイヤーIDとキャラIDからデータを取得する
    public static Character GetCharacter( ECHARACTER_NO eNo )
    {
        // Search order is players, then enemies, then the small boss, and the first match is
        // returned. An empty player slot still matches by number and yields null.
        PlayerCharacterData[] pChara = GetCharacters();

        // プレイヤー
        foreach (var data in pChara)
        {
            if ( data.m_ePlayerNo == eNo )
            {
                return data.m_cCharacter;
            }
        }

        // エネミー
        EnemyManager.EnemyCharacterData[] pEnemyList = EnemyManager.GetCharacters();
        foreach( var data in pEnemyList)
        {
            if (data.m_ePlayerNo == eNo)
            {
                return data.m_cCharacter;
            }
        }

        // 小ボス
        Character pSmallBoss  = EnemyManager.GetSmallBossCharacter();
        if( pSmallBoss != null && pSmallBoss.m_ePlayerNo == eNo)
        {
            return pSmallBoss;
        }

        return null;
    }

    //! X座標、Z座標からの生存番号を戻す
    public static List<Character> GetPlayerCharacter( int nPosX , int nPosZ )
    {
        // Returns s_lstTempCharaList itself after clearing it. GetCharacter by position and
        // GetInvincible reuse the same list, so a caller must copy the result before calling any
        // of them again. m_cAddress.y is compared with the Z argument.
        List<Character> listChara = s_lstTempCharaList;
        listChara.Clear();

        PlayerCharacterData[] pChara = GetCharacters();
        for( int i = 0 ; i < pChara.Length ; ++i )
        {
            if (pChara[ i ].m_bNullCharacter)
            {
                continue;
            }
            if( pChara[i].m_cCharacter.m_cAddress.x == nPosX && pChara[i].m_cCharacter.m_cAddress.y == nPosZ )
            {
                listChara.Add( pChara[i].m_cCharacter );
            }
        }

        return listChara;


    }

    /// <summary>
    /// Unlike GetPlayerCharacter, dead players are skipped, and enemies and a living small boss on
    /// the same cell are added too, in that order.
    /// </summary>
    public static List<Character> GetCharacter( int nPosX , int nPosZ )
    {
        List < Character > listChara = s_lstTempCharaList;
        listChara.Clear();

        // プレイヤーキャラから取得
        PlayerCharacterData[] pChara = GetCharacters();
        for( int i = 0 ; i < pChara.Length ; ++i )
        {
            if( pChara[i].m_bNullCharacter ) { continue; }
            if( !pChara[i].m_bIsAlive ) { continue; }

            if( pChara[i].m_cCharacter.m_cAddress.x == nPosX && pChara[i].m_cCharacter.m_cAddress.y == nPosZ )
            {
                listChara.Add( pChara[i].m_cCharacter );
            }
        }

        // 敵キャラから取得
        EnemyManager.EnemyCharacterData[] pEnemyList = EnemyManager.GetCharacters();
        for( int i = 0 ; i < pEnemyList.Length ; ++i )
        {
            if( pEnemyList[i].m_bNullCharacter ) { continue; }
            if( pEnemyList[i].m_cCharacter.m_cAddress.x == nPosX && pEnemyList[i].m_cCharacter.m_cAddress.y == nPosZ )
            {
                listChara.Add( pEnemyList[i].m_cCharacter );
            }
        }

        // 小ボスから取得
        Character pSmallBoss  = EnemyManager.GetSmallBossCharacter();
        if( pSmallBoss != null && pSmallBoss.m_bIsAliveFlag && pSmallBoss.m_cAddress.x == nPosX && pSmallBoss.m_cAddress.y == nPosZ )
        {
            listChara.Add( pSmallBoss );
        }

        return listChara;
    }

    //! キャラクターモデルの取得
    public static GameObject GetCharacterModel( Chara.EPLAYER_CHARACTER_ID ePlayerID , Chara_Status.ELEVEL eLevel )
    {
        // eNONE has no model. Otherwise the level value indexes the player's characters hash list,
        // e.g. level value 1 reads characters[1].
        if( eLevel == Chara_Status.ELEVEL.eNONE )
        {
            return null;
        }

        SelroZa.PlayerCharacterInfo playerData = PlayerManager.GetPlayerCharacterInfo( ePlayerID );
        if( playerData != null )
        {
            long nHash = playerData.characters[ ( int )eLevel ];
            SelroZa.CharacterInfo characterData = DatabaseFile.GetDatabaseInfoForHash<SelroZa.CharacterInfo>( DatabaseManager.s_cCharacter.data , nHash );
            if( characterData != null )
            {
                // The dictionary indexer throws if this id was never loaded or its load failed, so
                // loading must have finished for that character.
                return ManagerBase<PlayerManager>.Instance.m_dicCharaLoadedTable[ characterData.id ];
            }
        }

        return null;
    }

    //! キャラクターIDからデータを取得する
    public static Chara.ECHARACTER_ID GetCharacterID( Chara.EPLAYER_CHARACTER_ID ePlayerID , Chara_Status.ELEVEL eLevel )
    {
        // Returns eID_NULL for eNONE, for an unknown player character or for a hash not found;
        // otherwise the database id cast to the enum.
        Chara.ECHARACTER_ID eID = Chara.ECHARACTER_ID.eID_NULL;

        if( eLevel == Chara_Status.ELEVEL.eNONE )
        {
            return eID;
        }

        SelroZa.PlayerCharacterInfo playerData = GetPlayerCharacterInfo( ePlayerID );
        if( playerData != null )
        {
            long nHash = playerData.characters[ ( int ) eLevel ];
            SelroZa.CharacterInfo characterData = DatabaseFile.GetDatabaseInfoForHash<SelroZa.CharacterInfo>( DatabaseManager.s_cCharacter.data , nHash );
            if( characterData != null )
            {
                eID = ( Chara.ECHARACTER_ID )characterData.id;
            }
        }

        return eID;
    }

    //! プレイヤーデータの取得
    public static SelroZa.PlayerCharacterInfo GetPlayerCharacterInfo( long nHash )
    {
        // Linear search of the player character database by label hash; the first match wins.
        for( int i = 0 ; i < DatabaseManager.s_cPlayerCharacter.data.Length ; ++i )
        {
            if( DatabaseManager.s_cPlayerCharacter.data[ i ].label_hash == nHash )
            {
                return DatabaseManager.s_cPlayerCharacter.data[ i ];
            }
        }

        return null;
    }

    //! プレイヤーデータの取得
    public static SelroZa.PlayerCharacterInfo GetPlayerCharacterInfo( Chara.EPLAYER_CHARACTER_ID eID )
    {
        // Same linear search as above but by id, returning null when no row matches.
        for( int i = 0 ; i < DatabaseManager.s_cPlayerCharacter.data.Length ; ++i )
        {
            if( DatabaseManager.s_cPlayerCharacter.data[ i ].id == ( int )eID )
            {
                return DatabaseManager.s_cPlayerCharacter.data[ i ];
            }
        }

        return null;
    }

    //! キャラクターデータの取得
    public static SelroZa.CharacterInfo GetCharacterInfo( Chara.ECHARACTER_ID eID )
    {
        // Linear search of the character database by id, returning null when absent.
        for( int i = 0 ; i < DatabaseManager.s_cCharacter.data.Length ; ++i )
        {
            if( DatabaseManager.s_cCharacter.data[ i ].id == ( int )eID )
            {
                return DatabaseManager.s_cCharacter.data[ i ];
            }
        }

        return null;
    }

    /// <summary>
    /// Full teardown at scene end: destroys characters, returns response boxes to the pool, clears
    /// join flags and drops the root, so the next Create makes a new one under the new battle root.
    /// </summary>
    public override void OnEndBattleSceneNotify()
    {
        PlayerCharacterData[] pPlayerChara = GetCharacters();
        for( int i = 0 ; i < pPlayerChara.Length ; ++i )
        {
            // キャラクター
            if (!pPlayerChara[i].m_bNullCharacter)
            {
                pPlayerChara[i].m_cCharacter.OnDestroyCharacter();
                GameObject.Destroy(pPlayerChara[i].m_cCharacter.gameObject);
                pPlayerChara[i].m_cCharacter = null;
                pPlayerChara[i].m_cResponseBox.Reset();
                ObjectPoolManager.ResetGameObject( pPlayerChara[i].m_cResponseBox.gameObject );
                pPlayerChara[i].m_cResponseBox = null;
            }

            pPlayerChara[i].m_bNullCharacter = true;
            pPlayerChara[i].m_bCpu = false;
            pPlayerChara[i].m_bJoin = false;
            pPlayerChara[i].m_bIsAlive = false;
        }

        ManagerBase<PlayerManager>.Instance.m_cRootTrans = null;
    }

    /// <summary>
    /// Calls FinishFunc and resets the response box for each built character but destroys nothing,
    /// so the slots stay filled.
    /// </summary>
    public override void OnFinishBattleNotify()
    {
        PlayerCharacterData[] pPlayerChara = GetCharacters();
        for( int i = 0 ; i < pPlayerChara.Length ; ++i )
        {
            // キャラクター
            if (!pPlayerChara[i].m_bNullCharacter)
            {
                pPlayerChara[i].m_cCharacter.FinishFunc();
                pPlayerChara[i].m_cResponseBox.Reset();
			}
        }
    }

    public static ResponseBoxController GetResponseBox( ECHARACTER_NO ePlayerNo )
    {
        // Returns null when the manager instance does not exist.
        if( !ManagerBase<PlayerManager>.IsInstance ){ return null; }

        return Instance.m_aPlayerCharas[ (int)ePlayerNo ].m_cResponseBox;
    }

    public static Transform GetCharacterRoot()
    {
        if (!ManagerBase<PlayerManager>.IsInstance) { return null; }

        return Instance.m_cRootTrans;
    }

    /// <summary>
    /// True once Update has reached eUPDATE, which happens only after every queued load has
    /// succeeded or failed.
    /// </summary>
    public static bool IsLoaded()
    {
        if (!ManagerBase<PlayerManager>.IsInstance) { return false; }

        return Instance.m_eSeqState.GetSequence() == ESEQ_STATE.eUPDATE;
    }

    /// <summary>
    /// Collects players and enemies with the invincible flag into the shared temp list; the small
    /// boss is not checked.
    /// </summary>
    public static List<Character> GetInvincible()
    {
        PlayerManager instance = ManagerBase<PlayerManager>.Instance;
        List<Character> listChara = s_lstTempCharaList;
        listChara.Clear();

        for (int i = 0; i < instance.m_aPlayerCharas.Length; ++i)
        {
            if (instance.m_aPlayerCharas[i].m_bNullCharacter) { continue; }
            if (instance.m_aPlayerCharas[i].m_cCharacter.m_bInvincibleFlag)
            {
                listChara.Add(instance.m_aPlayerCharas[i].m_cCharacter);
            }
        }

        // 敵キャラから取得
        EnemyManager.EnemyCharacterData[] pEnemyList = EnemyManager.GetCharacters();
        for (int i = 0; i < pEnemyList.Length; ++i)
        {
            if (pEnemyList[i].m_bNullCharacter) { continue; }
            if (pEnemyList[i].m_cCharacter.m_bInvincibleFlag)
            {
                listChara.Add(pEnemyList[i].m_cCharacter);
            }
        }


        return listChara;
    }

    /// <summary>
    /// Dead characters are skipped and keep whatever pause state they already had.
    /// </summary>
    public static void SetAllCharacterPause( bool bPause )
    {
        PlayerCharacterData[] pPlayerList = GetCharacters();
        for( int i = 0 ; i < pPlayerList.Length ; ++i )
        {
            if (pPlayerList[i].m_bNullCharacter) { continue; }

            if (!pPlayerList[i].m_bIsAlive) { continue; }
            pPlayerList[i].m_cCharacter.SetPause(bPause);
        }
    }

    /// @brief IDからキャラクターを持ってくる
    public static Character GetCharacter_FromID( int nID )
    {
        // Matches by m_nUuID, checking players before enemies.
        PlayerCharacterData[] pPlayerList = GetCharacters();
        for( int i = 0 ; i < pPlayerList.Length ; ++i )
        {
            if (pPlayerList[i].m_bNullCharacter) { continue; }

            if (pPlayerList[i].m_cCharacter.m_nUuID == nID)
            {
                return pPlayerList[i].m_cCharacter;
            }
        }

        // 敵キャラから取得
        EnemyManager.EnemyCharacterData[] pEnemyList = EnemyManager.GetCharacters();
        for (int i = 0; i < pEnemyList.Length; ++i)
        {
            if (pEnemyList[i].m_bNullCharacter) { continue; }
            if (pEnemyList[i].m_cCharacter.m_nUuID == nID)
            {
                return pEnemyList[i].m_cCharacter;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true when no filled slot has this number, so an empty or unknown slot reads as CPU.
    /// </summary>
    public static bool IsCpuMode( ECHARACTER_NO ePlayerNo )
    {
        PlayerCharacterData[] pPlayerList = GetCharacters();
        for( int i = 0 ; i < pPlayerList.Length ; ++i )
        {
            if (pPlayerList[i].m_bNullCharacter) { continue; }
            if (pPlayerList[i].m_ePlayerNo == ePlayerNo)
            {
                return pPlayerList[i].m_bCpu;
            }
        }

        return true;
    }

    /// @brief プレイヤー、敵に対しての当たり判定を消す
    public static void IngorePlayerCollision( Collider cCol, int nID )
    {
        // Every filled player and enemy collider except the one whose uuid is nID is set to ignore
        // cCol; ResetIgnorePlayerCollision with the same arguments reverses it.
        PlayerCharacterData[] pPlayerList = GetCharacters();
        for( int i = 0 ; i < pPlayerList.Length ; ++i )
        {
            if (pPlayerList[i].m_bNullCharacter) { continue; }
            if (nID != pPlayerList[i].m_cCharacter.m_nUuID)
            {
                Physics.IgnoreCollision(cCol, pPlayerList[i].m_cCharacter.GetCollider(), true);
            }
        }

        EnemyManager.EnemyCharacterData[] pEnemyList = EnemyManager.GetCharacters();
        for( int i = 0 ; i < pEnemyList.Length ; ++i )
        {
            if (pEnemyList[i].m_bNullCharacter) { continue; }
            if (nID != pEnemyList[i].m_cCharacter.m_nUuID)
            {
                Physics.IgnoreCollision(cCol, pEnemyList[i].m_cCharacter.GetCollider(), true);
            }
        }
    }

    /// @brief プレイヤー、敵に対しての当たり判定を元に戻す
    public static void ResetIgnorePlayerCollision(Collider cCol, int nID)
    {
        // Passing the same nID as IngorePlayerCollision turns collision back on for the same set
        // of characters.
        PlayerCharacterData[] pPlayerList = GetCharacters();
        for( int i = 0 ; i < pPlayerList.Length ; ++i )
        {
            if (pPlayerList[i].m_bNullCharacter) { continue; }
            if (nID != pPlayerList[i].m_cCharacter.m_nUuID)
            {
                Physics.IgnoreCollision(cCol, pPlayerList[i].m_cCharacter.GetCollider(), false);
            }
        }

        EnemyManager.EnemyCharacterData[] pEnemyList = EnemyManager.GetCharacters();
        for( int i = 0 ; i < pEnemyList.Length ; ++i )
        {
            if (pEnemyList[i].m_bNullCharacter) { continue; }
            if (nID != pEnemyList[i].m_cCharacter.m_nUuID)
            {
                Physics.IgnoreCollision(cCol, pEnemyList[i].m_cCharacter.GetCollider(), false);
            }
        }
    }

    /// @brief スキン情報のデフォルト値を取得
    public static Chara.ECHARACTER_SKIN_ID GetDefaultSkinID( ECHARACTER_NO eNo , Chara.EPLAYER_CHARACTER_ID ePlayerCharaID )
    {
        // MAGNEX takes its skin from the DOLL_01 row by player number, and SWEEPPROTO or any other
        // id takes it from the DOLL_02 row. An unknown player number falls back to the fourth skin
        // of its row.
        Chara.ECHARACTER_SKIN_ID eSkinID = Chara.ECHARACTER_SKIN_ID.eID_NULL;

        switch( ePlayerCharaID )
        {
            // マジネックス
            case Chara.EPLAYER_CHARACTER_ID.eID_PLAYER_CHARA_MAGNEX:
                {
                    switch( eNo )
                    {
                        case ECHARACTER_NO.eNO_1:
                            eSkinID = Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_01;
                            break;
                        case ECHARACTER_NO.eNO_2:
                            eSkinID = Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_02;
                            break;
                        case ECHARACTER_NO.eNO_3:
                            eSkinID = Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_03;
                            break;
                        case ECHARACTER_NO.eNO_4:
                            eSkinID = Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_04;
                            break;
                        default:
                            eSkinID = Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_04;
                            break;
                    }
                }
                break;
            // スイーププロト
            case Chara.EPLAYER_CHARACTER_ID.eID_PLAYER_CHARA_SWEEPPROTO:
            default:
                {
                    switch( eNo )
                    {
                        case ECHARACTER_NO.eNO_1:
                            eSkinID = Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_01;
                            break;
                        case ECHARACTER_NO.eNO_2:
                            eSkinID = Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_02;
                            break;
                        case ECHARACTER_NO.eNO_3:
                            eSkinID = Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_03;
                            break;
                        case ECHARACTER_NO.eNO_4:
                            eSkinID = Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_04;
                            break;
                        default:
                            eSkinID = Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_04;
                            break;
                    }
                }
                break;
        }

        // 使用できるか
        if( GameParamUtil.IsUnlockSkin( eSkinID ) ) { return eSkinID; }

        // スイーププロトは無制限に引っ張ってくる
        if( ePlayerCharaID == Chara.EPLAYER_CHARACTER_ID.eID_PLAYER_CHARA_SWEEPPROTO )
        {
            // If the default skin is locked, only SWEEPPROTO searches onward from DOLL_02_01 while
            // the skin value is at most 17 and takes the first unlocked one. MAGNEX, or a search
            // that finds none, returns the locked default.
            for( Chara.ECHARACTER_SKIN_ID id = Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_01 ; (int)id <= 17 ; ++id )
            {
                if( GameParamUtil.IsUnlockSkin( id ) )
                {
                    eSkinID = id;
                    break;
                }
            }
        }

        return eSkinID;
    }

    /// @brief プレイヤーに参加したオペ娘かどうか
    public static bool IsJoinPlayer( ECHARACTER_NO ePlayerNo )
    {
        // Reads m_bJoin whether or not a character has been built for that slot.
        PlayerCharacterData[] pPlayerList = GetCharacters();
        for( int i = 0 ; i < pPlayerList.Length ; ++i )
        {
            if( pPlayerList[ i ].m_ePlayerNo == ePlayerNo )
            {
                return pPlayerList[ i ].m_bJoin;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts joined slots, which can differ from GetPlayerCount: a joined slot that Create has not
    /// filled yet is not counted there.
    /// </summary>
    public static int GetJoinNum()
    {
        int nJoinNum = 0;

        PlayerCharacterData[] pPlayerList = GetCharacters();
        for( int i = 0; i < pPlayerList.Length; ++i )
        {
            if( pPlayerList[i].m_bJoin == true )
            {
                ++nJoinNum;
            }
        }

        return nJoinNum;
    }

    //! 現在プレイヤーの人数を取得する
    public static int GetPlayerCount()
    {
        // Counts slots holding a built character, dead ones included.
        int nCount = 0;

        PlayerCharacterData[] pPlayerList = GetCharacters();
        for( int i = 0 ; i < pPlayerList.Length ; ++i )
        {
            if( pPlayerList[ i ].m_bNullCharacter ) { continue; }

            ++nCount;
        }

        return nCount;
    }
}
