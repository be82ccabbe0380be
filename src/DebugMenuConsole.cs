/*
 * Keeps a text log per channel in static state and mirrors the selected channel into one UI Text.
 * Start stores the instance, fills the channel table and clears it. The Console* writers append
 * color-tagged text to the channel chosen by SetWorkConsole. DrawConsole picks which channel is
 * shown and toggles the console object. While it is shown, Update resizes the scroll area to fit
 * the text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DebugMenuConsole : MonoBehaviour
{
    public enum ECONSOLEDATA
    {
        eMIN = 0,
        eCHARA,
        eMAX,
    }

    /// <summary>
    /// The channel that ConsoleWrite, ConsoleWriteNewLine and ConsoleTextClear act on.
    /// </summary>
    private static ECONSOLEDATA s_eWorkConsole = ECONSOLEDATA.eMIN;
    private static Dictionary<ECONSOLEDATA, string> s_dicConsoleTextTable = new Dictionary<ECONSOLEDATA, string>();
    /// <summary>
    /// The channel currently mirrored into m_cConsoleText. Writes to any other channel only update
    /// the table.
    /// </summary>
    private static ECONSOLEDATA s_eSelectConsole = ECONSOLEDATA.eMIN;

    [SerializeField]
    public GameObject m_cConsoleObject;

    [SerializeField]
    public Text m_cConsoleText;

    [SerializeField]
    public RectTransform m_cConsoleScrollTrans;

    static DebugMenuConsole s_cThis = null;
    static bool s_bSelf = false;

    // Use this for initialization
    void Start()
    {
        if (!s_bSelf)
        {
            s_cThis = this;

            //コンソールデータ初期化
            for (ECONSOLEDATA eType = 0; eType < ECONSOLEDATA.eMAX; eType++)
            {
                // Dictionary.Add throws if a key is already present, so the table must be empty
                // when this runs.
                s_dicConsoleTextTable.Add(eType, string.Empty);
            }

            //デバッグテキスト初期化
            AllConsoleTextClear();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (IsDrawConsole())
        {
            // Adds 50 units of margin below the text's preferred height. For example, a height of
            // 300 gives a scroll area 350 tall, while its width is kept.
            float sizeY = m_cConsoleText.preferredHeight + 50;
            float sizeX = m_cConsoleScrollTrans.sizeDelta.x;

            //コンソールウィンドウの大きさを調整
            m_cConsoleScrollTrans.sizeDelta = new Vector2(sizeX, sizeY);
        }
    }

    private string GetConsoleText(ECONSOLEDATA eData)
    {
        return s_dicConsoleTextTable[eData];
    }

    private void AddConsoleText(ECONSOLEDATA eData, string strText)
    {
        s_dicConsoleTextTable[eData] += strText;
        // Writes to a channel that is not displayed are stored and appear later, when DrawConsole
        // selects that channel.
        if (s_eSelectConsole != eData)
            return;

        SetConsoleData(eData);
    }

    private void SetConsoleText(ECONSOLEDATA eData, string strText)
    {
        s_dicConsoleTextTable[eData] = strText;
        if (s_eSelectConsole != eData)
            return;

        SetConsoleData(eData);
    }

    private void SetConsoleData(ECONSOLEDATA eData)
    {
        string strConsoleText = s_cThis.GetConsoleText(eData);
        s_cThis.m_cConsoleText.text = strConsoleText;
    }

    public static void SetWorkConsole(ECONSOLEDATA eData)
    {
        s_eWorkConsole = eData;
    }

    public static void DrawConsole(ECONSOLEDATA eData, bool bActive)
    {
        // 表示する
        if (bActive)
        {
            s_eSelectConsole = eData;
            s_cThis.m_cConsoleObject.SetActive(true);
            s_cThis.SetConsoleData(eData);
        }
        // 表示しない
        else
        {
            // Hiding resets the selection to eMIN, so later writes to eMIN still refresh the
            // hidden Text.
            s_eSelectConsole = ECONSOLEDATA.eMIN;
            s_cThis.m_cConsoleObject.SetActive(false);
        }
    }

    public static bool IsDrawConsole()
    {
        // Unlike the Console* writers, this has no null check and relies on Start having already
        // set s_cThis.
        return s_cThis.m_cConsoleObject.activeInHierarchy;
    }

    public static void ConsoleWriteNewLine(string strText, Color cColor)
    {
        if (s_cThis == null)
        {
            return;
        }

        string strColor = ColorUtility.ToHtmlStringRGBA(cColor);
        // Wraps the text in a rich-text color tag built from 8 hex digits. For example, opaque red
        // gives "<color=#FF0000FF>text</color>" followed by a newline.
        s_cThis.AddConsoleText(s_eWorkConsole, "<color=#"+ strColor + ">"+strText+ "</color>\n");
    }

    public static void ConsoleWrite(string strText, Color cColor)
    {
        if (s_cThis == null)
        {
            return;
        }

        string strColor = ColorUtility.ToHtmlStringRGBA(cColor);
        s_cThis.AddConsoleText(s_eWorkConsole, "<color=#" + strColor + ">" + strText + "</color>");
    }

    public static void ConsoleTextClear()
    {
        if (s_cThis == null)
        {
            return;
        }

        s_cThis.SetConsoleText(s_eWorkConsole, string.Empty);
    }

    public static void AllConsoleTextClear()
    {
        if (s_cThis == null)
        {
            return;
        }

        for (ECONSOLEDATA eType = 0; eType < ECONSOLEDATA.eMAX; eType++)
        {
            s_cThis.SetConsoleText(eType, string.Empty);
        }
    }
}
