namespace SelroZa
{
	/// <summary>
	/// エフェクト保持テーブルの型
	/// </summary>
	[System.Serializable]
	public class EffectAttachMstd : MstdBase
	{
		/// <summary>
		/// エフェクト配列
		/// </summary>
		public EffectAttachInfo[] data;
	}

	/// <summary>
	/// エフェクトのレコード
	/// </summary>
	[System.Serializable]
	public class EffectAttachInfo : InfoBase
	{
		/// <summary>
		/// カテゴリ
		/// </summary>
		public int		n_category;
	}

	/// <summary>
	/// エフェクト保持テーブルの型
	/// </summary>
	[System.Serializable]
	public class EffectCategoryMstd : MstdBase
	{
		/// <summary>
		/// エフェクト配列
		/// </summary>
		public EffectCategoryInfo[] data;
	}

	/// <summary>
	/// エフェクトのレコード
	/// </summary>
	[System.Serializable]
	public class EffectCategoryInfo : InfoBase
	{
		/// <summary>
		/// カテゴリ
		/// </summary>
		public int		n_category;
	}
}

/// <summary>
/// エフェクトデータを格納
/// </summary>
namespace SelroZa
{
	/// <summary>
	/// エフェクトテーブルの型
	/// </summary>
	[System.Serializable]
	public class EffectMstData : MstdBase
	{
		/// <summary>
		/// エフェクト配列
		/// </summary>
		public EffectInfo[]	data;
	}

	/// <summary>
	/// エフェクトのレコード
	/// </summary>
	[System.Serializable]
	public class EffectInfo : InfoBase
	{
		/// <summary>
		/// フォルダ名
		/// </summary>
		public string		str_forder;
		/// <summary>
		/// ファイル名
		/// </summary>
		public string		str_file_name;
		/// <summary>
		/// 分類用カテゴリ
		/// </summary>
		public byte			n_category;
		/// <summary>
		/// 永続フラグ
		/// </summary>
		public bool			b_loop;
		/// <summary>
		/// アタッチ種別
		/// </summary>
		public byte			n_attach;
		/// <summary>
		/// 生成数
		/// </summary>
		public int			n_create_count_and;
		/// <summary>
		/// 種別ID
		/// </summary>
		public byte			n_kind;
		/// <summary>
		/// 再生時間
		/// </summary>
		public float		end_time;
		/// <summary>
		/// サウンド管理番号
		/// </summary>
		public long			sound;
		/// <summary>
		/// ハッシュ管理番号
		/// </summary>
		public int			hash;
	}
}
