/*
 * Wraps List<T> so arrays can be edited as a list: the constructors append one or two arrays in
 * order, skipping null ones, so null sources give an empty list.
 */
using System.Collections.Generic;

namespace TimingEvent
{
	// 配列を編集するためのリスト.
	// 配列（nullも可）から作り、編集後にToArrayで配列に戻す.
	public class RalroTixTemplateList<T> : List<T>
	{
		// 配列から生成.
		public RalroTixTemplateList( T[] aSrc )
		{
			this.AddArray( aSrc);
		}

		// 2つの配列をつないで生成.
		public RalroTixTemplateList( T[] aSrcA, T[] aSrcB )
		{
			this.AddArray( aSrcA);
			this.AddArray( aSrcB);
		}

		// Listの余裕領域を切り詰める.
		public void Trim()
		{
			this.TrimExcess();
		}

		// 配列を追加する（nullは無視）.
		private void AddArray( T[] aSrc )
		{
			if(aSrc == null)
			{
				return;
			}
			this.AddRange( aSrc);
		}
	}
}
