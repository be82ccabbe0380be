/*! @file BossEnum.cs
 *  @brief 各Enum設定.
 *  @date 2012/07/02
 */

using UnityEngine;
namespace BossEnum
{
    //------------------------------------------------------------------------
    /*! ボス関係 定義
    *  @brief  ボスが持つ脚のタイプ定義
    */
    public enum ELEG_TYPE
    {
        /// <summary>
        /// Right legs are 0 to 2, left legs 3 to 5 and body sides 6 and 7. eMAX is 8 and counts
        /// both legs and body sides.
        /// </summary>
        eNONE = -1,             // なにもない
        eRIGHT_FRONT,           // 前
        eRIGHT_BACK_LEFT,       // 後ろ左
        eRIGHT_BACK_RIGHT,      // 後ろ右
        eLEFT_FRONT,            // 前
        eLEFT_BACK_LEFT,        // 後ろ左
        eLEFT_BACK_RIGHT,       // 後ろ右

        eBODY_RIGHT,            // 右側
        eBODY_LEFT,             // 左側

        eMAX,                   //!< MAX
    };
};
