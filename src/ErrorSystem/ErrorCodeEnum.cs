/*! @file ErrorCodeEnum.cs
 *  @brief エラーコードのenum管理クラス.
 *  @date 2017/02/15
 */
using UnityEngine;

namespace ErrorSystem
{
    // -----------------------------------------------------------------------
    /*! @brief エラーコードID
    *  @date 2017/02/15
    */
    public enum EERROR_CODE_ID
    {
        /// <summary>
        /// eID_NULL is 0, the samples are 1 to 4 and eDB_MAX is 5. New codes go before eDB_MAX so
        /// that it stays last.
        /// </summary>
        eID_NULL,                               // なし

        eID_SAMPLE_01,                          // サンプル１
        eID_SAMPLE_02,                          // サンプル２
        eID_SAMPLE_03,                          // サンプル３
        eID_SAMPLE_04,                          // サンプル４


        eDB_MAX,                                // 最大
    };
    //-----------------------------------------------------------------------
}
//---<EOF>---
