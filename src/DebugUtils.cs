/*
 * Assertion wrappers whose calls, argument evaluation included, are dropped unless the DEBUG
 * symbol is defined.
 */
using System.Diagnostics;
using UnityEngine;

public class DebugUtils
{
	[Conditional("DEBUG")]
	public static void Assert( bool condition )
	{
		UnityEngine.Debug.Assert ( condition );
	}

	[Conditional("DEBUG")]
	public static void AssertMsg( bool condition, string msg )
	{
		UnityEngine.Debug.Assert ( condition, msg );
	}
};
