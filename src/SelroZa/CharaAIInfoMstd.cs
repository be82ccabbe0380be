using UnityEngine;
using System;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// UnityInspectorでキャストしたから読み取りようにリネーム
/// </summary>
namespace SelroZa
{
    /// <summary>
    /// CharaAIInfo.mstd
    /// </summary>
    [System.Serializable]
    public class CharaAIInfoMstd : MstdBase
    {
        // 実データ部分
        public CharaAIInfo[] data;
    }

    /// <summary>
    /// 個々の情報
    /// </summary>
    [Serializable]
    public class CharaAIInfo : InfoBase
    {
        public string file_data_name;   // AI情報の格納ファイル名
    }
}
