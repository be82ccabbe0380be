/*
 * Exposes the build stamp as a mutable static string, so code can reassign it at runtime.
 */
using UnityEngine;

public class DebugDefine
{
	public DebugDefine()
	{
		
	}

	public static string BUILD_TIME = "2019_06_18_150000";
}
