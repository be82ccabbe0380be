/*
 * Lists the character AI IDs, numbered from eID_AI_NULL at 0.
 */
namespace CharaAI//文字列管理
{
    //------------------------------------------------------------------------
    /*! 
     *  @brief  使用AIID.
     */

    public enum ECHARA_AI_ID
    {
            eID_AI_NULL,
            eID_AI_ABE_CHILD,
            eID_AI_NORMAL_JS,
            eID_AI_HARD_JS,
            eID_AI_POINT,

            /// <summary>
            /// eID_MAX equals 5, the count of entries before it.
            /// </summary>
            eID_MAX,

        //-------------------------------------------
    };

}
