/*
 * Holds item shop tuning values: the open interval, starting points and point growth rate, one
 * random appearance rate per upgrade kind, and the junk value ranges. It only carries the values;
 * nothing here reads or checks them.
 */
using System;

namespace SelroZa
{
    /// <summary>
    /// Marked [Serializable] so its public fields can be serialized.
    /// </summary>
    [Serializable]
    public class ItemShopInfo : SelroZa.InfoBase
    {
        public float                   open_interval_time;                 // オープンインターバル時間
        public int                     default_point;                      // 初期ポイント
        public float                   point_up_rate;                      // 価値UP倍率
        /// <summary>
        /// The rates are plain ints with no total stated or enforced here.
        /// </summary>
        public int                     power_up_appear_random_rate;       // パワーUP出現ランダム率
        public int                     suction_up_appear_random_rate;       // バキュームUP出現ランダム率
        public int                     move_speed_appear_random_rate;       // 移動速度UP出現ランダム率
        public int                     evolution_appear_random_rate;       // 進化出現ランダム率
        public int                     ultimate_appear_random_rate;       // 必殺技出現ランダム率
        public int                     lifeup_appear_random_rate;       // 残機UP出現ランダム率
        public float                   junk_min_power;                       // ジャンク最小出現値
        public float                   junk_max_power;                       // ジャンク最大出現値
        public float                   junk_up_min_power;                       // ジャンク上昇最小出現値
        public float                   junk_up_max_power;                       // ジャンク上昇最大出現値
    }

}
