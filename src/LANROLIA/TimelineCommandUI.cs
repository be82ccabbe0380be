/*
 * Builds the UI actor menu from the list returned by TimelineControlUI.GetUIBehaviourTypeList,
 * with one entry per value, named by its enum name. A sub selection fetches the list again and
 * publishes the chosen value; a top selection resets it to eNONE.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LANROLIA
{
    public class TimelineCommandUI : TimelineCommandBase
    {
        public static ECOMMAND_UIBEHAVIOUR s_eSelectedBehaviour = ECOMMAND_UIBEHAVIOUR.eNONE;

        // コマンドデータを作る
        protected override TopCommandData SetupCommandData()
        {
            TopCommandData cData = new TopCommandData();
            cData.m_strDisplayName = "UIアクター";

            List<ECOMMAND_UIBEHAVIOUR> UIBehaviourList = TimelineControlUI.GetUIBehaviourTypeList();
            foreach (ECOMMAND_UIBEHAVIOUR eBehaviour in UIBehaviourList) {
                // The enum's ToString gives the entry name, so Load matches saved entries by these
                // names.
                cData.m_lstSubCommandList.Add(new SubCommandData(eBehaviour.ToString(), ECOMMAND_TYPE.eUI));
            }

            return cData;
        }

        // 一次コマンドが選択された時に呼ばれる
        protected override void SelectTopCommand()
        {
            s_eSelectedBehaviour = ECOMMAND_UIBEHAVIOUR.eNONE;
        }

        protected override void SelectSubCommand(SubCommandData cSubData, int nIndex)
        {
            List<ECOMMAND_UIBEHAVIOUR> UIBehaviourList = TimelineControlUI.GetUIBehaviourTypeList();
            // Assumes the list comes back in the same order as at setup, because nIndex refers to
            // the menu built then.
            s_eSelectedBehaviour = UIBehaviourList[nIndex];
        }
    }
}
