/// <summary>
/// キャラ部位制作クラス
/// </summary>
public static class CharaPartCreator
{
//=============================================================================
// 変数定義
//=============================================================================
    // メインボーン
    public const string mn_c_main = "mn_c_main";
    public const string mn_c_spine = "mn_c_spine";
    public const string mn_c_head = "mn_c_head";
    public const string en_c_head = "en_c_head";

    public const string mn_l_shoulder = "mn_l_shoulder";
    public const string mn_l_elbow = "mn_l_elbow";
    public const string mn_l_wrist = "mn_l_wrist";
    public const string en_l_wrist = "en_l_wrist";

    public const string mn_r_shoulder = "mn_r_shoulder";
    public const string mn_r_elbow = "mn_r_elbow";
    public const string mn_r_wrist = "mn_r_wrist";
    public const string en_r_wrist = "en_r_wrist";
    
    public const string mn_l_hip = "mn_l_hip";
    public const string en_l_hip = "en_l_hip";
    public const string mn_r_hip = "mn_r_hip";
    public const string en_r_hip = "en_r_hip";

    public const string mn_c_cockpit = "mn_c_cockpit";

    // 別名付きボーン
    public const string mn_l_knee_01 = "mn_l_knee_01";
    public const string mn_l_knee_02 = "mn_l_knee_02";
    public const string mn_l_elbow_01 = "mn_l_elbow_01";
    public const string mn_l_elbow_02 = "mn_l_elbow_02";

    public const string mn_r_knee_01 = "mn_r_knee_01";
    public const string mn_r_knee_02 = "mn_r_knee_02";
    public const string mn_r_elbow_01 = "mn_r_elbow_01";
    public const string mn_r_elbow_02 = "mn_r_elbow_02";
    
    // ハッシュ値
    public const int mn_c_main_hash = 330435699;
    /// <summary>
    /// Every hash constant used as a case label below must be distinct, because C# rejects
    /// duplicate case values in one switch, so giving two parts the same hash stops the build
    /// rather than silently shadowing a mapping.
    /// </summary>
    public const int mn_c_spine_hash = 1659560169;
    /// <summary>
    /// mn_c_spine_hash, mn_c_head_hash and the plain elbow and wrist hashes appear in no case
    /// label, so GetHashChangeNodeID maps them to eNONE.
    /// </summary>
    public const int mn_c_head_hash = 330290330;
    public const int en_c_head_hash = 1905024146;
    
    public const int mn_l_shoulder_hash = 488281457;
    public const int mn_l_elbow_hash = 1044103570;
    public const int mn_l_wrist_hash = 1060912542;
    public const int en_l_wrist_hash = -1661946714;
    
    public const int mn_r_shoulder_hash = -690799573 ;
    public const int mn_r_elbow_hash = 2074158360;
    public const int mn_r_wrist_hash = 2090967332;
    public const int en_r_wrist_hash = -631891924;

    public const int mn_l_hip_hash = -1643601634;
    public const int en_l_hip_hash = 1593784870;
    public const int mn_r_hip_hash = -1638060508;
    public const int en_r_hip_hash = 1599325996;

    public const int mn_c_cockpit_hash = 55052877;
    
    // 別名付きボーン
    public const int mn_l_knee_01_hash = -549052276;
    public const int mn_l_knee_02_hash = -549052275;
    public const int mn_l_elbow_01_hash = 736389070;
    public const int mn_l_elbow_02_hash = 736389071;

    public const int mn_r_knee_01_hash = 1491122834;
    public const int mn_r_knee_02_hash = 1491122835;
    public const int mn_r_elbow_01_hash = -442691960;
    public const int mn_r_elbow_02_hash = -442691959;

//=============================================================================
// 関数定義
//=============================================================================
    /// <summary>
    /// ハッシュ値からキャラクター部位ベースを取得する
    /// </summary>
    public static Character.ECHARA_TRANSFORM GetHashChangeNodeID(long nHash)
    {
        // nHash is a long while the constants are int, so each case label is widened to long; only
        // a value inside the int range can match, and any other value falls through to eNONE.
        switch (nHash)
        {
            // The first seven entries are the general parts; head, hands and legs use the en_
            // hashes, while root and cockpit use the mn_ hashes.
            case mn_c_main_hash: return Character.ECHARA_TRANSFORM.eROOT;
            case en_c_head_hash: return Character.ECHARA_TRANSFORM.eHEAD;
            case en_l_wrist_hash: return Character.ECHARA_TRANSFORM.eLEFT_HAND;
            case en_r_wrist_hash: return Character.ECHARA_TRANSFORM.eRIGHT_HAND;
            case en_l_hip_hash: return Character.ECHARA_TRANSFORM.eLEFT_LEG;
            case en_r_hip_hash: return Character.ECHARA_TRANSFORM.eRIGHT_LEG;
            case mn_c_cockpit_hash: return Character.ECHARA_TRANSFORM.eCOCKPIT;

            // ボス－右腕
            case mn_r_shoulder_hash: return Character.ECHARA_TRANSFORM.eBOSS_LEG_RIGHT_F_01;
            // Each boss limb maps three bones in chain order to _01, _02 and _03: shoulder,
            // elbow_01, elbow_02 for the front limbs, and hip, knee_01, knee_02 for the back
            // limbs; right arm becomes RIGHT_F and right leg becomes RIGHT_B.
            case mn_r_elbow_01_hash: return Character.ECHARA_TRANSFORM.eBOSS_LEG_RIGHT_F_02;
            case mn_r_elbow_02_hash: return Character.ECHARA_TRANSFORM.eBOSS_LEG_RIGHT_F_03;
            // ボス－右脚
            case mn_r_hip_hash: return Character.ECHARA_TRANSFORM.eBOSS_LEG_RIGHT_B_01;
            case mn_r_knee_01_hash: return Character.ECHARA_TRANSFORM.eBOSS_LEG_RIGHT_B_02;
            case mn_r_knee_02_hash: return Character.ECHARA_TRANSFORM.eBOSS_LEG_RIGHT_B_03;
            // ボス－左腕
            case mn_l_shoulder_hash: return Character.ECHARA_TRANSFORM.eBOSS_LEG_LEFT_F_01;
            // The left side mirrors the right: left shoulder and elbows become LEFT_F, and left
            // hip and knees become LEFT_B.
            case mn_l_elbow_01_hash: return Character.ECHARA_TRANSFORM.eBOSS_LEG_LEFT_F_02;
            case mn_l_elbow_02_hash: return Character.ECHARA_TRANSFORM.eBOSS_LEG_LEFT_F_03;
            // ボス－左脚
            case mn_l_hip_hash: return Character.ECHARA_TRANSFORM.eBOSS_LEG_LEFT_B_01;
            case mn_l_knee_01_hash: return Character.ECHARA_TRANSFORM.eBOSS_LEG_LEFT_B_02;
            case mn_l_knee_02_hash: return Character.ECHARA_TRANSFORM.eBOSS_LEG_LEFT_B_03;
        }

        // Reached for every hash not listed above, including 0, so callers can test the result
        // against eNONE to detect an unknown bone.
        return Character.ECHARA_TRANSFORM.eNONE;
    }

    /// <summary>
    /// 箇所のIDからハッシュ値を取得する
    /// </summary>
    public static long GetNodeIDToHashValue(Character.ECHARA_TRANSFORM eID)
    {
        // This switch is the exact inverse of GetHashChangeNodeID over its 19 pairs, so for each
        // listed hash h, GetNodeIDToHashValue(GetHashChangeNodeID(h)) equals h; a new part has to
        // be added to both switches to keep that round trip.
        switch (eID)
        {
            case Character.ECHARA_TRANSFORM.eROOT: return mn_c_main_hash;
            case Character.ECHARA_TRANSFORM.eHEAD: return en_c_head_hash;
            case Character.ECHARA_TRANSFORM.eLEFT_HAND: return en_l_wrist_hash;
            case Character.ECHARA_TRANSFORM.eRIGHT_HAND: return en_r_wrist_hash;
            case Character.ECHARA_TRANSFORM.eLEFT_LEG: return en_l_hip_hash;
            case Character.ECHARA_TRANSFORM.eRIGHT_LEG: return en_r_hip_hash;
            case Character.ECHARA_TRANSFORM.eCOCKPIT: return mn_c_cockpit_hash;

            // The boss entries return the same mn_ shoulder, elbow, hip and knee hashes that the
            // reverse lookup accepts for them.
            case Character.ECHARA_TRANSFORM.eBOSS_LEG_RIGHT_F_01: return mn_r_shoulder_hash;
            case Character.ECHARA_TRANSFORM.eBOSS_LEG_RIGHT_F_02: return mn_r_elbow_01_hash;
            case Character.ECHARA_TRANSFORM.eBOSS_LEG_RIGHT_F_03: return mn_r_elbow_02_hash;

            case Character.ECHARA_TRANSFORM.eBOSS_LEG_RIGHT_B_01: return mn_r_hip_hash;
            case Character.ECHARA_TRANSFORM.eBOSS_LEG_RIGHT_B_02: return mn_r_knee_01_hash;
            case Character.ECHARA_TRANSFORM.eBOSS_LEG_RIGHT_B_03: return mn_r_knee_02_hash;

            case Character.ECHARA_TRANSFORM.eBOSS_LEG_LEFT_F_01: return mn_l_shoulder_hash;
            case Character.ECHARA_TRANSFORM.eBOSS_LEG_LEFT_F_02: return mn_l_elbow_01_hash;
            case Character.ECHARA_TRANSFORM.eBOSS_LEG_LEFT_F_03: return mn_l_elbow_02_hash;

            case Character.ECHARA_TRANSFORM.eBOSS_LEG_LEFT_B_01: return mn_l_hip_hash;
            case Character.ECHARA_TRANSFORM.eBOSS_LEG_LEFT_B_02: return mn_l_knee_01_hash;
            case Character.ECHARA_TRANSFORM.eBOSS_LEG_LEFT_B_03: return mn_l_knee_02_hash;
        }

        // eNONE and any unlisted ID return 0; no hash constant equals 0, so passing this result
        // back through GetHashChangeNodeID yields eNONE again.
        return 0;
    }
}
