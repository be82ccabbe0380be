// Stand-in for the Nintendo Switch SDK (nn.hid): vibration values and vibration files (.bnvib layout: metadata size, format, sampling rate, [loop], data size, 4-byte samples).
namespace nn.hid
{
	/// <summary>
	/// Only the two amplitudes exist in this stub, while the SDK's VibrationValue also holds a low
	/// and a high frequency.
	/// </summary>
	public struct VibrationValue
	{
		public float amplitudeLow;
		public float amplitudeHigh;

		public static VibrationValue Make() { return new VibrationValue(); }
		public void Clear() { amplitudeLow = 0f; amplitudeHigh = 0f; }
	}

	public struct VibrationFileInfo
	{
		public uint metaDataSize;
		public ushort formatId;
		public ushort samplingRate;
		public uint dataSize;
		public int sampleLength;
	}

	public struct VibrationFileParserContext
	{
		internal byte[] m_aFile;
		internal int m_nDataOffset;
		internal int m_nSampleLength;
	}

	public static class VibrationFile
	{
		/// <summary>ヘッダーを読む。足りないファイルは失敗(サンプル 0 個)</summary>
		public static Result Parse(ref VibrationFileInfo pOutInfo, ref VibrationFileParserContext pOutContext, byte[] address, long fileSize)
		{
			pOutInfo = new VibrationFileInfo();
			pOutContext = new VibrationFileParserContext();
			if (address == null || fileSize < 12) return new Result { innerValue = 1 };
			pOutInfo.metaDataSize = System.BitConverter.ToUInt32(address, 0);
			pOutInfo.formatId = System.BitConverter.ToUInt16(address, 4);
			pOutInfo.samplingRate = System.BitConverter.ToUInt16(address, 6);
			int nDataOffset = 4 + (int)pOutInfo.metaDataSize + 4;
			if (fileSize < nDataOffset) return new Result { innerValue = 1 };
			pOutInfo.dataSize = System.BitConverter.ToUInt32(address, nDataOffset - 4);
			pOutInfo.sampleLength = (int)System.Math.Min(pOutInfo.dataSize, fileSize - nDataOffset) / 4;
			pOutContext.m_aFile = address;
			pOutContext.m_nDataOffset = nDataOffset;
			pOutContext.m_nSampleLength = pOutInfo.sampleLength;
			return new Result();
		}

		/// <summary>position 番目のサンプル(低域振幅, 低域周波数, 高域振幅, 高域周波数 の 4 バイト)の振幅。範囲外は 0</summary>
		public static void RetrieveValue(ref VibrationValue pOutValue, int position, ref VibrationFileParserContext pContext)
		{
			pOutValue.Clear();
			if (pContext.m_aFile == null || position < 0 || position >= pContext.m_nSampleLength) return;
			int n = pContext.m_nDataOffset + position * 4;
			pOutValue.amplitudeLow = pContext.m_aFile[n] / 255f;
			pOutValue.amplitudeHigh = pContext.m_aFile[n + 2] / 255f;
		}
	}
}
