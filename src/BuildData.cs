/*
 * Asset holding a debug flag and a build number, with no logic.
 */
using UnityEngine;

public class BuildData : ScriptableObject
{
	public bool debug;
	public int buildNumber;	
}
