/*
 * Offers a behaviour-type menu for setting an object's position, rotation or scale, with one entry
 * each of type ePOS, eANGLE and eSCALE; its hooks store nothing.
 */
using UnityEngine;

namespace LANROLIA
{
    public class TimelineCommandObjectTransform : TimelineCommandBase
    {
        // コマンドデータを作る
        protected override TopCommandData SetupCommandData()
        {
            TopCommandData cData = new TopCommandData();
            cData.m_strDisplayName = "オブジェクトのTransform設定";
            cData.m_bBehaviour = true;

            // Entry order gives indices 0, 1 and 2 to position, rotation and scale.
            cData.m_lstSubCommandList.Add(new SubCommandData("座標指定", ECOMMAND_TYPE.ePOS));
            cData.m_lstSubCommandList.Add(new SubCommandData("回転指定", ECOMMAND_TYPE.eANGLE));
            cData.m_lstSubCommandList.Add(new SubCommandData("スケール指定", ECOMMAND_TYPE.eSCALE));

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
