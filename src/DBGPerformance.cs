/*
 * Holds the settings for an on-screen FPS readout: three text colours (red, yellow, white), a text
 * position, a root object and a base text object, plus the object name and format string the
 * readout uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class DBGPerformance : MonoBehaviour
{
    Color[] s_cTextColor = new Color[]{
        new Color(1,0,0,1),
        new Color(1,1,0,1),
        new Color(1,1,1,1),
    };

    [SerializeField] private int m_nTextPosX = 0;
    [SerializeField] private int m_nTextPosY = 0;

    [SerializeField] private GameObject m_cFPSTextRoot;	//消去されない、基点。
    [SerializeField] private GameObject m_cFPSTextBase;	//FPS用のベース。

    const string OBJNAME_FPS_BASE = "Text_FPS";

    /// <summary>
    /// {0,2} right-aligns the value in at least two characters, so 7 renders as "FPS :  7" and 120
    /// as "FPS : 120".
    /// </summary>
    const string TEXT_TITLE_FPS = "FPS : {0,2}";
}
