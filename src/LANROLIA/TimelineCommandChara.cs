/*
 * Builds the character actor menu from three fixed prefab paths and, when a sub entry is chosen,
 * publishes that prefab's project path in a static field. Display names and paths are appended
 * side by side, so a sub entry's index also indexes lstFilePathList.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace LANROLIA
{
    public class TimelineCommandChara : TimelineCommandBase
    {
        /// <summary>
        /// Stays empty until a sub entry is chosen, and SelectTopCommand here does not reset it, so
        /// the last choice remains.
        /// </summary>
        public static string s_strSelectedCharaPath = string.Empty;

        const string RES_FOLDER = "/Resources/model/character/";
        private List<string> lstFilePathList = new List<string>();

        // コマンドデータを作る
        protected override TopCommandData SetupCommandData()
        {
            TopCommandData cData = new TopCommandData();
            cData.m_strDisplayName = "キャラアクター";

            string strLocalPath = Application.dataPath + RES_FOLDER;
            string strPath = "chrmt_doll/lv01/chrmd_01_sweepproto_01.prefab";
            // The entry name is the file name without its extension, e.g. chrmd_01_sweepproto_01,
            // and true marks the entry as overlapping.
            SubCommandData cSubCommand = new SubCommandData(Path.GetFileNameWithoutExtension(strPath), ECOMMAND_TYPE.eCHARA, true);
            cData.m_lstSubCommandList.Add(cSubCommand);
            // Replacing the absolute data folder with "Assets" gives a project path, e.g.
            // Assets/Resources/model/character/chrmt_doll/lv01/chrmd_01_sweepproto_01.prefab.
            lstFilePathList.Add(strLocalPath.Replace(Application.dataPath, "Assets") + strPath);
            strPath = "chrmt_doll/lv03/chrmd_01_sweepproto_02.prefab";
            cSubCommand = new SubCommandData(Path.GetFileNameWithoutExtension(strPath), ECOMMAND_TYPE.eCHARA, true);
            cData.m_lstSubCommandList.Add(cSubCommand);
            lstFilePathList.Add(strLocalPath.Replace(Application.dataPath, "Assets") + strPath);
            strPath = "boss/chrmd_50_boss_00.prefab";
            cSubCommand = new SubCommandData(Path.GetFileNameWithoutExtension(strPath), ECOMMAND_TYPE.eCHARA, true);
            cData.m_lstSubCommandList.Add(cSubCommand);
            lstFilePathList.Add(strLocalPath.Replace(Application.dataPath, "Assets") + strPath);

            return cData;
        }

        // 一次コマンドが選択された時に呼ばれる
        protected override void SelectTopCommand()
        {

        }

        protected override void SelectSubCommand(SubCommandData cSubData, int nIndex)
        {
            // Valid only because entries and paths were added in the same order in
            // SetupCommandData.
            s_strSelectedCharaPath = lstFilePathList[nIndex];
        }
    }
}
