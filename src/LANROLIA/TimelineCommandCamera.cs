/*
 * Offers a single fixed camera entry, the main camera; its selection hooks store nothing.
 */
using UnityEngine;

namespace LANROLIA
{
    public class TimelineCommandCamera : TimelineCommandBase
    {
        // コマンドデータを作る
        protected override TopCommandData SetupCommandData()
        {
            TopCommandData cData = new TopCommandData();
            cData.m_strDisplayName = "カメラアクター";

            // No overlap argument is passed, so this entry takes the constructor's default of
            // false.
            cData.m_lstSubCommandList.Add(new SubCommandData("メインカメラ", ECOMMAND_TYPE.eCAMERA));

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
