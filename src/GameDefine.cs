/*
 * Game-wide constants, enums and stateless helpers. The helpers turn pad indexes and character
 * numbers into player labels, and turn a skin ID into a color or into a per-player icon ID. Two
 * GameObject extensions walk a transform hierarchy: one recolors renderers on tagged objects, and
 * the other collects every descendant into a new list. Each call works only on its arguments and
 * shares no state with the others.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲーム固有の定義
/// </summary>
public static class GameDefine
{
    /// <summary>
    /// フラグのオフ
    /// </summary>
    public const int FLAG_OFF = 0;

    /// <summary>
    /// フラグのオン
    /// </summary>
    public const int FLAG_ON = 1;

    /// <summary>
    /// ゲーム中プレイヤーMax数
    /// </summary>
    public const int PLAYER_MAX_COUNT = 4;

    /// <summary>
    /// 敵破壊の上限
    /// </summary>
    public const int MAX_ENEMY_DESTROY_COUNT = 9999;

    /// <summary>
    /// 汎用値
    /// </summary>
    public const int HPSTOCK_MAX = 5;

    /// <summary>
    /// ゲームモード
    /// </summary>
    public enum EGAME_MODE
    {
        /// <summary>
        /// The members take the implicit values 0 to 4 in the order written, so inserting a mode
        /// shifts the numbers of every mode after it.
        /// </summary>
        eHOME,
        eMISSION,
        eLOCAL_BATTLE,
        eTUTORIAL,
        eRUSH_MODE,
    }

    /// <summary>
    /// システムのフラグID
    /// </summary>
    public enum ESYSTEM_FLAG_ID
    {
        /// <summary>
        /// Flags are numbered from 0, and eMAX comes out as 12, the flag count, so it can size a
        /// flag array; new flags belong before eMAX.
        /// </summary>
        eBATTLE_RULE_SURVIVAL = 0,
        eBATTLE_RULE_POINT,
        eBATTLE_RULE_JUNK_STEAL,
        eBATTLE_RULE_BOSS,
        ePANEL_ARROW,
        ePANEL_BOMB,
        ePANEL_SLOW,
        ePANEL_LOST,
        ePANEL_WARP,
        eMISSION_RULE,
        eRUSH_HISSATSU,
        eTUTORIAL_CLEAR,

        eMAX,
    }

    /// <summary>
    /// ショップカテゴリー
    /// </summary>
    public enum ESHOP_CATEGORY
    {
        /// <summary>
        /// eNULL holds 0 for no category; the real categories take 1 to 3.
        /// </summary>
        eNULL = 0,
        eCHARACTER,
        eBLOCK,
        eSTAGE,
    };

    /// <summary>
    /// チームタイプ
    /// </summary>
    public enum ETEAM_TYPE
    {
        /// <summary>
        /// eMIN and eTEAM_A are both 0, and eMAX becomes 4, so a loop from eMIN while below eMAX
        /// visits teams A to D, one per PLAYER_MAX_COUNT slot.
        /// </summary>
        eMIN = 0,
        eTEAM_A = eMIN,
        eTEAM_B,
        eTEAM_C,
        eTEAM_D,

        eMAX,
    }

    /// <summary>
    /// 落とし物が発生するギミックキューブ一覧
    /// </summary>
    public static readonly Stage.ECUBE_ID[] GIMMICK_CUBE_TABLE =
    {
        Stage.ECUBE_ID.eID_CUBE_001,
        Stage.ECUBE_ID.eID_JUNK_BALL_001,
        Stage.ECUBE_ID.eID_SPECIAL_BOMB,
        Stage.ECUBE_ID.eID_SPECIAL_DEC,
        Stage.ECUBE_ID.eID_SPECIAL_COUNT,
        Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE,
    };

    /// <summary>
    /// プレイヤーの文字列を取得する
    /// </summary>
    public static string GetPlayerNoText(GamepadInput.GamePad.Index nIndex)
    {
        // Any index other than the four listed, such as a value meaning "any pad", gets the
        // initial empty string back.
        string strTagColor = "";

        switch (nIndex)
        {
            case GamepadInput.GamePad.Index.Min: strTagColor = "Player1"; break;
            case GamepadInput.GamePad.Index.Two: strTagColor = "Player2"; break;
            case GamepadInput.GamePad.Index.Three: strTagColor = "Player3"; break;
            case GamepadInput.GamePad.Index.Four: strTagColor = "Player4"; break;
        }

        return strTagColor;
    }

    /// <summary>
    /// プレイヤープレフィックスを取得する
    /// </summary>
    public static string GetPlayerNoForText(ECHARACTER_NO ePlayerNo)
    {
        // Player numbers outside eNO_1 to eNO_4 return the initial empty string.
        string strFor = "";

        switch (ePlayerNo)
        {
            case ECHARACTER_NO.eNO_1: strFor = "1P"; break;
            case ECHARACTER_NO.eNO_2: strFor = "2P"; break;
            case ECHARACTER_NO.eNO_3: strFor = "3P"; break;
            case ECHARACTER_NO.eNO_4: strFor = "4P"; break;
        }

        return strFor;
    }

    /// <summary>
    /// キャラクタースキンカラー取得
    /// </summary>
    public static void GetCharacterSkinColor(Chara.ECHARACTER_SKIN_ID eSkinID, ref Color cColor)
    {
        // The chosen string goes to ColorUtility.TryParseHtmlString as an out argument, so the
        // caller's cColor is always overwritten by what that call writes; its bool result is
        // discarded.
        string strColor = string.Empty;

        // スキンIDからプレイヤー番号（カラー）に変換
        switch(eSkinID)
        {
            // Each DOLL_01_n skin shares its color string with DOLL_02_n; DOLL_02_09 reuses the
            // _08 string, and ENEMY_01 reuses the _05 string.
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_01:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_01: strColor = "#fd0101"; break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_02:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_02: strColor = "#004abe"; break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_03:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_03: strColor = "#ddbc44"; break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_04:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_04: strColor = "#2fd910"; break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_05:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_05: strColor = "#7f00fe"; break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_06:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_06: strColor = "#15e3e3"; break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_07:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_07: strColor = "#f3e7f6"; break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_08:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_08: strColor = "#130808"; break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_09: strColor = "#130808"; break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_ENEMY_01: strColor = "#7f00fe"; break;
        }

        // 文字列から色に
        ColorUtility.TryParseHtmlString(strColor, out cColor);
    }

    /// <summary>
    /// キャラアイコンに渡すカラー取得
    /// </summary>
    public static UI.EICON_ID GetCharacterSkinColorIcon(Chara.ECHARACTER_SKIN_ID eSkinID, ECHARACTER_NO ePlayerNo)
    {
        // Skins that match no case return eID_NULL.
        UI.EICON_ID eID = UI.EICON_ID.eID_NULL;
        // The player number is added to the 1P icon of the chosen color. For example, with nPlayer
        // = 2 a _03 skin yields eID_ICON_PLAYER_INFO_1P_COLOR_02 + 2, so each color's player icons
        // must sit consecutively in UI.EICON_ID.
        int nPlayer = (int)ePlayerNo;
        
        switch (eSkinID)
        {
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_01:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_01: eID = (UI.EICON_ID)(UI.EICON_ID.eID_ICON_PLAYER_INFO_1P_COLOR_00 + nPlayer); break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_02:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_02: eID = (UI.EICON_ID)(UI.EICON_ID.eID_ICON_PLAYER_INFO_1P_COLOR_01 + nPlayer); break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_03:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_03: eID = (UI.EICON_ID)(UI.EICON_ID.eID_ICON_PLAYER_INFO_1P_COLOR_02 + nPlayer); break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_04:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_04: eID = (UI.EICON_ID)(UI.EICON_ID.eID_ICON_PLAYER_INFO_1P_COLOR_03 + nPlayer); break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_05:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_05: eID = (UI.EICON_ID)(UI.EICON_ID.eID_ICON_PLAYER_INFO_1P_COLOR_04 + nPlayer); break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_06:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_06: eID = (UI.EICON_ID)(UI.EICON_ID.eID_ICON_PLAYER_INFO_1P_COLOR_05 + nPlayer); break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_07:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_07: eID = (UI.EICON_ID)(UI.EICON_ID.eID_ICON_PLAYER_INFO_1P_COLOR_06 + nPlayer); break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_08:
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_08: eID = (UI.EICON_ID)(UI.EICON_ID.eID_ICON_PLAYER_INFO_1P_COLOR_07 + nPlayer); break;
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_09: eID = (UI.EICON_ID)(UI.EICON_ID.eID_ICON_PLAYER_INFO_1P_COLOR_08 + nPlayer); break;
            // The enemy skin always gets the CPU icon, whatever ePlayerNo is.
            case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_ENEMY_01: eID = UI.EICON_ID.eID_ICON_PLAYER_INFO_CPU_COLOR_00; break;
        }

        return eID;
    }

    //! 色情報をセット
    public static void SetColor(this GameObject cObj, Color cColor, bool bNeedChild = true)
    {
        // A null object ends this branch of the walk, including when reached through recursion.
        if (cObj == null) return;
        // Only objects tagged Flashing_Body are recolored, but untagged objects are still
        // descended into below.
        if (cObj.tag == "Flashing_Body")
        {
            var r = cObj.GetComponent<Renderer>();
            // Reading Renderer.material gives this renderer its own material instance, so other
            // objects sharing the original material keep their color.
            r.material.color = cColor;
        }
        // With bNeedChild false, only cObj itself is considered.
        if (!bNeedChild) return;
        foreach (Transform child in cObj.transform)
        {
            // Recursion depth equals the hierarchy depth; bNeedChild is true here, so every
            // descendant is visited.
            SetColor(child.gameObject, cColor, bNeedChild);
        }
    }

    // 全オブジェクト取得
    public static List<GameObject> GetAllObject(this GameObject cObj)
    {
        // A new list is built on each call and cObj itself is not added. For example, root A with
        // children B (child C) and D yields [B, C, D].
        List<GameObject> cAllObject = new List<GameObject>();
        GetChildren(cObj, ref cAllObject);

        return cAllObject;
    }

    // 子オブジェクト取得（再帰呼び出し）
    private static void GetChildren(GameObject cObj, ref List<GameObject> cAllObj)
    {
        // GetComponentInChildren checks the object itself first, and every GameObject has a
        // Transform, so this resolves to cObj's own transform.
        Transform cTrans = cObj.GetComponentInChildren<Transform>();

        // A leaf stops the recursion without adding anything.
        if (cTrans.childCount == 0) return;
        foreach(Transform child in cTrans)
        {
            // Adding a child before descending into it gives the depth-first preorder described
            // above.
            cAllObj.Add(child.gameObject);
            GetChildren(child.gameObject, ref cAllObj);
        }
    }
}
