/*
 * Describes the BGM master table as serializable classes: SoundBGMInfoMstd wraps an array of
 * SoundBGMInfo rows, each naming a clip's folder and file plus its load, 3D, loop and volume
 * settings.
 */
using System;

namespace SelroZa
{
	//------------------------------------------------------------------------
	// @brief BGMマスター
	//		テーブル名：sound_bgm
	//------------------------------------------------------------------------
	[Serializable]
	public class SoundBGMInfoMstd : MstdBase
	{
		public SoundBGMInfo[] data;
	}

	[Serializable]
	public class SoundBGMInfo : InfoBase
	{
		public bool		read;			// 読込対象か
		public string	folder;			// フォルダ名
		public string	filename;		// ファイル名
		public bool		b3d;			// 3Dサウンドか
		public bool		loop;			// ループ再生するか
		public float	max_volume;		// 最大音量
	}
}
