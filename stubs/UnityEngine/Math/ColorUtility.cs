// Stand-in for Unity (UnityEngine): ColorUtility, HTML colour strings ("#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA").
using System.Globalization;

namespace UnityEngine
{
	public static class ColorUtility
	{
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color();
			// Only strings starting with '#' parse here, unlike Unity, which also accepts colour
			// names such as red.
			if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#')
				return false;
			string strHex = htmlString.Substring(1);
			if (strHex.Length == 3 || strHex.Length == 4)
			{
				// 1 桁ずつの短い形は各桁を 2 桁に広げる
				string strLong = "";
				foreach (char ch in strHex)
					strLong += new string(ch, 2);
				strHex = strLong;
			}
			if (strHex.Length == 6)
				strHex += "FF";
			if (strHex.Length != 8 || !uint.TryParse(strHex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint nValue))
				return false;
			color = new Color32((byte)(nValue >> 24), (byte)(nValue >> 16), (byte)(nValue >> 8), (byte)nValue);
			return true;
		}

		public static string ToHtmlStringRGBA(Color color)
		{
			Color32 c = color;
			return $"{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}";
		}
	}
}
