//! @cond Doxygen_Suppress
using UnityEngine;
namespace Effect
{
       //------------------------------------------------------------------------
    /*! 
     *  @brief  エフェクトカテゴリー
     */
    public enum EEFFECTCATEGORY
    {
        /// <summary>
        /// eID_NULL is 0, so default(EEFFECTCATEGORY) is NULL. eID_MAX is 3.
        /// </summary>
        eID_NULL,				//!< NULL	
        eID_3DEFFECT,			//!< 3DEFFECT
        eID_UIEFFECT,			//!< UIEFFECT

        eID_MAX ,				//!< MAX
    };
}
//! @endcond
