/*
 * A Text component that fills its text from GameTextManager and, for the current language, sets
 * the font, the size and optionally the alignment and line spacing. Awake records the inspector's
 * alignment and line spacing as defaults, loads the text when m_eGameTextID is set, and applies
 * the language settings. Refresh repeats the last two steps. Japanese, English, Simplified Chinese
 * and Traditional Chinese each have their own settings; any other language leaves the font and
 * size unchanged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using GameText;


[AddComponentMenu("UI/UITextLocalize")]
public class UITextLocalize : Text
{
    public string m_strGameTextID = "eID_NULL";
    public SystemLanguage m_eTestLanguage = SystemLanguage.Japanese;

    /// <summary>
    /// Each language block sets a font and size that are always applied. Its alignment and line
    /// spacing apply only in play mode and only when that language's customize flag is on.
    /// </summary>
    [Header("● 日本語")]
    public Font m_cJapaneseFont = null;
    public int m_nJapaneseFontSize = 18;
    public bool m_bJapaneseCustomizeEnable = false;
    public TextAnchor m_eJapaneseTextAnchor;
    public float m_fJapaneseLineSpacing = 1.0f;

    [Header("● 英語")]
    public Font m_cEnglishFont = null;
    public int m_nEnglishFontSize = 18;
    public bool m_bEnglishCustomizeEnable = false;
    public TextAnchor m_eEnglishTextAnchor;
    public float m_fEnglishLineSpacing = 1.0f;

    [Header("● 中国語（簡体字）")]
    public Font m_cChineseCnFont = null;
    public int m_nChineseCnFontSize = 18;
    public bool m_bChineseCnCustomizeEnable = false;
    public TextAnchor m_eChineseCnTextAnchor;
    public float m_fChineseCnLineSpacing = 1.0f;

    [Header("● 中国語（繁体字）")]
    public Font m_cChineseTwFont = null;
    public int m_nChineseTwFontSize = 18;
    public bool m_bChineseTwCustomizeEnable = false;
    public TextAnchor m_eChineseTwTextAnchor;
    public float m_fChineseTwLineSpacing = 1.0f;

    [SerializeField, HideInInspector]
    private string m_strPrevGameTextID = "{UNDEFINE}";
    [SerializeField, HideInInspector]
    private SystemLanguage m_ePrevTestLanguage = SystemLanguage.Unknown;

    [SerializeField, HideInInspector]
    private	int						m_nPrevJapaneseFontSize;
    [SerializeField, HideInInspector]
    private int						m_nPrevEnglishFontSize;
    [SerializeField, HideInInspector]
    private int						m_nPrevChineseCnFontSize;
    [SerializeField, HideInInspector]
    private int						m_nPrevChineseTwFontSize;

    [SerializeField, HideInInspector]
    private Font					m_cPrevJapaneseFont;
    [SerializeField, HideInInspector]
    private Font					m_cPrevEnglishFont;
    [SerializeField, HideInInspector]
    private Font					m_cPrevChineseCnFont;
    [SerializeField, HideInInspector]
    private Font					m_cPrevChineseTwFont;

    [SerializeField]
    public EGAMEID	m_eGameTextID;

    /// <summary>
    /// Alignment and line spacing read in Awake; SetLanguageFontData restores them before applying
    /// a language's overrides.
    /// </summary>
    private float m_fDefaultLineSpacing;

    private TextAnchor m_eDefaultTextAnchor = TextAnchor.LowerLeft;

    protected override void Awake()
    {
        base.Awake();

        // Captured before SetLanguageFontData runs, so the defaults are the inspector values
        // rather than a language override.
        m_eDefaultTextAnchor = alignment;
        m_fDefaultLineSpacing = lineSpacing;

        // With eID_NULL, the text set in the inspector is kept.
        if(m_eGameTextID != GameText.EGAMEID.eID_NULL)
        {
            text = GameTextManager.GetText(m_eGameTextID);
        }

        SetLanguageFontData(GameParam.GetLanguage());
    }

    public void Refresh()
    {
        if(m_eGameTextID != GameText.EGAMEID.eID_NULL)
        {
            text = GameTextManager.GetText(m_eGameTextID);
        }

        SetLanguageFontData(GameParam.GetLanguage());
    }

    /// <summary>
    /// スクリプト用の言語ごとのフォント設定関数
    /// </summary>
    private void SetLanguageFontData(SystemLanguage eLanguage)
    {
        // Resetting first means a language without customizing does not keep an alignment from an
        // earlier call. Example: calling Refresh after switching from Japanese with customizing on
        // to English with it off restores the default alignment. Outside play mode, only the font
        // and size change.
        if(Application.isPlaying)
        {
            alignment = m_eDefaultTextAnchor;
            lineSpacing = m_fDefaultLineSpacing;
        }

        switch(eLanguage)
        {	// 言語。
	        case SystemLanguage.Japanese:
	        {
			    font		= m_cJapaneseFont;
			    fontSize	= m_nJapaneseFontSize;

                if(Application.isPlaying)
                {
                    if(m_bJapaneseCustomizeEnable)
                    {
                        alignment = m_eJapaneseTextAnchor;
                        lineSpacing = m_fJapaneseLineSpacing;
                    }
                }
			}
	        break;

	        case SystemLanguage.English:
	        {
    	        font		= m_cEnglishFont;
			    fontSize	= m_nEnglishFontSize;

                if(Application.isPlaying)
                {
                    if(m_bEnglishCustomizeEnable)
                    {
                        alignment = m_eEnglishTextAnchor;
                        lineSpacing = m_fEnglishLineSpacing;
                    }
                }
			}
	        break;
	
	        case SystemLanguage.ChineseSimplified:
	        {
	            font		= m_cChineseCnFont;
			    fontSize	= m_nChineseCnFontSize;

                if(Application.isPlaying)
                {
                    if(m_bChineseCnCustomizeEnable)
                    {
                        alignment = m_eChineseCnTextAnchor;
                        lineSpacing = m_fChineseCnLineSpacing;
                    }
			    }
            }
	        break;

	        case SystemLanguage.ChineseTraditional:
	        {
    	        font		= m_cChineseTwFont;
			    fontSize	= m_nChineseTwFontSize;

                if(Application.isPlaying)
                {
                    if(m_bChineseTwCustomizeEnable)
                    {
                        alignment = m_eChineseTwTextAnchor;
                        lineSpacing = m_fChineseTwLineSpacing;
                    }
			    }
            }
	        break;
        }
    }

    /// <summary>
    /// Only replaces the text; unlike Refresh, it does not reapply the font settings.
    /// </summary>
    public void SetText(int nGameTextID)
    {
        text = GameTextManager.GetText(nGameTextID);
    }
}
