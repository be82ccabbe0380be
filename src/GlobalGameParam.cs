//-----------------------------------------------
/// GlobalGameParam.cs
/// 全体共通のゲームパラメータクラス
//-----------------------------------------------
using UnityEngine;

public class GlobalGameParam
{
	/// <summary>
	/// Read and written through GameParam.GetGameMode and SetGameMode on the single instance that
	/// SetDefaultParam creates.
	/// </summary>
	public GameDefine.EGAME_MODE	m_eGameMode;
	public bool						m_bTutorialStartHome;
	public int						m_nTutorialMenuSelectedIndex;
	public int						m_nBonusJunkPoint = 0;
	public bool						m_bSuddenDeathBattlePlayed = false;
}
