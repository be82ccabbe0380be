/*
 * Holds the editor's scene components behind static accessors and converts between the live track
 * layout and saved assets. Save walks every actor track and its behaviour tracks and writes two
 * assets side by side through AssetDatabase: an editor asset with track names and actor
 * transforms, and a game asset with the IDs and keys. Load clears the scene, reads one editor
 * asset chosen by index from GetLoadAssetsList, and rebuilds tracks and keys through
 * TimelineTrackAxis, matching saved names back to sub-commands. Because it uses UnityEditor, it
 * works only inside the Unity editor.
 */
using System.Collections.Generic;
using UnityEditor;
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
        /// <summary>
        /// The game copy goes under Resources, the editor copy to EDITOR_FOLDER; both use the same
        /// file name.
        /// </summary>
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

        /// <summary>
        /// True from Awake until OnDestroy; the static getters below use s_cThis without checking
        /// it.
        /// </summary>
        private static bool s_bSelf = false;

        public static TimelineEditorSaveData s_cLoadData = null;

        /// <summary>
        /// True for the whole of Load and reset on both of its returns.
        /// </summary>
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
            // Puts time back to normal speed when the editor goes away.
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
            // 上書きも新規も同じ書き出し（CreateAsset は同じパスのアセットを置き換える）
            TimelineEditorSaveData cEditorData = ScriptableObject.CreateInstance<TimelineEditorSaveData>();
            TimelineGameSaveData cGameData = ScriptableObject.CreateInstance<TimelineGameSaveData>();
            // Both assets carry the same playable time.
            cEditorData.m_fPlayableTime = TimelinePlayableMenu.GetPlayableTime();
            cGameData.m_fPlayableTime = TimelinePlayableMenu.GetPlayableTime();
            cGameData.m_strFilename = strFileName;

            // Builds one editor track and one game track from each actor, so both track lists keep
            // the same order.
            foreach (TrackActorData cActor in s_cThis.m_cTrackAxis.GetActorTrackList())
            {
                TimelineEditorTrackSaveData cEditorTrack = new TimelineEditorTrackSaveData();
                TimelineTrackSaveData cGameTrack = new TimelineTrackSaveData();
                SetupTrackCommonData(cEditorTrack, cActor);
                SetupTrackCommonData(cGameTrack, cActor);
                cEditorTrack.m_strTrackName = cActor.m_strTrackName;
                cEditorTrack.m_strOriginalTrackName = cActor.m_strOriginalTrackName;

                // アクターの配置
                Transform cTrans = TimelineControlUtil.GetActorTrans(cActor);
                // Actors without a transform keep the default position, angle and scale values in
                // the save data.
                if (cTrans != null)
                {
                    cEditorTrack.m_vPos = cTrans.localPosition;
                    cEditorTrack.m_vAngle = cTrans.localEulerAngles;
                    cEditorTrack.m_vScale = cTrans.localScale;
                }

                foreach (TrackBehaviourData cBehaviour in cActor.m_lstBehaviourTrackList)
                {
                    TimelineEditorTrackBehaviourSaveData cEditorBehaviour = new TimelineEditorTrackBehaviourSaveData();
                    TimelineTrackBehaviourSaveData cGameBehaviour = new TimelineTrackBehaviourSaveData();
                    cEditorBehaviour.m_strTrackName = cBehaviour.m_strTrackName;
                    cEditorBehaviour.m_nCommandType = (int)cBehaviour.m_eCommandType;
                    // Behaviour tracks keep their name only in the editor data; the game data
                    // keeps type and sub-command index.
                    cEditorBehaviour.m_nSubCommandIndex = cBehaviour.m_cSubCommandData.m_nIndex;
                    cGameBehaviour.m_nCommandType = (int)cBehaviour.m_eCommandType;
                    cGameBehaviour.m_nSubCommandIndex = cBehaviour.m_cSubCommandData.m_nIndex;

                    foreach (TimelineAnimationKey cKey in cBehaviour.m_lstKeyObjTable)
                    {
                        // The same KeyFrameData objects go into both lists, in the order of
                        // m_lstKeyObjTable.
                        cEditorBehaviour.m_lstKeyFrameList.Add(cKey.GetKeyData());
                        cGameBehaviour.m_lstKeyFrameList.Add(cKey.GetKeyData());
                    }

                    cEditorTrack.m_lstBehaviourList.Add(cEditorBehaviour);
                    cGameTrack.m_lstBehaviourList.Add(cGameBehaviour);
                }

                cEditorData.m_lstTrackList.Add(cEditorTrack);
                cGameData.m_lstTrackList.Add(cGameTrack);
            }

            AssetDatabase.CreateAsset(cEditorData, EDITOR_FOLDER + strFileName + ".asset");
            AssetDatabase.CreateAsset(cGameData, GAME_FOLDER + strFileName + ".asset");
            // Becomes the current file name after a save.
            s_strLoadFilename = strFileName;
        }

        /// <summary>
        /// トラックの共通情報（参照しているデータのID）を設定
        /// </summary>
        private static void SetupTrackCommonData(TimelineTrackSaveCommonData cData, TrackActorData cActor)
        {
            cData.m_nTrackId = cActor.m_nTrackId;
            // These IDs are written identically into the editor and game track data.
            cData.m_nSubCommandIndex = cActor.m_cSubCommandData.m_nIndex;
            cData.m_nCommandType = (int)cActor.m_eCommandType;
            cData.m_nUIBehaviourType = (int)TimelineControlUI.GetUIBehaviourType(cActor);
            cData.m_nEffectId = TimelineControlEffect.GetEffectId(cActor);
            cData.m_nSoundBgmId = TimelineControlBGM.GetBgmID(cActor);
            cData.m_nSoundSeId = TimelineControlSE.GetSEID(cActor);
        }

        /// <summary>
        /// ロード
        /// </summary>
        public static bool Load(int nIndex)
        {
            s_bLoading = true;

            // The scene is cleared and time reset before the asset is read, so a failed load still
            // leaves the scene empty.
            TimelineControlUtil.AllDelete();
            Time.timeScale = 1f;

            // nIndex refers to the folder listing as it is now, so it must be within the array
            // GetLoadAssetsList returns.
            string strPath = GetLoadAssetsList()[nIndex];
            s_cLoadData = AssetDatabase.LoadAssetAtPath<TimelineEditorSaveData>(strPath);
            if (s_cLoadData == null)
            {
                s_bLoading = false;
                return false;
            }
            // A loaded asset's name is its file name without extension, which becomes the current
            // file name.
            s_strLoadFilename = s_cLoadData.name;

            TimelineTrackAxis cTrackAxis = s_cThis.m_cTrackAxis;
            cTrackAxis.AllDeleteTrack();

            foreach (TimelineEditorTrackSaveData cTrack in s_cLoadData.m_lstTrackList)
            {
                // アクタートラックを作り直す（コマンドを選び直すとアクターの登録に使う情報も選ばれる）
                SubCommandData cSubCommand = LoadSubCommand(cTrack.m_strOriginalTrackName, (ECOMMAND_TYPE)cTrack.m_nCommandType);
                // Tracks whose saved name matches no command are skipped along with all their
                // behaviours.
                if (cSubCommand == null)
                {
                    continue;
                }
                cTrackAxis.AddTrack(cSubCommand, cTrack.m_strTrackName, false, 0f);
                // The actor track just added is read back as the focused track.
                TrackActorData cActor = cTrackAxis.GetFocusTrack() as TrackActorData;
                // Sets the saved ID on the rebuilt actor so it matches the stored data.
                cActor.m_nTrackId = cTrack.m_nTrackId;

                Transform cTrans = TimelineControlUtil.GetActorTrans(cActor);
                if (cTrans != null)
                {
                    cTrans.localPosition = cTrack.m_vPos;
                    cTrans.localEulerAngles = cTrack.m_vAngle;
                    cTrans.localScale = cTrack.m_vScale;
                }

                // 挙動トラックとキー
                foreach (TimelineEditorTrackBehaviourSaveData cBehaviour in cTrack.m_lstBehaviourList)
                {
                    SubCommandData cBehaviourCommand = LoadSubCommand(cBehaviour.m_strTrackName, (ECOMMAND_TYPE)cBehaviour.m_nCommandType);
                    if (cBehaviourCommand == null)
                    {
                        continue;
                    }
                    // The first saved key's time is passed in, so each saved behaviour track needs
                    // at least one key; an empty list throws here.
                    cTrackAxis.AddTrack(cBehaviourCommand, cBehaviour.m_strTrackName, true, cBehaviour.m_lstKeyFrameList[0].m_fTime);
                    // The new behaviour track is taken as the last entry of the actor's list.
                    TrackBehaviourData cBehaviourTrack = cActor.m_lstBehaviourTrackList[cActor.m_lstBehaviourTrackList.Count - 1];
                    foreach (KeyFrameData cKeyData in cBehaviour.m_lstKeyFrameList)
                    {
                        cTrackAxis.AddKey(cBehaviourTrack, cKeyData);
                    }
                }
            }

            // Playable time is restored after all tracks and keys exist.
            s_cThis.m_cPlayableMenu.SetPlayableTime(s_cLoadData.m_fPlayableTime);

            s_bLoading = false;
            return true;
        }

        /// <summary>
        /// 保存した名前と種類からサブコマンドを選び直す
        /// </summary>
        private static SubCommandData LoadSubCommand(string strName, ECOMMAND_TYPE eType)
        {
            SubCommandData cSubCommand = new SubCommandData(strName, eType);
            foreach (TimelineCommandBase cCommand in TimelineDefine.COMMAND_LIST)
            {
                if (cCommand.Load(ref cSubCommand))
                {
                    // The first command whose Load returns true wins; its entry is read at the
                    // static TimelineCommandBase.s_nSelectedSubIndex.
                    return cCommand.GetCommandData().m_lstSubCommandList[TimelineCommandBase.s_nSelectedSubIndex];
                }
            }
            return null;
        }

        /// <summary>
        /// ロードデータのリストを取得する
        /// </summary>
        public static string[] GetLoadAssetsList()
        {
            // Application.dataPath ends in Assets, so removing it leaves the project folder, e.g.
            // "<project>/Assets" becomes "<project>/".
            string strFolderPath = Application.dataPath.Replace("Assets", string.Empty);
            string strLoadFolderPath = strFolderPath + EDITOR_FOLDER;
            string[] strAssetNames = System.IO.Directory.GetFiles(strLoadFolderPath, "*.asset");

            List<string> strResults = new List<string>();

            foreach (var strAssetPath in strAssetNames)
            {
                // Stripping the project folder leaves paths starting with "Assets/", the form
                // AssetDatabase.LoadAssetAtPath takes.
                strResults.Add(strAssetPath.Replace(strFolderPath, string.Empty));
            }

            return strResults.ToArray();
        }

        //------------------------------------------------------------------------------

        public static Camera GetEditorCamera()
        {
            // These accessors assume an instance exists; IsInstance tells whether one does.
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
