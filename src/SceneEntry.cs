/*
 * Runs startup loading as a frame-driven state machine. Start reads user info and enters
 * eREADY_VALUE. Update then steps through value definitions, the text DB, the sound DB (with
 * initial volumes taken from value definitions), and the UI DB with the common icon categories.
 * Finally it loads save data if any exists and switches to the splash scene. Each state starts its
 * load once through the sequence's init flag, then polls until ready; sound comes after values
 * because it reads volume values from ValueDefineManager.
 */
using UnityEngine;

/// <summary>
/// 起動時の初期化シーン
/// </summary>
public class SceneEntry : SceneObject
{
    /// <summary>
    /// eMIN and eNONE both equal 0, so m_cSeq starts at eNONE, which has no case in Update; nothing
    /// happens until Start changes state.
    /// </summary>
    public enum ESEQ
    {
        eMIN = 0,
        eNONE = 0,
        eREADY_VALUE,
        eREADY_TEXT,
        eREADY_SOUND,
        eREADY_UI,
        eEND_WAIT,
        eEND,
        eMAX,
    }
    //--------------------------------------

    //--------------------------------------

	[SerializeField]
	private GameObject 	m_nDebugMenu;	// デバッグメニューのオブジェクト

	//--------------

	/// <summary>デバッグ用コンソールオブジェクトの配列</summary>
	[SerializeField]
	private GameObject[] m_aDebugConsole;

    //====================

    private UtilSequence<ESEQ> m_cSeq = new UtilSequence<ESEQ>(ESEQ.eMIN);

    //--------------------------------------
    protected override void Awake()
    {
        base.Awake();
        // デバッグメニューを非表示にする
        if(m_nDebugMenu != null)
        {
            m_nDebugMenu.SetActive(false);
        }
    }

    /// <summary>
    /// シーンのビルド単位でロードが終わったらコール
    /// </summary>
    public override void OnLoadedScene()
    {
    }

    /// <summary>
    /// シーン終了時に呼び出されます(シーン破棄前)
    /// </summary>
    public override void OnReleaseScene()
    {
        // Destroy(this) removes only this component, not its GameObject.
        Destroy(this);
    }

    //========================================================================
    // メイン
    //========================================================================

    private void Start()
    {
        GameParam.EasyGetUserInfo_Windows();

        m_cSeq.ChangeSequence(ESEQ.eREADY_VALUE);
    }

    //--------------------------------------

    private void Update()
    {
        switch (m_cSeq.GetSequence())
        {
            case ESEQ.eREADY_VALUE:
                Seq_ReadyValue();
                break;
            case ESEQ.eREADY_TEXT:
                Seq_ReadyText();
                break;
            case ESEQ.eREADY_SOUND:
                Seq_ReadySound();
                break;
            case ESEQ.eREADY_UI:
                Seq_ReadyUI();
                break;
            case ESEQ.eEND_WAIT:
                Seq_EndWait();
                break;
            case ESEQ.eEND:
                break;
        }
    }

    //--------------------------------------

    /// <summary>
    /// 値定義の読み込み
    /// </summary>
    void Seq_ReadyValue()
    {
        // IsLoaded is also checked on the frame the load starts, so a load that finishes at once
        // moves on that same frame.
        if (m_cSeq.GetSequenceInit() == false)
        {
            m_cSeq.SetSequenceInit(true);

            // 値定義DB
            ValueDefineManager.StartLoadDB();

        }

        if (ValueDefineManager.IsLoaded())
        {
            m_cSeq.ChangeSequence(ESEQ.eREADY_TEXT);
        }
    }

    //--------------------------------------

    void Seq_ReadyText()
    {
        if (m_cSeq.GetSequenceInit() == false)
        {
            m_cSeq.SetSequenceInit(true);

            // テキストDB読み込み
            GameTextManager.ReadDB();
        }

        if(GameTextManager.IsReadDB())
        {
            m_cSeq.ChangeSequence(ESEQ.eREADY_SOUND);
        }
    }

    //--------------------------------------

    void Seq_ReadySound()
    {
        if (m_cSeq.GetSequenceInit() == false)
        {
            m_cSeq.SetSequenceInit(true);
            
            // サウンドDB読み込み開始.
            SoundManager.StartReadDB();
        }

        if (SoundManager.IsReadDB())
        {
            // Initial volumes come from the value definitions loaded in eREADY_VALUE.
            SoundManager.SetVolumeBGM(ValueDefineManager.GetInitValue_Int(ValueDefine.EVALUE_DEFINE_ID.VOLUME_BGM));
            SoundManager.SetVolumeSE(ValueDefineManager.GetInitValue_Int(ValueDefine.EVALUE_DEFINE_ID.VOLUME_SE));
            m_cSeq.ChangeSequence(ESEQ.eREADY_UI);
        }
    }

    //--------------------------------------

    void Seq_ReadyUI()
    {
        if(m_cSeq.GetSequenceInit() == false)
        {
            m_cSeq.SetSequenceInit(true);

            // UI DB読み込み開始
            UIManager.StartReadDB();
        }

        // Step 0 waits for the UI DB and then requests the three common categories; step 1 waits
        // until their icons finish loading.
        if (m_cSeq.GetStep() == 0)
        {
            if (UIManager.IsReadDB())
            {
                // 先にコモンだけ読み込みして、あとをシーンケースで読みこむ
                UIManager.RequestLoadCategory(EICON_CATEGORY.eCOMMON);
                UIManager.RequestLoadCategory(EICON_CATEGORY.eCOMMON_PLAYER_INFO);
                UIManager.RequestLoadCategory(EICON_CATEGORY.eLOAD_TIPS);

                m_cSeq.NextStep();
            }
        }
        // コモンの読み込み待機
        else if (m_cSeq.GetStep() == 1)
        {
            if (UIManager.IsIconLoaded())
            {
                m_cSeq.ChangeSequence(ESEQ.eEND_WAIT);
            }
        }
    }

    //--------------------------------------

    void Seq_EndWait()
    {
        if (m_cSeq.GetSequenceInit() == false)
        {
            m_cSeq.SetSequenceInit(true);

            // Save data is loaded only when a file exists; otherwise the game continues with what
            // is already in memory.
            if( ScrapDollFileSystem.ExistSaveData() )
            {
				ScrapDollFileSystem.Load ();
            }

            ScrapDollSceneManager.ChangeScene (SceneDefine.ESCENE.eSPLASH, true);

            // The scene change is requested once; eEND has an empty case in Update, so this object
            // then stays idle.
            m_cSeq.ChangeSequence(ESEQ.eEND);
        }
    }
    //--------------------------------------
}
