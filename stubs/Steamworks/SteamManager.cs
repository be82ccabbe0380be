// Stand-in for the game's SteamManager (Steamworks.NET sample, extended): Steam is not running, so it is never initialized.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	/// <summary>Steam API を初期化できたか(Steam が動いていないので false)</summary>
	public static bool Initialized { get { return false; } }

	/// <summary>Steam の言語設定(Steam がないので不明)</summary>
	public static SystemLanguage GetLanguage()
	{
		return SystemLanguage.Unknown;
	}

	/// <summary>Steam オーバーレイによる一時停止(オーバーレイはないので false)</summary>
	public static bool GetPauseFlag()
	{
		return false;
	}
}
