/*
 * Builds the effect menu from the effect table deserialized from Resources/effect/effect_db,
 * skipping row 0. Each row is paired with the first effect prefab whose file name contains the
 * row's file name. A sub selection publishes both the table row and the prefab path in static
 * fields, and a top selection clears them. Because row 0 is skipped, sub index n maps to table row
 * n + 1.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LANROLIA;

namespace LANROLIA
{
    public class TimelineCommandEffect : TimelineCommandBase
    {
        private SelroZa.EffectMstData m_aEffectDB = null;   //!< エフェクトDB.

        public static SelroZa.EffectInfo s_cSelectedEffectData = null;
        public static string s_strSelectedEffectResPath = string.Empty;

        private List<string> m_lstFilePathList = new List<string>();

        // コマンドデータを作る
        protected override TopCommandData SetupCommandData()
        {
            TopCommandData cData = new TopCommandData();
            cData.m_strDisplayName = "エフェクトアクター";

            // エフェクトDBを取得する.
            TextAsset aTextAsset = Resources.Load<TextAsset>("effect/effect_db");
            // Throws if the asset is missing, because aTextAsset would be null when its bytes are
            // read.
            m_aEffectDB = UtilMsgPack.Deserialize<SelroZa.EffectMstData>(aTextAsset.bytes);

            // Starting at 1 skips row 0; a table of 5 rows gives 4 entries, taken from rows 1 to
            // 4.
            for (int nLoopCnt = 1; nLoopCnt < m_aEffectDB.data.Length; ++nLoopCnt)
            {
                SubCommandData cSubCommand = new SubCommandData(m_aEffectDB.data[nLoopCnt].label, ECOMMAND_TYPE.eEFFECT, true);
                cData.m_lstSubCommandList.Add(cSubCommand);

                // エフェクトで使うファイル名をリストに登録しておく
                m_lstFilePathList.Add(string.Empty);
                // The prefab folder is scanned again for every row; a row with no matching file
                // keeps the empty path added just before.
                string[] strLocalPath = Directory.GetFiles(Application.dataPath + "/Prefab/Effects/", "*.prefab", SearchOption.AllDirectories);
                foreach (string strFilePath in strLocalPath)
                {
                    string strFileName = Path.GetFileName(strFilePath);
                    // This is a substring match, so the first file in the returned order that
                    // contains the name wins.
                    if (strFileName.IndexOf(m_aEffectDB.data[nLoopCnt].str_file_name) >= 0)
                    {
                        m_lstFilePathList[m_lstFilePathList.Count - 1] = strFilePath.Replace(Application.dataPath, "Assets");
                        break;
                    }
                }
            }

            return cData;
        }

        // 一次コマンドが選択された時に呼ばれる
        protected override void SelectTopCommand()
        {
            s_cSelectedEffectData = null;
            s_strSelectedEffectResPath = string.Empty;
        }

        protected override void SelectSubCommand(SubCommandData cSubData, int nIndex)
        {
            // Undoes the skip of row 0: sub index 0 reads row 1.
            s_cSelectedEffectData = m_aEffectDB.data[nIndex + 1];
            s_strSelectedEffectResPath = m_lstFilePathList[nIndex];
        }
    }
}
