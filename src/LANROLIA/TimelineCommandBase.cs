/*
 * Base for a timeline command menu. Each subclass builds a top entry with an ordered list of sub
 * entries in SetupCommandData, and this class caches that data and routes selections to the
 * subclass hooks. InitCommand must run before the getters and selection methods, because they read
 * the cached data without a null check. Choosing a sub entry records its index in a shared static
 * and calls SelectSubCommand, where most subclasses publish the chosen item in a static field of
 * their own. Load restores a saved sub entry by matching its command type and display name.
 */
using UnityEngine;

namespace LANROLIA
{
    public class TimelineCommandBase {
        /// <summary>
        /// Static and shared by every command menu, so the last sub selection in any menu
        /// overwrites it.
        /// </summary>
        public static int s_nSelectedSubIndex = 0;

        // 前処理で作る
        private TopCommandData m_cCommandData = null;

        public TimelineCommandBase() {
        }

        // まだ作ってないならここで作る
        public void InitCommand() {
            // Setup runs at most once per instance; later calls keep the cached data.
            if (m_cCommandData == null) {
                m_cCommandData = SetupCommandData();

                // 初期化後のみ必要
                for (int nLoopCnt = 0; nLoopCnt < m_cCommandData.m_lstSubCommandList.Count; ++nLoopCnt) {
                    // Stamps each sub entry with the parent's display name and its list position,
                    // values the subclass constructors leave unset.
                    m_cCommandData.m_lstSubCommandList[nLoopCnt].m_strParentName = m_cCommandData.m_strDisplayName;
                    m_cCommandData.m_lstSubCommandList[nLoopCnt].m_nIndex = nLoopCnt;
                }
            }
        }

        // コマンドデータを作る
        protected virtual TopCommandData SetupCommandData() {
            return new TopCommandData();
        }

        // 一次コマンドが選択された時に呼ばれる
        public TopCommandData OnSelectTopCommand() {
            SelectTopCommand();
            return m_cCommandData;
        }

        // 二次コマンドが選択された時に呼ばれる
        public SubCommandData OnSelectSubCommand(int nIndex) {
            s_nSelectedSubIndex = nIndex;

            // There is no range check, so nIndex must be a valid position in the sub list or the
            // indexer throws.
            SubCommandData cSubData = m_cCommandData.m_lstSubCommandList[nIndex];
            SelectSubCommand(cSubData, nIndex);
            return cSubData;
        }

        // ビヘイビア型かどうか
        public bool IsBehaviour() {
            return m_cCommandData.m_bBehaviour;
        }
        // ビヘイビア名取得
        public string GetCommandName() {
            return m_cCommandData.m_strDisplayName;
        }

		#region // フック

		#region // 選択

		// 一次コマンドが選択された時に呼ばれる
		protected virtual void SelectTopCommand() {
        }

        // 二次コマンドが選択された時に呼ばれる
        protected virtual void SelectSubCommand(SubCommandData cSubData, int nIndex) {
        }

        #endregion // 選択

        #endregion // フック


        ////////////////////////////////////////////////////////////////
        ///
        // ゲッター

        public TopCommandData GetCommandData() {
            return m_cCommandData;
        }

        // サブコマンドは存在するか
        public bool ExistSubCommand() {
            return m_cCommandData.m_lstSubCommandList.Count > 0;
        }

        // トラック情報を設定する
        public bool Load(ref SubCommandData cSubCommandData) {
            InitCommand();

            int nIndex = 0;
            foreach (SubCommandData cSubCommand in m_cCommandData.m_lstSubCommandList) {
                // Entries of another command type are skipped but still counted, so nIndex always
                // equals the list position.
                if (cSubCommand.m_eCommandType != cSubCommandData.m_eCommandType) {
                    ++nIndex;
                    continue;
                }
                // The first entry that matches both type and name wins; later duplicates are never
                // reached.
                if (cSubCommand.m_strDisplayName == cSubCommandData.m_strDisplayName) {
                    // Writes into the caller's object, which the ref gives access to; the
                    // reference itself is not replaced.
                    cSubCommandData.m_strParentName = cSubCommand.m_strParentName;
                    OnSelectSubCommand(nIndex);
                    return true;
                }
                ++nIndex;
            }

            // With no match, the caller's data is left unchanged and no selection is made.
            return false;
        }
    }
}
