/*
 * Holds compile-time integer constants, readable anywhere without creating an instance.
 */
using UnityEngine;

public static class GameConsts
{
	public const int SCREEN_WIDTH = 768;
	public const int SCREEN_HEIGHT = 1024;
    public const int COUNT_LEVELS_ON_PAGE = 16;
    public const int LEVELS_START_INDEX = 4;
}
