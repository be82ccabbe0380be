// Stand-in for the Nintendo Switch SDK (nn.hid): vibration values and files; there is no device and no vibration file, so values stay zero.
namespace nn.hid
{
	public struct VibrationValue
	{
		public float amplitudeLow;
		public float amplitudeHigh;

		public static VibrationValue Make() { return new VibrationValue(); }
		public void Clear() { amplitudeLow = 0f; amplitudeHigh = 0f; }
	}

	public struct VibrationFileInfo
	{
		public int sampleLength;
	}

	public struct VibrationFileParserContext
	{
	}

	public static class VibrationFile
	{
		/// <summary>読み込んだ振動ファイルがないので値は 0</summary>
		public static void RetrieveValue(ref VibrationValue pOutValue, int position, ref VibrationFileParserContext pContext)
		{
			pOutValue.Clear();
		}
	}
}
