/*
 * Declares a serializable table of StagePackInfo rows, each holding long name, detail and
 * shop_image values.
 */
using System;

namespace SelroZa
{
	#region StagePackInfo
	[Serializable]
	public class StagePackInfoMstd : MstdBase
	{
		public StagePackInfo[] data;
	}

	[Serializable]
	public class StagePackInfo : InfoBase
	{
		public long name;
		public long detail;
		public long shop_image;
	}
	#endregion
}
