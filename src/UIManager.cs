/*
 * Loads UI icon sprites by category into one table keyed by an int hash, and serves them by hash
 * or by icon ID. Sprites come either from whole atlas textures or one by one from rows of the icon
 * database. RequestLoadCategory starts the loads. Update polls their handles each frame, moves
 * finished sprites into the table and unloads the handles. IsIconLoaded reports when nothing is
 * pending, and ReleaseCategory drops a category's entries. Hash matching and single-icon loads
 * read DatabaseManager.s_cIcon rows, which StartReadDB and IsReadDB request and check.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using SelroZa;
using UI;

public class UIManager : ManagerBase<UIManager>
{
    /// <summary>
    /// GetIconHash returns this value when no database row matches a sprite; sprites with this hash
    /// are skipped.
    /// </summary>
    private const int UNDEFINE_ICON_HASH = 0;

    /// <summary>
    /// 管理するアトラスロードデータ
    /// </summary>
    private AtlasLoadData[] m_aAtlasLoadData = new AtlasLoadData[] 
    {
        new AtlasLoadData(EICON_CATEGORY.eCOMMON, "ui/common/", "uitex_atlas_common"),
        new AtlasLoadData(EICON_CATEGORY.eCOMMON_PLAYER_INFO, "ui/common/", "uitex_com_playerinfo", true),

        new AtlasLoadData(EICON_CATEGORY.eHOME, "ui/stage/", "uitex_atlas_stage"),
        new AtlasLoadData(EICON_CATEGORY.eHOME, "ui/home/", "uitex_atlas_home"),
        new AtlasLoadData(EICON_CATEGORY.eHOME, "ui/battleprepare/", "uitex_atlas_battleprepare"),
        new AtlasLoadData(EICON_CATEGORY.eBATTLE, "ui/battle/", "uitex_atlas_battle"),
		new AtlasLoadData(EICON_CATEGORY.eCOMMON, "ui/tutorial/", "uitex_atlas_tutorial"),
	};
    
    /// <summary>
    /// ロードリスト
    /// テーブル上存在する場合はロード完了時に、存在しない場合はその場でロードを行う
    /// </summary>
    private List<IconLoadData> m_lstLoadList = new List<IconLoadData>();

    /// <summary>
    /// アイコンを格納するテーブル
    /// </summary>
    private Dictionary<int,Sprite> m_dicIconTable = new Dictionary<int, Sprite>();


    protected override void DoAwake()
    {
       
    }

    public override EMANAGER_TYPE ManagerType()
    {
        return EMANAGER_TYPE.eUIMANAGER;
    }

    /// <summary>
    /// Polls pending loads once per frame. In each loop, the first load found finished, whether it
    /// succeeded or failed, is handled and the loop breaks. So at most one atlas and one single
    /// icon are completed per frame, and the rest wait for later frames.
    /// </summary>
    void Update()
    {
        // アトラスで一括ロードを行うデータの管理
        for(int i = 0; i < m_aAtlasLoadData.Length; i++)
        {
            // Entries start out loaded because m_bLoaded defaults to true, so only atlases started
            // by RequestLoadCategory are polled.
            if(m_aAtlasLoadData[i].m_bLoaded)
            {
                continue;
            }

            // ロード結果を確認
            AssetLoadHandle m_cLoadHandle = m_aAtlasLoadData[i].m_cLoadHandle;
            if(m_cLoadHandle.GetLoadState() == EASSET_LOAD_STATE.eSUCCESS)
            {
                // One atlas yields many sprites; each is matched to a database row by name through
                // GetIconHash.
                Sprite[] aSpriteData = m_cLoadHandle.GetObjectAll<Sprite>();
                for(int t = 0; t < aSpriteData.Length; t++)
                {
                    // Hash値を取得
                    int nHash  = (int)GetIconHash(aSpriteData[t]);

                    // 値が0なら正しいデータじゃないので排除
                    if(nHash == UNDEFINE_ICON_HASH)
                    {
                        continue;
                    }

                    // Dictionary.Add throws ArgumentException if the hash is already in the table,
                    // for example when a category is loaded again without ReleaseCategory in
                    // between.
                    m_dicIconTable.Add(nHash,aSpriteData[t]);
                }

                m_aAtlasLoadData[i].m_bLoaded = true;

                // ロードハンドルの開放
                AssetLoadManager.Unload(ref m_cLoadHandle,EASSET_LOAD_OWNER.eUI);
                break;
            }
            else if(m_cLoadHandle.GetLoadState() == EASSET_LOAD_STATE.eFAIL)
            {
                // A failed atlas is also marked loaded, so IsIconLoaded stops waiting on it; its
                // icons are simply absent from the table.
                m_aAtlasLoadData[i].m_bLoaded = true;

                // ロードハンドルの開放
                AssetLoadManager.Unload(ref m_cLoadHandle,EASSET_LOAD_OWNER.eUI);
                break;
            }
        }

        // 個別ロードを行うデータのロード状態管理
        for(int i = 0; i < m_lstLoadList.Count; i++)
        {
            AssetLoadHandle m_cLoadHandle = m_lstLoadList[i].m_cHandle;
            if(m_cLoadHandle.GetLoadState() == EASSET_LOAD_STATE.eSUCCESS)
            {
                Sprite cSprite = m_cLoadHandle.GetObject<Sprite>();
                m_dicIconTable.Add(m_lstLoadList[i].m_nHash,cSprite);

                // The loop breaks right after this removal, so the index shift never skips an
                // entry; the next entry is checked on a later frame.
                m_lstLoadList.RemoveAt(i);

                // ロードハンドルの開放
                AssetLoadManager.Unload(ref m_cLoadHandle,EASSET_LOAD_OWNER.eUI);
                break;
            }
            else if(m_cLoadHandle.GetLoadState() == EASSET_LOAD_STATE.eFAIL)
            {
                // 失敗したらリストから除外
                m_lstLoadList.RemoveAt(i);

                AssetLoadManager.Unload(ref m_cLoadHandle,EASSET_LOAD_OWNER.eUI);
                break;
            }
        }
    }

    /// <summary>
    /// DBのチェック
    /// </summary>
    public static bool IsReadDB()
    {
        if(DatabaseManager.IsLoaded(EDB_ID.eID_UI_ICON))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// DBの読み込み開始
    /// </summary>
    public static void StartReadDB()
    {
        DatabaseManager.ReqQuickLoadDB(EDB_ID.eID_UI_ICON);
    }

    /// <summary>
    /// アイコンのロード完了チェック
    /// </summary>
    public static bool IsIconLoaded()
    {
        // Loading is complete when every atlas entry is marked loaded and no single-icon load is
        // queued.
        for(int i = 0; i < Instance.m_aAtlasLoadData.Length; i++)
        {
            if(!Instance.m_aAtlasLoadData[i].m_bLoaded)
            {
                return false;
            }
        }

        // ロード中のリストがあればロード中
        if(Instance.m_lstLoadList.Count > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// アイコンのロード完了チェック
    /// </summary>
    public static bool IsIconLoaded(int nIconHash)
    {
        if(Instance.m_dicIconTable.ContainsKey(nIconHash))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// HashIDからSprireを取得
    /// </summary>
    public static Sprite GetIconSprite(long nIconHash)
    {
        // Table keys are database label hashes cast to int, so the long is truncated here in the
        // same way.
        int nHash = (int)nIconHash;
        if(Instance.m_dicIconTable.ContainsKey(nHash))
        {
            return Instance.m_dicIconTable[nHash];
        }

        // 取得できなかったときはハテナが返るようにしておく
        // どこも取得できてなかったらnullで返す
        nHash = (int)GetIconInfo(EICON_ID.eID_NULL).label_hash;
        if(Instance.m_dicIconTable.ContainsKey(nHash))
        {
            return Instance.m_dicIconTable[nHash];
        }

        return null;
    }

    /// <summary>
    /// ICONIDからSprireを取得
    /// ※ロードされていない場合はnullが返ることに注意
    /// </summary>
    public static Sprite GetIconSprite(EICON_ID eIconID)
    {
        // The row is looked up by id. If its sprite is not in the table, the long overload falls
        // back to the eID_NULL icon.
        long nHash = GetIconInfo(eIconID).label_hash;
        return GetIconSprite(nHash);
    }

    /// <summary>
    /// アイコンカテゴリのロード開始
    /// </summary>
    public static void RequestLoadCategory(EICON_CATEGORY eCategory)
    {
        // インスタンスがなければスルー
        if(!IsInstance) return;

        // ローディング用はロード挙動成形されているためそちらと同じ
        if(eCategory == EICON_CATEGORY.eLOAD_TIPS)
        {
            // eLOAD_TIPS always loads icon by icon, bypassing the atlas entries.
            Instance.StartCoroutine(LoadAsync(eCategory));
            return;
        }

        bool bSpreadLoad = false;

        // まずは一括化されているアイコンをロードするか確認する
        for(int i = 0; i < Instance.m_aAtlasLoadData.Length; i++)
        {
            // 常時保持フラグが立っていないものは除外
            if(!Instance.m_aAtlasLoadData[i].m_bAlways)
            {
                continue;
            }

            // Several entries can share a category; eHOME has three, and each one that passed the
            // m_bAlways check starts loading here.
            if(Instance.m_aAtlasLoadData[i].m_eLoadCategory == eCategory)
            {
                // ロード開始
                string strPath = Instance.m_aAtlasLoadData[i].m_strFolder + Instance.m_aAtlasLoadData[i].m_strAtlasTextureName;
                Instance.m_aAtlasLoadData[i].m_cLoadHandle = AssetLoadManager.LoadMultiSprite<Sprite>(strPath,EASSET_LOAD_OWNER.eUI);
                // Marked unloaded so that Update polls this handle and IsIconLoaded reports false
                // until it finishes.
                Instance.m_aAtlasLoadData[i].m_bLoaded = false;

                bSpreadLoad = true;
            }
        }

        // 一括ロードで経由を取っていないデータは個別でロードを開始する
        if(!bSpreadLoad)
        {
            // Runs only when no atlas entry started, so a category is loaded either through
            // atlases or icon by icon, never both in one call.
            Instance.StartCoroutine(LoadAsync(eCategory));
        }
    }
    
    /// <summary>
    /// 個別ロードコルーチン
    /// </summary>
    private static IEnumerator LoadAsync(EICON_CATEGORY eCategory)
    {
        // Scans every icon database row of the category and loads each sprite from folder +
        // file_name.
        int nCount = 0;
        for(int i = 0; i < DatabaseManager.s_cIcon.data.Length;i++)
        {
            if(DatabaseManager.s_cIcon.data[i].category != (int)eCategory)
            {
                continue;
            }

            IconInfo cInfo = DatabaseManager.s_cIcon.data[i];
            int nHash = (int)cInfo.label_hash;
            AssetLoadHandle cHandle = AssetLoadManager.Load<Sprite>(cInfo.folder + cInfo.file_name,EASSET_LOAD_OWNER.eUI);
            // A load can finish at once; in that case the sprite goes straight into the table and
            // the handle is released. Otherwise Update finishes it later through m_lstLoadList.
            if(cHandle.GetLoadState() == EASSET_LOAD_STATE.eSUCCESS)
            {
                // 同期ロードされたら即取得
                Instance.m_dicIconTable.Add(nHash,cHandle.GetObject<Sprite>());
                AssetLoadManager.Unload(ref cHandle,EASSET_LOAD_OWNER.eUI);
            }
            else
            {
                // 非同期になったらロードリストに追加
                IconLoadData cData = new IconLoadData();
                cData.m_cHandle = cHandle;
                cData.m_nHash = nHash;
                Instance.m_lstLoadList.Add(cData);
            }

            nCount++;
            // Waits for the end of the frame after every 10th matching icon (the 10th, 20th and so
            // on) to spread the requests over several frames.
            if(nCount % 10 == 0)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// アイコンカテゴリの展開解除
    /// </summary>
    public static void ReleaseCategory(EICON_CATEGORY eCategory)
    {
        // アイコンテーブルから削除
        for(int i = 0; i < DatabaseManager.s_cIcon.data.Length; i++)
        {
            if(DatabaseManager.s_cIcon.data[i].category != (int)eCategory)
            {
                continue;
            }

            int nHash = (int)DatabaseManager.s_cIcon.data[i].label_hash;
            // Remove ignores hashes that are not in the table, so releasing a category that was
            // never loaded leaves the table unchanged.
            Instance.m_dicIconTable.Remove(nHash);
        }

        // ロード情報を完了扱いにする
        for(int i = 0; i < Instance.m_aAtlasLoadData.Length; i++)
        {
            // Marking these atlas entries loaded stops Update from polling them and lets
            // IsIconLoaded report completion. Queued single-icon loads in m_lstLoadList are left
            // as they are.
            if(Instance.m_aAtlasLoadData[i].m_eLoadCategory == eCategory)
            {
                Instance.m_aAtlasLoadData[i].m_bLoaded = true;
            }
        }

        return;
    }

    /// <summary>
    /// IconID（ラベル用）からテーブルIconInfoの取得
    /// </summary>
    private static IconInfo GetIconInfo(EICON_ID eIconID)
    {
        // Linear search by id; returns null when no row has that id.
        for(int i = 0; i < DatabaseManager.s_cIcon.data.Length; i++)
        {
            if(DatabaseManager.s_cIcon.data[i].id == (int)eIconID)
            {
                return DatabaseManager.s_cIcon.data[i];
            }
        }

        return null;
    }

    /// <summary>
    /// IconのHash値を返す
    /// 見つからない場合は0を返す
    /// </summary>
    private static long GetIconHash(Sprite cSprite)
    {
        // Compares the string hash code of the sprite name with that of each row's file_name and
        // returns the first matching row's label_hash. Example: a sprite named like a row's
        // file_name gets that row's label_hash, and a sprite with no matching row gets 0.
        int nHash = cSprite.name.GetHashCode();
        for(int i = 0; i < DatabaseManager.s_cIcon.data.Length; i++)
        {
            int nIconID = DatabaseManager.s_cIcon.data[i].file_name.GetHashCode();
            if(nIconID == nHash)
            {
                return DatabaseManager.s_cIcon.data[i].label_hash;
            }
        }

        return 0;
    }

    /// <summary>
    /// ロード情報
    /// 全体で利用する一括ロード対応アトラスが対象
    /// </summary>
    private class AtlasLoadData
    {
        public EICON_CATEGORY m_eLoadCategory;
        public string m_strFolder;
        public string m_strAtlasTextureName;
        public AssetLoadHandle m_cLoadHandle;
        public bool m_bAlways;           // 常時保持フラグ
        /// <summary>
        /// Defaults to true, so an entry counts as loaded until RequestLoadCategory starts it.
        /// </summary>
        public bool m_bLoaded = true;   

        public AtlasLoadData(EICON_CATEGORY eCategory,string strFolder,string strName,bool bAlways = false)
        {
            m_eLoadCategory = eCategory;
            m_strFolder = strFolder;
            m_strAtlasTextureName = strName;

            m_bAlways = true;
        }
    }

    /// <summary>
    /// 個別ロード情報
    /// 非同期でハッシュ値のロードを利用する
    /// </summary>
    private class IconLoadData
    {
        public int m_nHash;
        public AssetLoadHandle m_cHandle;
    }
}
