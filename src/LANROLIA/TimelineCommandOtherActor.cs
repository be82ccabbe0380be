/*
 * Offers a non-behaviour menu with two entries, time and event, set apart by their types eTIME and
 * eEVENT; selecting one stores nothing.
 */
using UnityEngine;

namespace LANROLIA
{
    public class TimelineCommandOtherActor : TimelineCommandBase
    {
        // コマンドデータを作る
        protected override TopCommandData SetupCommandData()
        {
            TopCommandData cData = new TopCommandData();
            cData.m_strDisplayName = "その他アクター";

            // m_bBehaviour keeps its default of false here, so IsBehaviour returns false for this
            // menu.
            cData.m_lstSubCommandList.Add(new SubCommandData("時間", ECOMMAND_TYPE.eTIME));
            cData.m_lstSubCommandList.Add(new SubCommandData("イベント", ECOMMAND_TYPE.eEVENT));

            return cData;
        }

        // 一次コマンドが選択された時に呼ばれる
        protected override void SelectTopCommand()
        {

        }

        protected override void SelectSubCommand(SubCommandData cSubData, int nIndex)
        {
        }
    }
}
