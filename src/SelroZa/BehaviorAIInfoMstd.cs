using UnityEngine;
using System;
using System.IO;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// UnityInspectorでキャストしたから読み取りようにリネーム
/// </summary>
namespace SelroZa
{
    /// <summary>
    /// BehaviorAIInfo.mstd
    /// </summary>
    [System.Serializable]
    public class BehaviorAIInfoMstd : MstdBase
    {
        // 実データ部分
        public BehaviorAIInfo[] data;
    }

    /// <summary>
    /// 個々の情報
    /// </summary>
    [Serializable]
    public class BehaviorAIInfo : InfoBase
    {
        public byte priority;       // 優先順位
        public int success_rate;    // 条件成立率
        public byte how_way;        // どうやって条件判定を行うか 1.Class. 2.File 3.Parm
        public byte[] transition_mode;  // 各動きのRate
        public int[] params_int;    // 条件成立時、遷移先に渡すべき汎用int
        public float[] params_float;  // 条件成立時、遷移先に渡すべき汎用float
    }
}
