namespace Audience_Data//文字列管理
{
    /// <summary>
    /// AUDIENCE ID
    /// </summary>
    public enum AUDIENCE_ID
    {
        /// <summary>
        /// eID_MAX is 3, so only values 1 and 2 name audience types.
        /// </summary>
        eID_NULL,         //!< なし

        eID_AUDIENCE_NORMAL,         //!< 通常観客
        eID_AUDIENCE_FEVER,          //!<  フィーバー観客

        eID_MAX ,                    //!< MAx
    };

    //! アニメーションT_Staseenum
    public enum EAIMATION_STATE
    {
        /// <summary>
        /// eIDLE is 0 because eNONE takes -1.
        /// </summary>
        eNONE = -1,            // なにもない
        eIDLE,                 //!<  ポーズスルー
        eJUMP,                 //!<  ジャンプ
        THROW_OTHER,           //!<  投げアイテム

    };
};
//---<EOF>---
