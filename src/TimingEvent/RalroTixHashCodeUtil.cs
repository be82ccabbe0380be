/*
 * Computes a 32-bit hash of a string for name and key lookups, and wraps a string together with
 * its precomputed hash. CreateHashCode maps each character through GetByteCode to a small code,
 * folds the codes into five bit fields, packs them into one value and XORs in a term built from
 * the digit characters. Because GetByteCode ignores letter case and gives '.', '-' and '_' the
 * same code, strings that differ only in those respects hash alike, so callers that need exact
 * matches compare the text as well.
 */
using System;
using UnityEngine;


namespace TimingEvent
{
	/// <summary>
	/// The equality operators compare only the hashes, so two values with different text but the
	/// same hash are equal.
	/// </summary>
	public struct RalroTixHashCodeObj
	{
		public string	m_Text;
		public uint		m_TextHashCode;

		// Text値から初期化.
		public RalroTixHashCodeObj(string strText)
		{
			this.m_Text				= strText;
			this.m_TextHashCode		= RalroTixHashCodeUtil.CreateHashCode( strText);
			this.SetText( strText);
		}

		// テキストから流し込む.
		public void SetText( string strText)
		{
			this.m_Text = strText;
			this.m_TextHashCode = RalroTixHashCodeUtil.CreateHashCode( strText);
		}
		
	    //-------------------------------------------------------------------------.
	    // 比較演算子(=).
	    static public bool operator ==(RalroTixHashCodeObj a, RalroTixHashCodeObj b)
		{
			return( a.m_TextHashCode == b.m_TextHashCode);
	    }
		// 比較演算子(=).
		static public bool operator ==(RalroTixHashCodeObj a, uint unHashCode)
		{
			return( a.m_TextHashCode == unHashCode);
		}
		// 比較演算子(!=).
		static public bool operator !=(RalroTixHashCodeObj a, RalroTixHashCodeObj b)
		{
			return( a.m_TextHashCode != b.m_TextHashCode);
		}
		// 比較演算子(!=).
		static public bool operator !=(RalroTixHashCodeObj a, uint unHashCode)
		{
			return( a.m_TextHashCode != unHashCode);
		}
		//---------------------------------------------------------------------.
	}

	// HashCode処理ユーティリティ
	public static class RalroTixHashCodeUtil
	{
		/// <summary>
		/// Five-bit mask for the running code sum, which ends up in bits 26 to 30.
		/// </summary>
		private const int	CODESUM_MAX				= 31;
		
		//-------------------------------------------------------------------------.
		public static uint CreateHashCode( string strBaseText)
		{
			// Null and empty strings both hash to 0.
			if(strBaseText == null)
			{
				return( 0);
			}
			if(strBaseText == String.Empty)
			{
				return( 0);
			}
			
			
			// 文字列ループ内カウンタ.
			int		nLoopGnt;
			
			// 文字毎のコード
			int		a_nCode;
			
			
			// コード加算.
			int		nCodeSum			= 0;
			
			// ビット回転左.
			int		nCodeRotateLeft		= 0;
			int		nCodeRotateLeftAt	= 0;
			
			// 文字位置でシフトしたコードを加算.
			int		nCodeRotateRightAt0	= 0;
			
			// 奇数コードの文字位置を加算.
			int		nCodeXorAt			= 0;
			
			// 前の文字との差分を加算.
			int		nCodeXor0;
			
			// 数字のみを加算.
			int		nNumberSum			= 0;
			int		nNumberSumNum		= 0;
			
			
			nLoopGnt = 0;
			
			
			// キーコード初期値.
			int		a_nKeyCodePast;
			
			
			// HashCode部分格納.
			int		a_nCodeBit;


			nCodeXor0				= 0;
			
			
			//-------------------------------------------------------------------------.
			
			a_nKeyCodePast				= GetByteCode( strBaseText[ 0]);
			// Seeded with the first character so its own difference term is zero.
			a_nCodeBit				= 0;
			
			nNumberSum				= 0;
			nNumberSumNum			= 0;
			
			for(nLoopGnt=0 ; nLoopGnt<strBaseText.Length ; ++nLoopGnt)
			{
				a_nCode				= GetByteCode( strBaseText[ nLoopGnt]);
				
				nCodeSum			+= a_nCode;
				// Once the running sum passes 31 it is cut back to its low five bits, and a term
				// of position plus code is added, shifted by 0, 1 or 2 in turn.
				if(nCodeSum > CODESUM_MAX)
				{
					int	nShiftAdd		= nLoopGnt + a_nCode;
					nCodeRotateLeft		+= nShiftAdd << nCodeRotateLeftAt;
					nCodeRotateLeftAt			 = (nCodeRotateLeftAt+1)%3;
					nCodeSum			&= CODESUM_MAX;
				}
				
				// Each code is shifted left by its position modulo 6.
				nCodeRotateRightAt0		+= a_nCode << nLoopGnt%6;
				

				// Accumulates the positions of characters with odd codes.
				if( (a_nCode & 1) != 0 )
				{
					nCodeXorAt = nCodeXorAt + nLoopGnt;
				}

				// 数字要素を足し算.
				if( a_nCode >= 26 && a_nCode < (26+10))
				{
					// Codes 26 to 35 are the digits; each adds its value times ten times the
					// number of digits seen before it.
					nNumberSum = nNumberSum + (a_nCode-26) * (nNumberSumNum*10);
					
					nNumberSumNum ++;
				}

				// Difference from the previous character's code; summed over the string this
				// telescopes to the first code minus the last.
				a_nCodeBit			= a_nKeyCodePast - a_nCode;

				nCodeXor0			+= a_nCodeBit;
				
				a_nKeyCodePast				= a_nCode;
			}
			
			// Masking limits the fields to 9, 10, 3 and 4 bits, so after shifting they occupy bits
			// 17-25, 0-9, 10-12 and 13-16 without overlap.
			nCodeRotateLeft &= 0x01FF;
			nCodeRotateRightAt0 &= 0x03FF;
			nCodeXorAt &= 0x0007;
			nCodeXor0 &= 0x000F;
			
			
			// 結合する.
			a_nCodeBit = nCodeSum<<(26) | nCodeRotateLeft<<(17) | nCodeXor0<<(13) | nCodeXorAt<<(10) | nCodeRotateRightAt0<<(0);
				
			// 数値部分をxorする.
			a_nCodeBit ^= nNumberSum<<(3);
			
			
			// Example: "ab" gives codes 0 and 1, a sum of 1, a position-shifted total of 1<<1 = 2,
			// odd-position sum 1, difference total -1 masked to 15 and no digits, so the result is
			// 1<<26 | 15<<13 | 1<<10 | 2 = 67232770.
			return( (uint)a_nCodeBit );
		}
		
		//-------------------------------------------------------------------------.
		// 文字値を得る.
		private static int GetByteCode(ushort byData)
		{
			// int型変換.
			int	a_nCode	= (int)byData;

			// 0x0000 - 0x007F.
			if(a_nCode >= 'A' && a_nCode <= 'Z')
			{
				// 英大
				return((a_nCode-'A') + 0);
			}else
			if(a_nCode >= 'a' && a_nCode <= 'z')
			{
				// 英小
				return((a_nCode-'a') + 0);
			}else
			if(a_nCode >= '0' && a_nCode <= '9')
			{
				// 数字.
				return((a_nCode-'0') + 26);
			}

			// By this point letters have mapped to 0-25 regardless of case and digits to 26-35;
			// the three separators share 36, and any other character becomes its code modulo 37,
			// which can land in those same ranges.
			switch(a_nCode)
			{
				// 記号.
				case '.': { return(36); }
				case '-': { return(36); }
				case '_': { return(36); }
			}

			{
				// その他文字.
				return( a_nCode%37);
			}
		}
	}
}
