/*
 * Rebuilds master data from files written into a hot reload folder while the game runs. A
 * FileSystemWatcher callback matches the changed file's name against the DatabaseFile table and
 * records the ID and full path. That callback runs on a watcher thread, so it does no reload
 * itself. LateUpdate on the main thread picks up the pending ID, reads the file and replaces the
 * matching static in DatabaseManager, then calls AllNotifyHotReload. If the folder does not exist,
 * the component stays disabled and LateUpdate never runs.
 */
using UnityEngine;
using System;
using System.IO;

//--------------------------------------------------------------------------
// @brief マスターホットリロード管理
//          ホットリロードディレクトリ配下のファイルが更新された時に実行
//--------------------------------------------------------------------------
public class DatabaseHotReloadManager :
    ManagerBase<DatabaseHotReloadManager>
{
    //===================================================================
    #region Param
    //===================================================================
    private const string DEFAULT_HOTRELOAD_RELATIVE_FOLDER_PATH = "\\..\\..\\Database\\_hot_reload\\";
	private const string DEFAULT_HOTRELOAD_FILE_PATH = "value_define.bytes";
    #endregion

    //===================================================================
    #region Option
    //===================================================================
    private FileSystemWatcher   m_cFileWatcher;		//!< ファイル更新監視
    /// <summary>
    /// eDB_MAX means "nothing pending". The watcher thread writes this field and LateUpdate reads
    /// and clears it. If several files change within one frame, only the last match is kept.
    /// </summary>
    private SelroZa.EDB_ID        m_eHotReloadDB      = SelroZa.EDB_ID.eDB_MAX;
    private string              m_strHotReloadDir   = String.Empty;
    /// <summary>
    /// Written together with m_eHotReloadDB by the watcher callback, and read only when that ID is
    /// pending.
    /// </summary>
    private string              m_strHotReloadFullPath = String.Empty;
    #endregion

    //===================================================================
    #region ManagerBehaviour OverWrite
    //===================================================================
    protected override void DoAwake()
    {
        // 常に動き続けるので、まず初めにスタートフラグをオフにしておく
        this.enabled = false;
        // The component is disabled first, so it is re-enabled only after a watcher has been set
        // up.
        StartFileWacher();
    }

    public override EMANAGER_TYPE ManagerType()
    {
        return EMANAGER_TYPE.eDATA_HOT_RELOAD;
    }

    protected override void DoDestroy()
    {
        if(null != m_cFileWatcher)
        {
            // Events are turned off before Dispose, so no further Changed callback can set a
            // pending reload during teardown.
            m_cFileWatcher.EnableRaisingEvents = false;
            m_cFileWatcher.Dispose();
            m_cFileWatcher = null;
        }
    }

    private void LateUpdate()
    {
        // The reload is done here rather than in the watcher callback, which runs off the main
        // thread. The pending ID is cleared afterwards, so each recorded change is handled once.
        if(SelroZa.EDB_ID.eDB_MAX != m_eHotReloadDB)
        {
            HotReload(m_strHotReloadFullPath, m_eHotReloadDB);
            m_eHotReloadDB = SelroZa.EDB_ID.eDB_MAX;
        }
    }
    #endregion



    //===================================================================
    #region Private Method
    //! ファイル更新の監視開始
    private void StartFileWacher()
    {
        Boolean bIsFolder = false;

        // フォルダの存在確認
	    m_strHotReloadDir = Directory.GetCurrentDirectory();
	    // The relative path uses backslashes, which are converted to the platform separator. For
	    // example, a working directory of /proj/Client gives
	    // /proj/Client/../../Database/_hot_reload/.
	    m_strHotReloadDir += DEFAULT_HOTRELOAD_RELATIVE_FOLDER_PATH.Replace( '\\', Path.DirectorySeparatorChar );
        bIsFolder = Directory.Exists( m_strHotReloadDir );

        //! フォルダが無ければ監視は無し
        if( false == bIsFolder )
        {
            return;
        }

        m_cFileWatcher = new FileSystemWatcher();

        if( null == m_cFileWatcher )
        {
            return;
        }

        m_cFileWatcher.Path = m_strHotReloadDir;
        m_cFileWatcher.NotifyFilter = NotifyFilters.LastWrite;   // 更新日時の監視
		// An empty filter makes every file in the folder raise events. Files that match no table
		// entry are ignored later, in the callback.
		m_cFileWatcher.Filter = String.Empty;               // フォルダを丸ごと監視する為、指定を外す
        m_cFileWatcher.Changed += new FileSystemEventHandler(FileWatcherChanged);
        m_cFileWatcher.EnableRaisingEvents = true;
        // LateUpdate only runs once this point is reached, so the pending-ID check is active only
        // while the watcher exists.
        this.enabled = true;
    }

    //! ファイル更新の監視スレッド
    private void FileWatcherChanged(object source, FileSystemEventArgs e)
    {
        // 変更以外は無視
        if( e.ChangeType != WatcherChangeTypes.Changed )
        {
            return;
        }

        // DB名とファイル名が一致した場合、その情報を保持する
        for (int i = 0; i < DatabaseFile.s_cData.Length; i++)
        {
	        // e.Name is the name relative to the watched folder. The directory part and the
	        // ".bytes" extension are stripped, so "value_define.bytes" becomes "value_define" and
	        // matches that table entry.
	        string strDBfName = DatabaseFile.s_cData[i].m_astrResourceName;
	        String strFileName = e.Name.Replace( m_strHotReloadDir, String.Empty );
	        strFileName = strFileName.Replace( ".bytes", String.Empty );
            if( strDBfName == strFileName )
	        {
                // The loop index is cast to the ID, which relies on the table order matching the
                // enum.
                m_eHotReloadDB = (SelroZa.EDB_ID)i;
                m_strHotReloadFullPath = e.FullPath;
                break;
            }
        }
    }
	
    //! ホットリロード
	private void HotReload( string strFullPath, SelroZa.EDB_ID eID )
	{
		// ファイルが無い場合戻る
		if( !File.Exists( strFullPath ) )
		{
			return;
		}

		// ロードしたファイルをもとにマスター情報を作り直す
		FileStream cFileStream = new FileStream( strFullPath, FileMode.Open, FileAccess.Read );
		// Reads the whole file into a buffer sized to its length with a single Read call. The
		// stream is closed before deserializing.
		byte[] cBytesBuffer = new byte[ cFileStream.Length ];
		int nRet = cFileStream.Read( cBytesBuffer, 0, cBytesBuffer.Length );
		cFileStream.Close();

		// 失敗していたら戻る
		if( cBytesBuffer == null )
		{
			return;
		}

		// マスター情報を作り直す
		switch( eID)
		{
        // ゲーム演出変数マスター
        case SelroZa.EDB_ID.eDB_VALUE_DEFINE:
			// Only the value_define master is rebuilt. For other IDs the switch does nothing, but
			// AllNotifyHotReload is still called for them.
			DatabaseManager.s_cValueDefine = UtilMsgPack.Deserialize<SelroZa.ValueDefineInfoMstd>( cBytesBuffer );
			break;
		}

        // 情報を更新した事を各monoに通知
        AllNotifyHotReload( eID );
	}
	#endregion
}
