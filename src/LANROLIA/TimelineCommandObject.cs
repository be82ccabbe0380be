/*
 * Builds the object actor menu by scanning all prefabs under Prefab/Objects and then Prefab/Map,
 * including subfolders, with one overlapping entry per file. Names and project paths are appended
 * side by side, so a chosen sub entry's index selects its path.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace LANROLIA
{
    public class TimelineCommandObject : TimelineCommandBase
    {
        public static string s_strSelectedObjectPath = string.Empty;

        private List<string> lstFilePathList = new List<string>();

        // コマンドデータを作る
        protected override TopCommandData SetupCommandData()
        {
            TopCommandData cData = new TopCommandData();
            cData.m_strDisplayName = "オブジェクトアクター";

            string strLocalPath = Application.dataPath + "/Prefab/Objects/";
            // Directory.GetFiles throws DirectoryNotFoundException if the folder does not exist.
            string[] strFileNameAry = Directory.GetFiles(strLocalPath, "*.prefab", SearchOption.AllDirectories);
            foreach (string strFilePath in strFileNameAry)
            {
                string strFileName = Path.GetFileName(strFilePath);
                // Removes every ".prefab" in the file name, e.g. door.prefab becomes door.
                SubCommandData cSubCommand = new SubCommandData(strFileName.Replace(".prefab", string.Empty), ECOMMAND_TYPE.eOBJECT, true);

                cData.m_lstSubCommandList.Add(cSubCommand);

                // Converts an absolute path such as <dataPath>/Prefab/Objects/door.prefab into
                // Assets/Prefab/Objects/door.prefab.
                lstFilePathList.Add(strFilePath.Replace(Application.dataPath, "Assets"));
            }

            // Map prefabs come after all object prefabs, so their indices continue from the end of
            // the object entries.
            strLocalPath = Application.dataPath + "/Prefab/Map/";
            strFileNameAry = Directory.GetFiles(strLocalPath, "*.prefab", SearchOption.AllDirectories);
            foreach (string strFilePath in strFileNameAry)
            {
                string strFileName = Path.GetFileName(strFilePath);
                SubCommandData cSubCommand = new SubCommandData(strFileName.Replace(".prefab", string.Empty), ECOMMAND_TYPE.eOBJECT, true);

                cData.m_lstSubCommandList.Add(cSubCommand);

                lstFilePathList.Add(strFilePath.Replace(Application.dataPath, "Assets"));
            }

            return cData;
        }

        // 一次コマンドが選択された時に呼ばれる
        protected override void SelectTopCommand()
        {

        }

        protected override void SelectSubCommand(SubCommandData cSubData, int nIndex)
        {
            // Depends on the two lists having been filled in the same order.
            s_strSelectedObjectPath = lstFilePathList[nIndex];
        }
    }
}
