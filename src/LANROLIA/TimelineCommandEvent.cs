/*
 * Offers a behaviour-type event menu with three fixed function entries that all share type
 * eEVENT_FUNC. Its hooks store nothing, so the entries differ only by display name and index.
 */
using UnityEngine;

namespace LANROLIA
{
    public class TimelineCommandEvent : TimelineCommandBase
    {
        // コマンドデータを作る
        protected override TopCommandData SetupCommandData()
        {
            TopCommandData cData = new TopCommandData();
            cData.m_bBehaviour = true;
            cData.m_strDisplayName = "イベント";

            // Every entry has the same type, so Load can tell them apart by display name alone.
            cData.m_lstSubCommandList.Add(new SubCommandData("エネミー破壊", ECOMMAND_TYPE.eEVENT_FUNC));
            cData.m_lstSubCommandList.Add(new SubCommandData("カメラシャイク", ECOMMAND_TYPE.eEVENT_FUNC));
            cData.m_lstSubCommandList.Add(new SubCommandData("ボスちび コックピットIN", ECOMMAND_TYPE.eEVENT_FUNC));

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
