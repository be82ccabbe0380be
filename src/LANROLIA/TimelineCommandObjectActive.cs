/*
 * Offers a behaviour-type menu with two entries, activate and deactivate, which are told apart by
 * their types eACTIVE and eDEACTIVE.
 */
using UnityEngine;

namespace LANROLIA
{
    public class TimelineCommandObjectActive : TimelineCommandBase
    {
        // コマンドデータを作る
        protected override TopCommandData SetupCommandData()
        {
            TopCommandData cData = new TopCommandData();
            cData.m_strDisplayName = "オブジェクトのアクティブ設定";
            cData.m_bBehaviour = true;

            cData.m_lstSubCommandList.Add(new SubCommandData("アクティブ（オープン）", ECOMMAND_TYPE.eACTIVE));
            cData.m_lstSubCommandList.Add(new SubCommandData("非アクティブ（クローズ）", ECOMMAND_TYPE.eDEACTIVE));

            return cData;
        }

        // 一次コマンドが選択された時に呼ばれる
        protected override void SelectTopCommand()
        {

        }

        /// <summary>
        /// Stores nothing; the chosen entry's command type is the only result of the selection.
        /// </summary>
        protected override void SelectSubCommand(SubCommandData cSubData, int nIndex)
        {
        }
    }
}
