using UnityEngine;

/// <summary>
/// FIXED_DELTA_60 and FIXED_DELTA_30 approximate 1/60 and 1/30 of a second, written to five decimal
/// places.
/// </summary>
public static class SystemDefine
{
    /// <summary>
    /// ファイル取得時に使用するパスのサイズ
    /// </summary>
    public const int GALNOLIN_PATH_MAX = 260;

    /// <summary>
    /// KiB 換算用定数
    /// </summary>
    public const int SIZE_KiB = 1024;

    /// <summary>
    /// 同時使用キャラ最大VRAMサイズ
    /// </summary>
    public const int CHARA_VRAM_SIZE_MAX = 4096;

    /// <summary>
    /// 60FPS時のFixedUpdate時間
    /// </summary>
    public const float FIXED_DELTA_60 = 0.01667f;

    /// <summary>
    /// 30FPS時のFixedUpdate時間
    /// </summary>
    public const float FIXED_DELTA_30 = 0.03334f;

    /// <summary>
    /// 定数定義
    /// </summary>
    public const int FPS = 30;
    /// <summary>
    /// A 16:9 ratio stored as a vector, so width divided by height is about 1.78.
    /// </summary>
    public readonly static Vector2 FIXED_ASPECT = new Vector2(16, 9);
    public const float MAX_ASPECT_WIDTH = 0.5f;
}
