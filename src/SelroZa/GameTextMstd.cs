/*
 * Serializable shape of the game text table: a container holding an array of records, each with
 * text and a font size for Japanese, English, Simplified Chinese and Traditional Chinese.
 */
using System;


namespace SelroZa
{
  //	@brief	ゲームテキストのデータ構造.
  [Serializable]
  public class GameTextMstd : MstdBase
  {
    /// <summary>
    /// GameTextManager searches this array by ID or label hash.
    /// </summary>
    public GameTextData[]	data;
  };


  //!	@brief	レコード情報.
  [Serializable]
  public class GameTextData : InfoBase
  {
		public string	ja_gametext;
    public int		ja_fontsize;
		public string	en_gametext;
    public int		en_fontsize;
		public string	zhcn_gametext;
    public int		zhcn_fontsize;
		public string	zhtw_gametext;
    public int		zhtw_fontsize;
  };
};
