/*
 * Profiling hooks whose calls are compiled away unless GALNOLIN_DEBUG is defined; their bodies are
 * empty.
 */
using UnityEngine;
using System.Diagnostics;

public static class DBGProfileEvent
{
	[Conditional("GALNOLIN_DEBUG")]
	public static void Begin(string strInfo,Object cObj)
	{
	}

	[Conditional("GALNOLIN_DEBUG")]
	public static void Begin(string strInfo)
	{
	}

	[Conditional("GALNOLIN_DEBUG")]
	public static void End()
	{
	}
}
