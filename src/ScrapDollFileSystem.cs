/*
 * Saves and loads the game's save data as a single string entry in Unity's PlayerPrefs. Save
 * serializes GameParam's save data with UtilMsgPack, then WriteFile encodes the bytes through
 * UtilJson and stores them under a key built in Start. Load reverses those steps and passes the
 * result to GameParam.LoadSaveData. The static entry points forward to the manager instance and
 * return false when there is none. The other file helpers work directly on paths through
 * System.IO.
 */
using System.IO;
using UnityEngine;

//ScrapDoll専用ファイルシステム
//単純にプラットフォーム差を吸収してファイルにアクセスしているだけ
public class ScrapDollFileSystem : ManagerBase<ScrapDollFileSystem>
{
	//個人的に扱いやすいアクセスモード
	enum EOPEN_MODE
	{
		eREAD,
		eWRITE,
		eAPPEND,
	}

	public const string		MOUNT_NAME						= "GALNOLIN_SCRAP_RUSH";
	public const string		FILE_NAME						= "GALNOLIN_SCRAP_RUSH_DATA";

	bool					m_bMountSuccess					= false;
	string					m_strSaveDataFilePath			= string.Empty;

	public override EMANAGER_TYPE ManagerType() { return EMANAGER_TYPE.eFILE_SYSTEM; }

	//初期化
	private void Start()
	{
		// The PlayerPrefs key joins both constants with an underscore; it is set only here, so
		// Start must run before any save or load.
		m_strSaveDataFilePath = string.Format("{0}_{1}", MOUNT_NAME, FILE_NAME);
	}

	protected override void   DoDestroy	()
	{
	}
	
	//ゲームデータのセーブ
	public static bool Save()
	{
		if( IsInstance )
		{
			return Instance.Save_Inner();
		}
		return false;
	}

	public static bool Load()
	{
		if( IsInstance )
		{
			return Instance.Load_Inner();
		}
		return false;
	}
	
	//セーブデータ存在確認
	public static bool ExistSaveData()
	{
		if( !IsInstance )
		{
			return false;
		}

		string strDataJson = PlayerPrefs.GetString( Instance.m_strSaveDataFilePath );
		// An empty string or "{}" counts as no save, the same test Load_Inner uses.
		if( string.IsNullOrEmpty( strDataJson ) || strDataJson == "{}" )
		{
			return false;
		}
		return true;
	}

	//関数内部実装
	private bool	Save_Inner()
	{
		SaveGameData cData = GameParam.GetSaveData();
		byte[] aSerializeBytes = UtilMsgPack.Serialize( cData );
		// WriteFile returns true in every case, so Save_Inner reports success once serialization
		// completes.
		if( !WriteFile( ref aSerializeBytes ) )
		{
			return false;
		}
		return true;
	}
	private bool	Load_Inner()
	{
		string strDataJson = PlayerPrefs.GetString( m_strSaveDataFilePath );
		if( string.IsNullOrEmpty( strDataJson ) || strDataJson == "{}" )
		{
			return false;
		}

		// Decodes with the same LIT mode that WriteFile encodes with; the two modes must match for
		// the bytes to round-trip.
		byte[] bytes = UtilJson.Deserialize<byte[]>( strDataJson, UtilJson.EMODE.LIT );

		using (var stream = new MemoryStream(bytes))
		{
			var reader = new BinaryReader(stream);
			// Reads the whole buffer back out before MessagePack deserialization.
			byte[] aBytes = reader.ReadBytes(bytes.Length);
			SaveGameData cData = UtilMsgPack.Deserialize<SaveGameData>( aBytes );
			// Replaces the current save; GameParam.SetDefaultParam pads its arrays only when the
			// save is already loaded, so loading must come before that call.
			GameParam.LoadSaveData( cData );
		}

		return true;
	}

	//データー読み込み
	public static byte[] ReadAllBytes( string strFilePath, bool bMountHost = false )
	{
		// Returns null when the file does not exist.
		if( File.Exists( strFilePath ) )
		{
			return File.ReadAllBytes( strFilePath );
		}
		return null;
	}
	
	//テキストで読み込み
	public static string ReadAllText( string strFilePath, bool bMountHost = false )
	{
		if( File.Exists( strFilePath ) )
		{
			return File.ReadAllText( strFilePath );
		}
		return null;
	}

	//テキストデータの作成
	public static void	   CreateFile	( string strFilePath, string strText, bool bMountHost = false )
	{
		// CreateText overwrites any existing file, and Close flushes the text to disk.
		StreamWriter sw = File.CreateText( strFilePath );
		sw.Write( strText );
		sw.Close();
	}
	
	//ファイル削除
	public static bool	   DeleteFile	( string strPath, bool bMountHost = false )
	{
		return true;
	}
	
	//フォルダ作成
	public static void	   CreateDirectory ( string strPath, bool bMountHost = false )
	{
		Directory.CreateDirectory( strPath );
	}
	
	//フォルダ削除
	public static void	   DeleteDirectory ( string strPath, bool bMountHost = false )
	{
		// The true argument deletes the directory together with all its contents.
		Directory.Delete( strPath, true );
	}

	//--------------------------------------------------------------------------
	// データベース作成
	static bool CreateFile(string strPath, long nByteSize)
	{
		return true;
	}
	
	//--------------------------------------------------------------------------
	// データベース読み込み
	static bool ReadFile(ref byte[] aData)
	{
		return true;
	}

	//--------------------------------------------------------------------------
	// ファイルオープン
	static bool OpenFile(string strPath, EOPEN_MODE eMode)
	{
		return true;
	}

	//--------------------------------------------------------------------------
	// データベース書き込み
	static bool WriteFile(ref byte[] aBytes)
	{
		// Reads the key from the singleton instance; this method is called only from Save_Inner,
		// which runs on that instance.
		PlayerPrefs.SetString( ScrapDollFileSystem.Instance.m_strSaveDataFilePath, UtilJson.Serialize( aBytes, UtilJson.EMODE.LIT ) );
		// Writes PlayerPrefs to storage immediately instead of waiting for the application to
		// quit.
		PlayerPrefs.Save();

		return true;
	}

	//--------------------------------------------------------------------------
	// ファイルクローズ
	static void CloseFile()
	{
	}

	//--------------------------------------------------------------------------
	// コミット
	static bool Commit()
	{
		return true;
	}

	//--------------------------------------------------------------------------
	// ファイルサイズ取得
	static bool GetFileSize(ref long nSize)
	{
		return true;
	}

}
