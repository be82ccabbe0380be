/*
 * Offers a behaviour-type menu with a single time-scale entry of type eTIME_SCALE; its selection
 * hooks do nothing.
 */
using UnityEngine;

namespace LANROLIA
{
    public class TimelineCommandOther : TimelineCommandBase
    {
        // コマンドデータを作る
        protected override TopCommandData SetupCommandData()
        {
            TopCommandData cData = new TopCommandData();
            cData.m_bBehaviour = true;
            cData.m_strDisplayName = "その他";

            // As the only entry it gets index 0, and InitCommand gives it the parent name その他.
            cData.m_lstSubCommandList.Add(new SubCommandData("タイムスケール設定", ECOMMAND_TYPE.eTIME_SCALE));

            return cData;
        }

        // 一次コマンドが選択された時に呼ばれる
        protected override void SelectTopCommand()
        {
        }

        // 二次コマンドが選択された時に呼ばれる
        protected override void SelectSubCommand(SubCommandData cSubData, int nIndex)
        {
        }
    }
}
