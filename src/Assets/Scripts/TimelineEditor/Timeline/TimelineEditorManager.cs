using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace LANROLIA
{
    /// <summary>
    /// タイムラインエディタ―のマネージャー
    /// </summary>
    public class TimelineEditorManager : MonoBehaviour
    {
        //------------------------------------------------------------------------------

        public const string EDITOR_FOLDER = "Assets/ImportAssets/LANROLIAEditor/EventData/";
        public const string GAME_FOLDER = "Assets/Resources/event_data/";

        //------------------------------------------------------------------------------
        [SerializeField]
        private TimelineMenu m_cMenu = null;
        [SerializeField]
        private TimelinePlayableMenu m_cPlayableMenu = null;
        [SerializeField]
        private TimelineTimeAxis m_cTimeAxis = null;
        [SerializeField]
        private TimelineTrackAxis m_cTrackAxis = null;
        [SerializeField]
        private TimelineCommandMenu m_cCommandMenu = null;
        [SerializeField]
        private Camera m_cEditorCamera = null;

        //------------------------------------------------------------------------------

        public static string s_strLoadFilename = string.Empty;

        private static TimelineEditorManager s_cThis = null;

        private static bool s_bSelf = false;

        public static TimelineEditorSaveData s_cLoadData = null;

        public static bool s_bLoading = false;

        //------------------------------------------------------------------------------
        private void Awake()
        {
            s_cThis = this;
            s_bSelf = s_cThis == null ? false : true;
            Application.targetFrameRate = 60;
        }

        private void OnDestroy()
        {
            Time.timeScale = 1f;
            s_cThis = null;
            s_bSelf = false;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// セーブ
        /// </summary>
        public static void Save(string strFileName, bool bOverwrite)
        {
        }

        /// <summary>
        /// ロード
        /// </summary>
        public static bool Load(int nIndex)
        {
            s_bLoading = true;

            TimelineControlUtil.AllDelete();
            Time.timeScale = 1f;

            s_bLoading = false;
            return true;
        }

        /// <summary>
        /// ロードデータのリストを取得する
        /// </summary>
        public static string[] GetLoadAssetsList()
        {
            string strFolderPath = Application.dataPath.Replace("Assets", string.Empty);
            string strLoadFolderPath = strFolderPath + EDITOR_FOLDER;
            string[] strAssetNames = System.IO.Directory.GetFiles(strLoadFolderPath, "*.asset");

            List<string> strResults = new List<string>();

            foreach (var strAssetPath in strAssetNames)
            {
                strResults.Add(strAssetPath.Replace(strFolderPath, string.Empty));
            }

            return strResults.ToArray();
        }

        //------------------------------------------------------------------------------

        public static Camera GetEditorCamera()
        {
            return s_cThis.m_cEditorCamera;
        }

        public static TimelinePlayableMenu GetPlayableMenu()
        {
            return s_cThis.m_cPlayableMenu;
        }

        public static TimelineTimeAxis GetTimeAxis()
        {
            return s_cThis.m_cTimeAxis;
        }

        public static TimelineTrackAxis GetTrackAxis()
        {
            return s_cThis.m_cTrackAxis;
        }

        public static TimelineCommandMenu GetCommandMenu()
        {
            return s_cThis.m_cCommandMenu;
        }

        public static TimelineMenu GetMenu()
        {
            return s_cThis.m_cMenu;
        }

        public static bool IsInstance()
        {
            return s_bSelf;
        }

        //------------------------------------------------------------------------------
    }
}
