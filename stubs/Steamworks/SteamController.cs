// Stand-in for Steamworks.NET (Steamworks): SteamController and its handle type; Steam is not running, so no controllers are connected.
namespace Steamworks
{
	public struct ControllerHandle_t
	{
		public ulong m_ControllerHandle;
	}

	public static class Constants
	{
		public const int STEAM_CONTROLLER_MAX_COUNT = 16;
	}

	public static class SteamController
	{
		/// <summary>Steam が動いていないので接続中のコントローラーはない</summary>
		public static int GetConnectedControllers(ControllerHandle_t[] handlesOut)
		{
			return 0;
		}
	}
}
