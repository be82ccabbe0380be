/*
 * Defines the BGM and SE menus. Each is built from a sound table that is deserialized from
 * Resources the first time setup runs. Row 0 of each table is skipped, so sub index n maps to row
 * n + 1. A sub selection publishes that row in a static field, and a top selection clears it.
 */
using UnityEngine;

namespace LANROLIA
{
    public class TimelineCommandSoundBGM : TimelineCommandBase
    {
        /// <summary>
        /// Static, so it is shared across instances; null means no BGM is chosen.
        /// </summary>
        public static SelroZa.SoundBGMInfo s_cSelectedBgmData = null;

        private SelroZa.SoundBGMInfoMstd m_aSoundBgmDB = null;

        // コマンドデータを作る
        protected override TopCommandData SetupCommandData()
        {
            TopCommandData cData = new TopCommandData();
            cData.m_strDisplayName = "サウンド（BGM）アクター";

            // はじめて1度だけ実行
            if (m_aSoundBgmDB == null)
            {
                TextAsset aTextAsset = Resources.Load<TextAsset>("sounddata/sound_bgm");
                m_aSoundBgmDB = UtilMsgPack.Deserialize<SelroZa.SoundBGMInfoMstd>(aTextAsset.bytes);

                // Starts at 1, so a table of 4 rows yields 3 entries.
                for (int nLoopCnt = 1; nLoopCnt < m_aSoundBgmDB.data.Length; ++nLoopCnt)
                {
                    SubCommandData cSubCommand = new SubCommandData(m_aSoundBgmDB.data[nLoopCnt].label, ECOMMAND_TYPE.eBGM);
                    cData.m_lstSubCommandList.Add(cSubCommand);
                }
            }

            return cData;
        }

        // 一次コマンドが選択された時に呼ばれる
        protected override void SelectTopCommand()
        {
            s_cSelectedBgmData = null;
        }

        protected override void SelectSubCommand(SubCommandData cSubData, int nIndex)
        {
            // Sub index 0 selects row 1, matching the skip in SetupCommandData.
            s_cSelectedBgmData = m_aSoundBgmDB.data[nIndex + 1];
        }
    }

    /// <summary>
    /// Works the same way as the BGM menu, using the sound_se table and eSE entries.
    /// </summary>
    public class TimelineCommandSoundSE : TimelineCommandBase
    {
        private SelroZa.SoundSEInfoMstd m_aSoundSEDB = null;

        public static SelroZa.SoundSEInfo s_cSelectedSEData = null;

        // コマンドデータを作る
        protected override TopCommandData SetupCommandData()
        {
            TopCommandData cData = new TopCommandData();
            cData.m_strDisplayName = "サウンド（SE）アクター";

            // はじめて1度だけ実行
            if (m_aSoundSEDB == null)
            {
                TextAsset aTextAsset = Resources.Load<TextAsset>("sounddata/sound_se");
                m_aSoundSEDB = UtilMsgPack.Deserialize<SelroZa.SoundSEInfoMstd>(aTextAsset.bytes);

                for (int nLoopCnt = 1; nLoopCnt < m_aSoundSEDB.data.Length; ++nLoopCnt)
                {
                    SubCommandData cSubCommand = new SubCommandData(m_aSoundSEDB.data[nLoopCnt].label, ECOMMAND_TYPE.eSE);
                    cData.m_lstSubCommandList.Add(cSubCommand);
                }
            }

            return cData;
        }

        // 一次コマンドが選択された時に呼ばれる
        protected override void SelectTopCommand()
        {
            s_cSelectedSEData = null;
        }

        protected override void SelectSubCommand(SubCommandData cSubData, int nIndex)
        {
            // Same offset as for BGM: index n reads row n + 1.
            s_cSelectedSEData = m_aSoundSEDB.data[nIndex + 1];
        }
    }
}
