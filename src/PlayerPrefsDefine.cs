/*! @file PlayerPrefsDefine.cs
 *  @brief PlayerPrefsDefine.csが格納されているところ.
 *  @date 2017/03/21
 */

/*! @cond Doxygen_Suppress */

using UnityEngine;

public static class PlayerPrefsDefine
{
    /// <summary>
    /// Changing this key leaves data saved under the old key unread.
    /// </summary>
    public const string KEY_LOCAL_SAVEDATA = "RADIATION3RD_LOCAL_SAVEDATA";

}
//---<EOF>---
/*! @endcond */
