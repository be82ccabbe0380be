/*
 * Keeps the battle player information panels and exposes static methods backed by the single
 * instance stored in Awake. Those methods assign each player a panel, show the assigned panels and
 * pass junk point and hide requests on to them. SetupPlayerInfo must run for a player before
 * OpenPlayerUI can show that player's panel. Later calls check m_bSetupPlayers, so players who
 * were never set up are skipped.
 */
using UnityEngine;


/// <summary>
/// Holds references for one dialog button: its label and its active and inactive cursor images.
/// </summary>
public class UIDialogButtonData
{
    public RectTransform m_cTrans;
    public UnityEngine.UI.Button m_cButton;
    public UnityEngine.UI.Text m_cButtonText;
    public UnityEngine.UI.Image m_cCursorActive;
    public UnityEngine.UI.Image m_cCursorDeactive;
}



public class UIBattleController : MonoBehaviour
{
    /// <summary>
    /// Set together with s_cThis in Awake; the guarded static methods do nothing while it is false.
    /// </summary>
    private static bool s_bSelf = false;


    private Transform m_cTransform = null;

    // チーム毎のカウント
    private int m_nTeamACount = 0;
    private int m_nTeamBCount = 0;

    private Animation m_cAnimation = null;
    private Canvas m_cCanvas = null;

    // 通常モード用UIリスト
    [SerializeField]
    private UI_PlayerInfo[] m_cSinglePlayerUIInfo = new UI_PlayerInfo[4];

    // チーム戦モード用UIリスト
    [SerializeField]
    private UI_PlayerInfo[] m_cTeamAPlayerUIInfo = new UI_PlayerInfo[4];
    [SerializeField]
    private UI_PlayerInfo[] m_cTeamBPlayerUIInfo = new UI_PlayerInfo[4];

    // プレイヤー情報UI
    private UI_PlayerInfo[] m_cPlayerUIInfo = new UI_PlayerInfo[4];

    // プレイヤーのセットアップ
    private bool[] m_bSetupPlayers = new bool[4];


    void Awake()
    {
        s_cThis = this;
        s_bSelf = (s_cThis != null);


        m_cTransform = transform;
        m_cCanvas = GetComponent<Canvas>();
        m_cAnimation = GetComponent<Animation>();
    }

    // マニュアルで呼ばないといけない処理
    // プレイヤー情報のセットアップ処理
    public static void SetupPlayerInfo(int nPlayerIndex, Character cChara)
    {
        if (s_bSelf)
        {
            // GamePad.Index is offset by one from the player index, so player 0 gets enum value 1.
            GamepadInput.GamePad.Index eControllerIndex = (GamepadInput.GamePad.Index)(nPlayerIndex + 1);

            if (BattleUtility.IsTeamBattle())
            {
                // 対象のチーム番号
                GameDefine.ETEAM_TYPE eTeamId = cChara.GetTeamID();

                // チームＡに登録
                if (eTeamId == GameDefine.ETEAM_TYPE.eTEAM_A)
                {
                    // In a team battle the panel is the team's next unused slot, so the third team
                    // A player to be set up gets m_cTeamAPlayerUIInfo[2], whatever its player
                    // index.
                    s_cThis.m_cPlayerUIInfo[nPlayerIndex] = s_cThis.m_cTeamAPlayerUIInfo[s_cThis.m_nTeamACount];
                    s_cThis.m_nTeamACount++;
                }
                //　チームＢに登録
                else if (eTeamId == GameDefine.ETEAM_TYPE.eTEAM_B)
                {
                    s_cThis.m_cPlayerUIInfo[nPlayerIndex] = s_cThis.m_cTeamBPlayerUIInfo[s_cThis.m_nTeamBCount];
                    s_cThis.m_nTeamBCount++;
                }
            }
            else
            {
                // Outside team battles, panel and player share the same index.
                s_cThis.m_cPlayerUIInfo[nPlayerIndex] = s_cThis.m_cSinglePlayerUIInfo[nPlayerIndex];
            }

            // 情報の初期化
            s_cThis.m_cPlayerUIInfo[nPlayerIndex].Initialize(eControllerIndex, cChara.m_cStatus);

            // セットアップ終了
            s_cThis.m_bSetupPlayers[nPlayerIndex] = true;
        }
    }

    // プレイヤーUIを開く
    public static void OpenPlayerUI()
    {
        // The counters are reset so the next round of SetupPlayerInfo calls fills the team slots
        // from zero again.
        s_cThis.m_nTeamACount = 0;
        s_cThis.m_nTeamBCount = 0;

        // Every panel in all three arrays is hidden first, so panels belonging to the other mode
        // stay off.
        for (int i = 0; i < 4; i++ )
        {
            s_cThis.m_cTeamAPlayerUIInfo[i].gameObject.SetActive(false);
            s_cThis.m_cTeamBPlayerUIInfo[i].gameObject.SetActive(false);
            s_cThis.m_cSinglePlayerUIInfo[i].gameObject.SetActive(false);
        }

        // セットパッされたプレイヤーだけを起動する
        UI_PlayerInfo[] cPlayerInfos = s_cThis.m_cPlayerUIInfo;
        for(int nIndex = 0; nIndex < cPlayerInfos.Length; nIndex++)
        {
            if( true == s_cThis.m_bSetupPlayers[nIndex] )
            {
                cPlayerInfos[nIndex].gameObject.SetActive(true);
                // Orders the active panels by player index, so draw order follows player number
                // rather than team slot.
                cPlayerInfos[nIndex].transform.SetSiblingIndex(nIndex);
            }
        }
    }

    // プレイヤーUIを閉じる
    public static void ClosePlayerUI()
    {
        s_cThis.m_cAnimation.Stop();
        // Stops any running animation and moves the whole UI 1000 units opposite GlobalParam.vUp
        // instead of disabling the canvas.
        s_cThis.m_cTransform.position = GlobalParam.vUp * -1000.0f;
        
        s_cThis.m_nTeamACount = 0;
        s_cThis.m_nTeamBCount = 0;
    }

    public static void HiddenPlayerInfo(int nPlayerIndex)
    {
        if (s_bSelf && s_cThis.m_bSetupPlayers[nPlayerIndex])
        {
            s_cThis.m_cPlayerUIInfo[nPlayerIndex].HiddenUI();
        }
    }


    // プレイヤーの更新処理
    public static void UpdatePlayerJunkPoint(Character cChara, bool bLerp = false)
    {
        if (s_bSelf)
        {
            // m_ePlayerNo is used as the same index SetupPlayerInfo received, so both must follow
            // one numbering.
            int playerNo = (int)cChara.m_ePlayerNo;

            if (s_cThis.m_bSetupPlayers[playerNo])
            {
                s_cThis.m_cPlayerUIInfo[playerNo].SetJunkPoint(cChara.m_cStatus.GetAllJunkPoint(), bLerp);
            }
        }
    }

    public static void SetActive(bool bActive)
    {
        if (s_bSelf)
        {
            // Only the canvas component is toggled; the GameObject stays active.
            s_cThis.m_cCanvas.enabled = bActive;
        }
    }


    static private UIBattleController s_cThis = null;
}
