/*
 * Maps animation tag enum values to Animator hash codes through a parallel string array whose
 * order must follow EANIM_TAG, so only eIDLE and eMOVE are valid indexes, not eNONE.
 */
using UnityEngine;

/// <summary>
/// ボス用ユーティリティ
/// </summary>
public static class BossUtil
{
    // 各データ定義
    //============================================================

    // アニメーションタグ
    public enum EANIM_TAG
    {
        eNONE = -1,
        eIDLE,       // 待機モーション
        eMOVE,      // 移動モーション
    }

    
    private static string[] s_aAnimTags =
        new string[] {
        "Idle",
        "Move"
        };

    /// <summary>
    /// アニメーションタグのハッシュ値取得
    /// </summary>
    public static int GetAnimTagHash(EANIM_TAG eTag)
    {
        return Animator.StringToHash(s_aAnimTags[(int)eTag]);
    }
}
