using UnityEngine;
namespace Enemy//文字列管理
{
    //------------------------------------------------------------------------
    /*! 
     *  @brief  設定.
     */
    public enum EENEMYID
    {
        /// <summary>
        /// Values are implicit in source order, and the numbers inside names are not the values.
        /// For example, eID_NORMAL_101_SUV is 1 and eID_HARD_101_SUV_LIFE2 is 25. Inserting an
        /// entry renumbers everything after it.
        /// </summary>
        eID_NULL ,

        // 通常ルール
        eID_NORMAL_101_SUV,	// スタンダードルール1
        eID_NORMAL_102_SUV,	// スタンダードルール2
        eID_NORMAL_103_SUV,	// スタンダードルール3
        eID_NORMAL_104_POINT,	// ポイントルール1
        eID_NORMAL_105_POINT,	// ポイントルール2
        eID_NORMAL_106_POINT,	// ポイントルール3
        eID_NORMAL_107_JS,	// ジャンクルール1
        eID_NORMAL_108_JS,	// ジャンクルール2
        eID_NORMAL_109_JS,	// ジャンクルール3
        eID_NORMAL_BOSSSTAGE_00,	// ボスステージ専用レベル0敵
        eID_NORMAL_SMALL_BOSS,	// ボスステージ用小ボス

        // 通常ルール２
        eID_NORMAL_201_SUV,	// スタンダードルール1
        eID_NORMAL_202_SUV,	// スタンダードルール2
        eID_NORMAL_203_SUV,	// スタンダードルール3
        eID_NORMAL_204_POINT,	// ポイントルール1
        eID_NORMAL_205_POINT,	// ポイントルール2
        eID_NORMAL_206_POINT,	// ポイントルール3
        eID_NORMAL_207_JS,	// ジャンクルール1
        eID_NORMAL_208_JS,	// ジャンクルール2
        eID_NORMAL_209_JS,	// ジャンクルール3
        eID_NORMAL2_SMALL_BOSS,	// ボスステージ用小ボス

        // ハードルール
        eID_HARD_BOSSSTAGE_00,	// ボスステージ専用レベル2敵
        eID_HARD_SMALL_BOSS_01,	// ボスステージ専用小ボス1
        eID_HARD_SMALL_BOSS_02,	// ボスステージ専用小ボス2
        eID_HARD_101_SUV_LIFE2,	// スタンダードルールの必殺が素早い敵（LIFE2)
        eID_HARD_101_SUV_LIFE3,	// スタンダードルールの必殺が素早い敵（LIFE3)
        eID_HARD_103_SUV,	// スタンダードルールの時々爆弾を投げる敵
        eID_HARD_103_SUV_BOMB,	// スタンダードルールの爆弾を投げる敵
        eID_HARD_106_SUV_COUNT,	// スタンダードルールの積み数が多い敵
        eID_HARD_108_SUV_BOMB,	// スタンダードルールの積み数が非常に多く、爆弾を投げる敵
        eID_HARD_108_SUV_COUNT,	// スタンダードルールの積み数が非常に多い敵

        eID_HARD_102_POINT,	// ポイントマグネックスの必殺が素早い敵
        eID_HARD_102_POINT_DEC,	// ポイントマグネックスの必殺が素早く、デコイ攻撃する敵
        eID_HARD_104_POINT_DEC,	// ポイントスイーパーの必殺が素早く、デコイ攻撃する敵
        eID_HARD_107_POINT,	// ポイント７
        eID_HARD_107_POINT_ENDURANCE,	// ポイント7の撃破しても蘇りにくい敵
        eID_HARD_109_POINT_DEC,	// ポイントルール3の必殺が素早く、デコイ攻撃をする敵
        eID_HARD_109_POINT_ENDURANCE,	// ポイントルール3の必殺が素早く、デコイ攻撃をする敵（撃破しても復帰しにくい）
        eID_HARD_105_JS,	// ジャンクルール2の高積み敵
        
        eID_HARD_201_SUV,	// スタンダードルール1の必殺が素早い敵
        eID_HARD_201_SUV_COUNT,	// スタンダードルール1の必殺高積み敵
        eID_HARD_203_SUV,	// スタンダードルール3の時々爆弾を投げる敵
        eID_HARD_203_SUV_BOMB,	// スタンダードルール3の爆弾を投げる敵
        eID_HARD_206_SUV,	// スタンダードルール3の必殺が素早い敵
        eID_HARD_206_SUV_COUNT,	// スタンダードルール3の必殺高積み敵

        eID_HARD_208_SUV_COUNT,	// スタンダードルール8の必殺高積み敵

        eID_HARD_202_POINT,	// ポイントマグネックスの必殺が素早い敵
        eID_HARD_202_POINT_DEC,	// ポイントマグネックスの必殺が素早く、デコイ攻撃する敵
        eID_HARD_204_POINT,	// ポイントスイーパーの必殺が素早い敵
        eID_HARD_204_POINT_DEC,	// ポイントスイーパーの必殺が素早くデコイ攻撃する敵
        eID_HARD_204_POINT_ENDURANCE,	// ポイント4の撃破しても蘇りにくい敵
        eID_HARD_207_POINT_DEC,	// ポイントルール7の必殺が素早く、デコイ攻撃をする敵
        eID_HARD_209_POINT_DEC,	// ポイントルール9の必殺が素早く、デコイ攻撃をする敵
        eID_HARD_209_POINT_ENDURANCE,	// ポイントルール9の必殺が素早く、デコイ攻撃をする敵（撃破しても復帰しにくい）
        
        eID_HARD_205_JS,	// ジャンク５
        eID_HARD_205_JS_COUNT,	// ジャンクルール5の高積み敵

        /// <summary>
        /// eID_MAX is 57, a count that includes eID_NULL.
        /// </summary>
        eID_MAX,
        
        //-------------------------------------------
    };
}

namespace Enemy//文字列管理
{
    //------------------------------------------------------------------------
    /*! 
     *  @brief  ボス用パターン.
     */
    public enum EBOSS_ENEMY_ID
    {
        /// <summary>
        /// eID_NULL is 0, the four boss patterns are 1 to 4 and eID_MAX is 5.
        /// </summary>
        eID_NULL ,

        eID_NORMAL_01 ,
        eID_NORMAL_02 ,
        eID_HARD_01 ,
        eID_HARD_02 ,

        eID_MAX,

        //-------------------------------------------
    };
}
//---<EOF>---
