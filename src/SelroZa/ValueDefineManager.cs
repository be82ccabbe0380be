/*
 * Loads the value-define table through DatabaseManager, copies each row into a ValueDefineData
 * slot, and lets static getters read those slots by ID. A per-frame Update drives a state
 * sequence. StartLoadDB moves it to eSTART_LOAD, which requests the load and moves to eDB_LOAD.
 * eDB_LOAD polls DatabaseManager.IsLoaded, then eSETUP runs MakeParam once and parks the sequence
 * in eUPDATE, where IsLoaded() reports true. A hot-reload notice for this table reruns MakeParam
 * directly, and the getters index the slots by the enum's integer value, so row order must follow
 * ValueDefine.EVALUE_DEFINE_ID.
 */
using System.IO;
using SelroZa;
using UnityEngine;

namespace SelroZa
{
	/// <summary>
	/// 定数定義を保持するテーブルの型
	/// </summary>
	[System.Serializable]
	public class ValueDefineInfoMstd : MstdBase
	{
		/// <summary>
		/// 定数定義を保持する配列
		/// </summary>
		public ValueDefineInfo[] data;
	}

	/// <summary>
	/// 定数定義のレコード
	/// </summary>
	[System.Serializable]
	public class ValueDefineInfo : InfoBase
	{
		/// <summary>
		/// 最小値(int)
		/// </summary>
		public int int_min;
		/// <summary>
		/// 最大値(int)
		/// </summary>
		public int int_max;
		/// <summary>
		/// 初期値(int)
		/// </summary>
		public int int_init;
		/// <summary>
		/// パラメータ(int)
		/// </summary>
		public int int_param;
        /// <summary>
        /// 最小値(float)
        /// </summary>
        public float float_min;
        /// <summary>
        /// 最大値(float)
        /// </summary>
        public float float_max;
        /// <summary>
        /// 初期値(float)
        /// </summary>
        public float float_init;
        /// <summary>
        /// パラメータ(float)
        /// </summary>
        public float float_param;
	}
}

/// <summary>
/// 定数定義のデータ
/// </summary>
public class ValueDefineData
{
	/// <summary>
	/// 最小値(int)
	/// </summary>
	public int m_nMinValue;
	/// <summary>
	/// 最大値(int)
	/// </summary>
	public int m_nMaxValue;
	/// <summary>
	/// 初期値(int)
	/// </summary>
	public int m_nInitValue;
	/// <summary>
	/// パラメータ(int)
	/// </summary>
	public int m_nParamValue;
    /// <summary>
    /// 最小値(float)
    /// </summary>
    public float m_fMinValue;
    /// <summary>
    /// 最大値(float)
    /// </summary>
    public float m_fMaxValue;
    /// <summary>
    /// 初期値(float)
    /// </summary>
    public float m_fInitValue;
    /// <summary>
    /// パラメータ(float)
    /// </summary>
    public float m_fParamValue;
    /// <summary>
    /// 最小値(byte)
    /// </summary>
    public byte m_byteMinValue;
    /// <summary>
    /// 最大値(byte)
    /// </summary>
    public byte m_byteMaxValue;
    /// <summary>
    /// 初期値(byte)
    /// </summary>
    public byte m_byteInitValue;
    /// <summary>
    /// パラメータ(byte)
    /// </summary>
    public byte m_byteParamValue;
}

/// <summary>
/// 定数定義管理マネージャー
/// </summary>
public class ValueDefineManager : ManagerBase<ValueDefineManager>
{
	#region 定数フィールド
	/// <summary>
	/// シーケンス
	/// </summary>
	private enum ESEQ_STATE
	{
		/// <summary>
		/// eNONE is the start state; Update has no case for it, so the manager stays idle until
		/// StartLoadDB is called.
		/// </summary>
		eNONE = 0,
		eSTART_LOAD,
		eDB_LOAD,
		eSETUP,
		eUPDATE,
		/// <summary>
		/// eEND has no per-frame step and no state in this class moves to it.
		/// </summary>
		eEND,
	}
    #endregion
    #region フィールド
    /// <summary>
    /// シーケンス状態
    /// </summary>
    private UtilSequence<ESEQ_STATE>	m_eSeqState		= new UtilSequence<ESEQ_STATE>();

    /// <summary>
    /// 定数定義データ配列
    /// </summary>
    private ValueDefineData[]			m_acValueDefineList	= new ValueDefineData[100];

	/// <summary>
	/// HOT-RELOADの格納フォルダパス(デバッグ用)
	/// </summary>
	private string						m_strFolderPath		= string.Empty;
	/// <summary>
	/// HOT-RELOADのファイルパス(デバッグ用)
	/// </summary>
	private string						m_strFilePath		= string.Empty;

	/// <summary>
	/// HOT-RELOADの格納フォルダの相対パス(エディター)
	/// </summary>
	private const string				DEFAULT_HOTRELOAD_RELATIVE_FOLDER_PATH	= @"\..\..\Database\_hot_reload\";
	/// <summary>
	/// HOT-RELOADのファイルパス(エディター)
	/// </summary>
	private const string				DEFAULT_HOTRELOAD_FILE_PATH				= @"value_define.bytes";

    #endregion

    //========================================================================================
    // Function:
    //========================================================================================
    #region 基本処理
    /// <summary>
    /// スタート関数
    /// </summary>
	private void Start()
	{
		// パスの設定
		m_strFolderPath = System.IO.Directory.GetCurrentDirectory();
		// The relative segment climbs two directories up from the working directory. For a working
		// directory D, the file path becomes D\..\..\Database\_hot_reload\value_define.bytes.
		m_strFolderPath += DEFAULT_HOTRELOAD_RELATIVE_FOLDER_PATH;
		m_strFilePath =  m_strFolderPath + DEFAULT_HOTRELOAD_FILE_PATH;
	}

    /// <summary>
    /// マネージャーの種類を取得する
    /// </summary>
    public override EMANAGER_TYPE ManagerType()
	{
		// Identifies this manager to ManagerBase as the value-define type.
		return EMANAGER_TYPE.eVALUE_DEFINE;
	}

    /// <summary>
    /// 生成時処理
    /// </summary>
    protected override void DoAwake()
	{

	}

    /// <summary>
    /// 破棄時処理
    /// </summary>
    protected override void DoDestroy()
	{

	}

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // At most one step runs per frame. eSTART_LOAD and eSETUP each last a single frame, while
        // eDB_LOAD repeats until the database reports the table loaded.
        switch (m_eSeqState.GetSequence())
        {
            // Issues DatabaseManager.ReqQuickLoadDB for eDB_VALUE_DEFINE and moves straight on to
            // eDB_LOAD.
            case ESEQ_STATE.eSTART_LOAD: UpdateStartLoad(); break;
            // Advances to eSETUP only when DatabaseManager.IsLoaded is true for this table;
            // otherwise it waits another frame.
            case ESEQ_STATE.eDB_LOAD: UpdateLoadDB(); break;
            // Builds the slots from DatabaseManager.s_cValueDefine and then enters eUPDATE.
            case ESEQ_STATE.eSETUP: UpdateSetup(); break;
            // In eUPDATE nothing runs per frame; the slots change only when NotifyHotReload calls
            // MakeParam or a new StartLoadDB restarts the sequence.
            case ESEQ_STATE.eUPDATE: break;
            case ESEQ_STATE.eEND: break;
        }
	}

    /// <summary>
    /// ホットリロード通知を受信する
    /// </summary>
    protected override void NotifyHotReload(SelroZa.EDB_ID eID)
	{
		// Notices for other database IDs are ignored.
		if(eID == SelroZa.EDB_ID.eDB_VALUE_DEFINE)
		{
            // Rebuilds the slots at once from the current s_cValueDefine without going back
            // through the sequence.
            MakeParam();
		}
	}
    #endregion
    #region 内部処理
    /// <summary>
    /// 開始－ロード
    /// </summary>
    private void UpdateStartLoad()
    {
        //==============================
        // 初期化
        //==============================
        if (!m_eSeqState.GetSequenceInit())
        {
            //状態遷移の準備
            m_eSeqState.SetSequenceInit(true);
        }

        // 読み込みリクエスト
        DatabaseManager.ReqQuickLoadDB(SelroZa.EDB_ID.eDB_VALUE_DEFINE);

        //==============================
        // 状態遷移
        //==============================
        m_eSeqState.ChangeSequence(ESEQ_STATE.eDB_LOAD);
    }

    /// <summary>
    /// DB－ロード
    /// </summary>
    private void UpdateLoadDB()
    {
        //==============================
        // 初期化
        //==============================
        if (!m_eSeqState.GetSequenceInit())
        {
            //状態遷移の準備
            m_eSeqState.SetSequenceInit(true);
        }

        // 読み込みが完了したら、セットアップへ進む
        if (DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_VALUE_DEFINE))
        {
            //==============================
            // 状態遷移
            //==============================
            m_eSeqState.ChangeSequence(ESEQ_STATE.eSETUP);
        }
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    private void UpdateSetup()
    {
        //==============================
        // 初期化
        //==============================
        if (!m_eSeqState.GetSequenceInit())
        {
            //状態遷移の準備
            m_eSeqState.SetSequenceInit(true);
        }

        // パラメーターの作成
        MakeParam();

        //==============================
        // 状態遷移
        //==============================
        m_eSeqState.ChangeSequence(ESEQ_STATE.eUPDATE);
    }

    /// <summary>
    /// パラメーターを作成する
    /// </summary>
    private void MakeParam()
    {
        // Row nCnt fills slot nCnt, so the table can hold at most 100 rows, the length of
        // m_acValueDefineList. When a reload has fewer rows, slots past the new row count keep
        // their earlier objects, or stay null if never filled.
        for(int nCnt = 0; nCnt < DatabaseManager.s_cValueDefine.data.Length; ++nCnt)
		{
			SelroZa.ValueDefineInfo cValueDefineInfo = DatabaseManager.s_cValueDefine.data[nCnt];
			
            // A fresh object per row means a rebuild replaces every slot's values together.
            m_acValueDefineList[nCnt] = new ValueDefineData();
			m_acValueDefineList[nCnt].m_nMinValue = cValueDefineInfo.int_min;
			m_acValueDefineList[nCnt].m_nMaxValue = cValueDefineInfo.int_max;
			m_acValueDefineList[nCnt].m_nInitValue = cValueDefineInfo.int_init;
			m_acValueDefineList[nCnt].m_nParamValue = cValueDefineInfo.int_param;

            m_acValueDefineList[nCnt].m_fMinValue = cValueDefineInfo.float_min;
            m_acValueDefineList[nCnt].m_fMaxValue = cValueDefineInfo.float_max;
            m_acValueDefineList[nCnt].m_fInitValue = cValueDefineInfo.float_init;
            m_acValueDefineList[nCnt].m_fParamValue = cValueDefineInfo.float_param;

            // The byte copies take the int columns through a narrowing cast that keeps the low 8
            // bits in the default unchecked context; for example, 300 gives 44 and -1 gives 255.
            m_acValueDefineList[nCnt].m_byteMinValue = (byte)cValueDefineInfo.int_min;
            m_acValueDefineList[nCnt].m_byteMaxValue = (byte)cValueDefineInfo.int_max;
            m_acValueDefineList[nCnt].m_byteInitValue = (byte)cValueDefineInfo.int_init;
            m_acValueDefineList[nCnt].m_byteParamValue = (byte)cValueDefineInfo.int_param;
        }
    }
    #endregion

    //========================================================================================
    // Static 関数群：
    //========================================================================================
    #region ロード関連
    /// <summary>
    /// データベースのロードを開始する
    /// </summary>
    static public void StartLoadDB()
    {
        // Without an instance the call does nothing. Otherwise it restarts from eSTART_LOAD even
        // after a finished load, so IsLoaded() reads false until eUPDATE is reached again.
        if (ManagerBase<ValueDefineManager>.IsInstance == false) return;

		// シーケンスを進める
        ManagerBase<ValueDefineManager>.Instance.m_eSeqState.ChangeSequence(ESEQ_STATE.eSTART_LOAD);
    }

    /// <summary>
    /// データベースの読み込みが完了しているか？
    /// </summary>
    static public bool IsLoaded()
    {
        if (ManagerBase<ValueDefineManager>.IsInstance == false) return false;

        // True only in eUPDATE, which is after MakeParam has run at least once through the
        // sequence.
        return (ManagerBase<ValueDefineManager>.Instance.m_eSeqState.GetSequence() == ESEQ_STATE.eUPDATE);
	}
	#endregion
	#region 値取得関連
	/// <summary>
	/// 定数を取得する
	/// 最小値
	/// </summary>
	static public int GetMinValue_Int(ValueDefine.EVALUE_DEFINE_ID eID)
	{
        // The 0 returned without an instance cannot be told apart from a stored 0. Callers should
        // wait for IsLoaded(), because before MakeParam the slot holds no object.
        if (ManagerBase<ValueDefineManager>.IsInstance == false) return 0;

		int nID = (int)eID;
        // The enum's integer value is used directly as the array index, so it must lie in 0 to 99
        // and match the row position.
        return ManagerBase<ValueDefineManager>.Instance.m_acValueDefineList[nID].m_nMinValue;
	}

    /// <summary>
    /// 定数を取得する
    /// 最小値
    /// </summary>
    static public float GetMinValue_Float(ValueDefine.EVALUE_DEFINE_ID eID)
    {
        if (ManagerBase<ValueDefineManager>.IsInstance == false) return 0.0f;

        int nID = (int)eID;
        // The float columns are copied as they are, with no conversion.
        return ManagerBase<ValueDefineManager>.Instance.m_acValueDefineList[nID].m_fMinValue;
    }

    /// <summary>
    /// 定数を取得する
    /// 最小値
    /// </summary>
    static public byte GetMinValue_Byte(ValueDefine.EVALUE_DEFINE_ID eID)
    {
        if (ManagerBase<ValueDefineManager>.IsInstance == false) return 0;

        int nID = (int)eID;
        // The byte value is the truncated copy of int_min made in MakeParam.
        return ManagerBase<ValueDefineManager>.Instance.m_acValueDefineList[nID].m_byteMinValue;
    }

    /// <summary>
    /// 定数を取得する
    /// 最大値
    /// </summary>
    static public int GetMaxValue_Int(ValueDefine.EVALUE_DEFINE_ID eID)
	{
        if (ManagerBase<ValueDefineManager>.IsInstance == false) return 0;

		int nID = (int)eID;
        return ManagerBase<ValueDefineManager>.Instance.m_acValueDefineList[nID].m_nMaxValue;
	}

    /// <summary>
    /// 定数を取得する
    /// 最大値
    /// </summary>
    static public float GetMaxValue_Float(ValueDefine.EVALUE_DEFINE_ID eID)
    {
        if (ManagerBase<ValueDefineManager>.IsInstance == false) return 0.0f;

        int nID = (int)eID;
        // The float maximum is read from the same slot as the int maximum.
        return ManagerBase<ValueDefineManager>.Instance.m_acValueDefineList[nID].m_fMaxValue;
    }

    /// <summary>
    /// 定数を取得する
    /// 最大値
    /// </summary>
    static public byte GetMaxValue_Byte(ValueDefine.EVALUE_DEFINE_ID eID)
    {
        if (ManagerBase<ValueDefineManager>.IsInstance == false) return 0;

        int nID = (int)eID;
        return ManagerBase<ValueDefineManager>.Instance.m_acValueDefineList[nID].m_byteMaxValue;
    }

    /// <summary>
    /// 定数を取得する
    /// 初期
    /// </summary>
    static public int GetInitValue_Int(ValueDefine.EVALUE_DEFINE_ID eID)
	{
        if (ManagerBase<ValueDefineManager>.IsInstance == false) return 0;

		int nID = (int)eID;
        // The int initial value comes from column int_init of the row at this index.
        return ManagerBase<ValueDefineManager>.Instance.m_acValueDefineList[nID].m_nInitValue;
	}

    /// <summary>
    /// 定数を取得する
    /// 初期
    /// </summary>
    static public float GetInitValue_Float(ValueDefine.EVALUE_DEFINE_ID eID)
    {
        if (ManagerBase<ValueDefineManager>.IsInstance == false) return 0.0f;

        int nID = (int)eID;
        return ManagerBase<ValueDefineManager>.Instance.m_acValueDefineList[nID].m_fInitValue;
    }

    /// <summary>
    /// 定数を取得する
    /// 初期
    /// </summary>
    static public byte GetInitValue_Byte(ValueDefine.EVALUE_DEFINE_ID eID)
    {
        if (ManagerBase<ValueDefineManager>.IsInstance == false) return 0;

        int nID = (int)eID;
        return ManagerBase<ValueDefineManager>.Instance.m_acValueDefineList[nID].m_byteInitValue;
    }

    /// <summary>
    /// 定数を取得する
    /// パラメーター
    /// </summary>
    static public int GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID eID)
	{
        if (ManagerBase<ValueDefineManager>.IsInstance == false) return 0;

		int nID = (int)eID;
        // The int parameter is the int_param column of the row at this index.
        return ManagerBase<ValueDefineManager>.Instance.m_acValueDefineList[nID].m_nParamValue;
	}

    /// <summary>
    /// 定数を取得する
    /// パラメーター
    /// </summary>
    static public float GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID eID)
    {
        if (ManagerBase<ValueDefineManager>.IsInstance == false) return 0.0f;

        int nID = (int)eID;
        // The float parameter comes from float_param; it is independent of the int parameter.
        return ManagerBase<ValueDefineManager>.Instance.m_acValueDefineList[nID].m_fParamValue;
    }

    /// <summary>
    /// 定数を取得する
    /// パラメーター
    /// </summary>
    static public byte GetParamValue_Byte(ValueDefine.EVALUE_DEFINE_ID eID)
    {
        // Like the other getters, this returns 0 when no instance exists.
        if (ManagerBase<ValueDefineManager>.IsInstance == false) return 0;

        int nID = (int)eID;
        // This is the low 8 bits of int_param, kept by the narrowing cast in MakeParam.
        return ManagerBase<ValueDefineManager>.Instance.m_acValueDefineList[nID].m_byteParamValue;
    }
    #endregion
}
