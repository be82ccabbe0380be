/*
 * Describes the sound-effect master table as serializable classes: SoundSEInfoMstd wraps an array
 * of SoundSEInfo rows, each with a file name (no folder, unlike BGM), load and loop flags, 3D
 * attenuation distances, a volume cap and a delete priority.
 */
using System;

namespace SelroZa
{
	//------------------------------------------------------------------------
	// @brief SEマスター
	//		テーブル名：sound_se
	//------------------------------------------------------------------------
	[Serializable]
	public class SoundSEInfoMstd : MstdBase
	{
		public SoundSEInfo[] data;
	}

	[Serializable]
	public class SoundSEInfo : InfoBase
	{
		public bool		read;				// 読込対象か
		public string	filename;			// ファイル名
		public bool		b3d;				// 3Dサウンドか
		public bool		loop;				// ループ再生するか
		public float	min_dist;			// 減衰開始距離
		public float	max_dist;			// 減衰終了距離
		public float	max_volume;			// 最大音量
		public int		delete_priority;	// 再生数超過時の削除優先度
	}
}
