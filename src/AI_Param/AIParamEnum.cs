//-------------------------------------------------------------------------------------------------
namespace AI_Param
{
    //! AIパラメータの種類
    public enum EPARAM_TYPE
    {
        /// <summary>
        /// eNONE is -1, so eRATE starts at 0 and the rest count up by one, ending with
        /// eTRANSITION_MODE at 7; eRATE through eTRANSITION_MODE can serve as zero-based indexes.
        /// </summary>
        eNONE = -1,                            //!< なし
        eRATE,                                 //!< 割合
        ePARAM_INT_00,                         //!< 整数パラメータ0
        ePARAM_INT_01,                         //!< 整数パラメータ1
        ePARAM_INT_02,                         //!< 整数パラメータ2
        ePARAM_FLOAT_00,                       //!< 実数パラメータ0
        ePARAM_FLOAT_01,                       //!< 実数パラメータ1
        ePARAM_FLOAT_02,                       //!< 実数パラメータ2
        eTRANSITION_MODE,                      //!< 遷移モード
    };
}
//---<EOF>---
