using UnityEngine;

/// <summary>
/// フィールド生成データ(マスごとの配置ID、値はFieldCreatorIndex)
/// </summary>
public class FieldCreatorGameData : ScriptableObject
{
	/// <summary>
	/// 横1列分の配置ID
	/// </summary>
	[System.Serializable]
	public class FieldColumnData
	{
		/// <summary>
		/// 奥方向(Z)に並ぶ配置ID
		/// </summary>
		public int[] m_aColumnIdList = new int[0];
	}

	/// <summary>
	/// 横方向(X)に並ぶ列
	/// </summary>
	public FieldColumnData[] m_aFieldTable = new FieldColumnData[0];
}
