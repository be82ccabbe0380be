/*
 * Declares a static screen-print API whose overloads place text at integer or float screen
 * coordinates, optionally with a category and a colour given as one uint, three ints or three
 * floats. Every overload carries Conditional("GALNOLIN_DEBUG"), so when that symbol is not defined
 * for the calling build, the compiler removes each call along with the evaluation of its
 * arguments.
 */
using UnityEngine;
using UnityEngine.UI;

//=================================================
//! @brief	デバック用のスクリーンプリント表示
//=================================================
public class DBGScrPrint : MonoBehaviour
{
    //=================================================
    public enum ECATEGORY
    {
        eUNDEFINE = 0,
        /// <summary>
        /// e3D is inserted before eSYSTEM, so eSYSTEM is 2 and eGAME is 3 here, while the same
        /// names are 1 and 2 in DBGScrLog.ECATEGORY; the two enums do not match by value.
        /// </summary>
        e3D,
        eSYSTEM,
        eGAME,

        //------
        eMIN = eUNDEFINE,
        /// <summary>
        /// As in DBGScrLog, eMAX is fixed at 16 instead of being one past the last entry.
        /// </summary>
        eMAX = 16,
    };

    //=================================================
    [System.Diagnostics.Conditional("GALNOLIN_DEBUG")]
    public static void Draw(int nx, int ny, string strText, params object[] cArgArray)
    {
    }
    [System.Diagnostics.Conditional("GALNOLIN_DEBUG")]
    public static void Draw(int nx, int ny, uint nr, string strText, params object[] cArgArray)
    {
    }
    [System.Diagnostics.Conditional("GALNOLIN_DEBUG")]
    public static void Draw(int nx, int ny, int nr, int ng, int nb, string strText, params object[] cArgArray)
    {
    }
    [System.Diagnostics.Conditional("GALNOLIN_DEBUG")]
    public static void Draw(int nx, int ny, float fr, float fg, float fb, string strText, params object[] cArgArray)
    {
    }
    /// <summary>
    /// This overload and the last one are the only ones with float positions; every other overload
    /// takes integer positions.
    /// </summary>
    [System.Diagnostics.Conditional("GALNOLIN_DEBUG")]
    public static void Draw(float fx, float fy, float fr, float fg, float fb, string strText, params object[] cArgArray)
    {
    }
    [System.Diagnostics.Conditional("GALNOLIN_DEBUG")]
    public static void Draw(DBGScrPrint.ECATEGORY eCategory, int nx, int ny, string strText, params object[] cArgArray)
    {
    }
    [System.Diagnostics.Conditional("GALNOLIN_DEBUG")]
    public static void Draw(DBGScrPrint.ECATEGORY eCategory, int nx, int ny, int nr, int ng, int nb, string strText, params object[] cArgArray)
    {
    }
    [System.Diagnostics.Conditional("GALNOLIN_DEBUG")]
    public static void Draw(DBGScrPrint.ECATEGORY eCategory, int nx, int ny, float fr, float fg, float fb, string strText, params object[] cArgArray)
    {
    }

    //=================================================
    [System.Diagnostics.Conditional("GALNOLIN_DEBUG")]
    public static void Draw(DBGScrPrint.ECATEGORY eCategory, float fx, float fy, float fr, float fg, float fb, string strText, params object[] cArgArray)
    {
    }
}
