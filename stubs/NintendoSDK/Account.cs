// Stand-in for the Nintendo Switch SDK (nn, nn.account): no user is signed in, so account calls fail.
namespace nn
{
	public struct Result
	{
		public int innerValue;

		public bool IsSuccess() { return innerValue == 0; }
	}
}

namespace nn.account
{
	public struct Uid
	{
		public ulong _data0;
		public ulong _data1;
	}

	public class Nickname
	{
		public string name = "";
	}

	public static class Account
	{
		/// <summary>失敗の結果(ユーザーがいない)</summary>
		static Result NoUser() { return new Result { innerValue = 1 }; }

		public static Result GetLastOpenedUser(ref Uid pOut)
		{
			pOut = new Uid();
			return NoUser();
		}

		public static Result GetNickname(ref Nickname pOutNickname, Uid uid)
		{
			return NoUser();
		}
	}
}
