/*! @cond Doxygen_Suppress */
namespace Chara//文字列管理
{
    //------------------------------------------------------------------------
    /*! 
     *  @brief  設定.
     */
    public enum ECHARACTER_ID
    {
        /// <summary>
        /// eID_NULL is 0, so the four character members take 1 through 4 and eID_MAX is 5, one more
        /// than the last real ID.
        /// </summary>
        eID_NULL ,
        eID_CHARA_SWEEPPROTO_LV1 ,
        eID_CHARA_SWEEPPROTO_LVMAX ,
        eID_CHARA_MAGNEX_LV1 ,
        eID_CHARA_MAGNEX_LVMAX,

        eID_MAX,

        //-------------------------------------------
    };

    public enum ECHARACTER_SKIN_ID
    {
        /// <summary>
        /// Skins follow from 1: the DOLL_01 set takes 1 to 8, the DOLL_02 set 9 to 17,
        /// eID_SKIN_DOLL_ENEMY_01 is 18 and eID_MAX is 19.
        /// </summary>
        eID_NULL = 0,
        eID_SKIN_DOLL_01_01,
        eID_SKIN_DOLL_01_02,
        eID_SKIN_DOLL_01_03,
        eID_SKIN_DOLL_01_04,
        eID_SKIN_DOLL_01_05,
        eID_SKIN_DOLL_01_06,
        eID_SKIN_DOLL_01_07,
        eID_SKIN_DOLL_01_08,
        eID_SKIN_DOLL_02_01,
        eID_SKIN_DOLL_02_02,
        eID_SKIN_DOLL_02_03,
        eID_SKIN_DOLL_02_04,
        eID_SKIN_DOLL_02_05,
        eID_SKIN_DOLL_02_06,
        eID_SKIN_DOLL_02_07,
        eID_SKIN_DOLL_02_08,
        eID_SKIN_DOLL_02_09,
        eID_SKIN_DOLL_ENEMY_01,

        eID_MAX,
    };
    //------------------------------------------------------------------------
    /*! 
     *  @brief  プレイヤーが使用するキャラクター設定.
     */
    public enum EPLAYER_CHARACTER_ID
    {
        /// <summary>
        /// Here MAGNEX is 1 and SWEEPPROTO is 2, while ECHARACTER_ID lists SWEEPPROTO first, so
        /// casting between the two enums does not pair matching names.
        /// </summary>
        eID_NULL,
        eID_PLAYER_CHARA_MAGNEX ,
        eID_PLAYER_CHARA_SWEEPPROTO ,
        
        eID_MAX,

        //-------------------------------------------
    };
}
/*! @endcond */ 
