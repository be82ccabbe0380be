/*! @file BossAIPriorityEnum.cs
 *  @brief Boss専用のAIプライオリティ優先順位.
 *  @date 2017/06/08
 */
//-----------------------------------------------------------------------------
namespace BossAI
{
    /// <summary>
    /// Boss専用プライオリティ設定
    /// </summary>
    public enum EPRIORITY
    {
        /// <summary>
        /// eNONE is -1, so eIDLE is 0 and the following members count up by one; a zero-initialized
        /// field therefore reads as eIDLE, not eNONE.
        /// </summary>
        eNONE = -1,                                     //!< 未設定
        eIDLE,                                          //!< 待機状態
        eMOVE,                                          //!< 動き
        eSHOT_CUBE,                                     //!< キューブを飛ばす
        eSHOT_CUBE_ALL,                                 //!< 全方向キューブを飛ばす
        eATTACK_PUSH,                                   //!< タイルを殴る
        eATTACK_TAIL,                                   //!< 尻尾アタック
        eATTACK_JUMP,                                   //!< ジャンプ攻撃
        eSTUN,                                          //!< スタン
        eDEAD,                                          //!< 死亡
        eINTERVAL_SHOT,                                 //!< 動いている最中に飛ばす
        eEC_JUMP_ATTACK,                                //!< EC状態で発動するジャンプアタック
        /// <summary>
        /// eNOT_SET takes 11, right after eEC_JUMP_ATTACK at 10, and is a separate value from eNONE
        /// at -1, so the two unset-like members never compare equal.
        /// </summary>
        eNOT_SET,
    };
}
//-----------------------------------------------------------------------------
//---<EOF>---
