/*
 * Declares a serializable table of StageSelectInfo rows, each holding mode and pack bytes, display
 * references, difficulty, stage, AI and NPC settings.
 */
using System;

namespace SelroZa
{
	#region StageSelectInfo
	[Serializable]
	public class StageSelectInfoMstd : MstdBase
	{
		public StageSelectInfo[] data;
	}

	[Serializable]
	public class StageSelectInfo : InfoBase
	{
		public byte battle_mode;
		public long name;
		public long stage_bg;
		public long help_text;
		public int difficulty;
		public long stage;
		public byte pack;
		public long chara_ai;
		public byte npc_mode;
		public long[] npc_number;
	}
	#endregion
}
