/*
 * Holds one process-wide flag, inputPaused, which starts out false.
 */
using UnityEngine;

public static class Globals
{
	public static bool inputPaused = false;
}
