/*
 * Keeps the player's progress and settings in Unity PlayerPrefs. LoadProfile reads the stored keys
 * once into a cached Profile instance that later calls return. Callers change its fields or use
 * the place and score setters, and SaveProfile writes the fields back under the same keys.
 * Per-level places and scores are int arrays sized by GamePrefs.instance.countLevels and stored as
 * '|'-joined strings. ClearProfile resets part of the stored data and drops the cache so the next
 * load rereads it, while sound mute, credits and first-run flags are read and written directly
 * without the cached instance.
 */
using UnityEngine;
using System.Text;
using System;

public class Profile
{
    /// <summary>
    /// Key names used with PlayerPrefs; changing a value makes data saved under the old key
    /// unreachable.
    /// </summary>
    private const string OPEN_LEVEL = "OPEN_LEVEL";
    private const string LAST_OPEN_LEVEL = "LAST_OPEN_LEVEL";
    private const string PLACES = "PLACES";
    private const string SCORES = "SCORES";
    private const string ACHIEVES = "ACHIEVES";
    private const string SOUND_MUTE = "SOUND_MUTE";
    private const string SHOW_CREDITS = "SHOW_CREDITS";
    private const string FIRST_RUN = "FIRST_RUN";
    private const string FAIL_COUNTER = "FAIL_COUNTER";
    private const string SHOW_VIDEO_COUNTER = "SHOW_VIDEO_COUNTER";
    private const string NO_GPGS = "NO_GPGS";
    private const string SUPER_BUG = "SOUND_3D";
    private const string SUPER_BUG_ENABLE = "SOUND_3D_ENABLE";
    private const string VIDEO_BANNER = "VIDEO_BANNER";

    public int openLevel;
    public int lastOpenLevel;
    /// <summary>
    /// Indexed by level number minus one; a 0 entry means no result is recorded for that level.
    /// </summary>
    public int[] places;
    public int[] scores;
    public int failCounter;
    public int showVideoCounter;

    public string achieves;
    public bool noGpgs;
    public int startCounter;
    public long startTime;
    public bool superBug;
    public bool superBugEnable;
    public bool showAdColony;

    public Profile()
    {
    }

    /// <summary>
    /// Level numbers are 1-based; returns 0 when places is not loaded or the level lies beyond its
    /// length.
    /// </summary>
    public int getPlace(int levelNum)
    {
        levelNum--;
        if (places != null && levelNum < places.Length)
        {
            return places[levelNum];
        }
        return 0;
    }

    public void setPlace(int levelNum, int place)
    {
        levelNum--;
        if (places != null && levelNum < places.Length)
        {
            // Keeps the best (lowest) place: with 3 stored, place 2 replaces it and place 5 is
            // ignored; a stored 0 is always replaced.
            if (places[levelNum] == 0 || place < places[levelNum])
            {
                places[levelNum] = place;
            }
        }
    }

    /// <summary>
    /// Sums every level's score, giving 0 when scores was never loaded.
    /// </summary>
    public int GetScores()
    {
        int sum = 0;
        if (scores != null)
        {
            for (int j = 0; j < scores.Length; ++j)
            {
                sum += scores[j];
            }
        }

        return sum;
    }

    public void SetScore(int levelNum, int score)
    {
        levelNum--;
        if (scores != null && levelNum < scores.Length)
        {
            // Keeps the highest score, so larger is better here, unlike places; a stored 0 is
            // always replaced.
            if (scores[levelNum] == 0 || score > scores[levelNum])
            {
                scores[levelNum] = score;
            }
        }
    }


    #region override methods

    public override string ToString()
    {
        return "Profile[" + "curLevel=" + openLevel + ",lastOpenLevel=" + lastOpenLevel + "]";
    }

    #endregion

    #region static methods

    /// <summary>
    /// Booleans are stored as 1 or 0, matching the == 1 tests in LoadProfile.
    /// </summary>
    public static void SaveProfile(Profile profile)
    {
        PlayerPrefs.SetInt(Profile.OPEN_LEVEL, profile.openLevel);
        PlayerPrefs.SetInt(Profile.LAST_OPEN_LEVEL, profile.lastOpenLevel);
        PlayerPrefs.SetInt(Profile.FAIL_COUNTER, profile.failCounter);
        PlayerPrefs.SetInt(Profile.SHOW_VIDEO_COUNTER, profile.showVideoCounter);
        PlayerPrefs.SetString(Profile.PLACES, ArrayToString(profile.places));
        PlayerPrefs.SetString(Profile.SCORES, ArrayToString(profile.scores));
        PlayerPrefs.SetString(Profile.ACHIEVES, profile.achieves);
        PlayerPrefs.SetInt(Profile.NO_GPGS, profile.noGpgs ? 1 : 0);
        PlayerPrefs.SetInt(Profile.SUPER_BUG, profile.superBug ? 1 : 0);
        PlayerPrefs.SetInt(Profile.VIDEO_BANNER, profile.showAdColony ? 1 : 0);
        PlayerPrefs.SetInt(Profile.SUPER_BUG_ENABLE, profile.superBugEnable ? 1 : 0);
    }

    private static Profile current;
    public static Profile LoadProfile()
    {
        // Only the first call after start or after ClearProfile reads PlayerPrefs; later calls
        // return the same object, so field changes made elsewhere are seen here even before
        // SaveProfile.
        if (current == null)
        {
            current = new Profile();
            current.openLevel = PlayerPrefs.GetInt(Profile.OPEN_LEVEL, 1);
            current.lastOpenLevel = PlayerPrefs.GetInt(Profile.LAST_OPEN_LEVEL, 1);
            current.failCounter = PlayerPrefs.GetInt(Profile.FAIL_COUNTER, 0);
            current.showVideoCounter = PlayerPrefs.GetInt(Profile.SHOW_VIDEO_COUNTER, 0);
            current.places = StringToArray(PlayerPrefs.GetString(Profile.PLACES, string.Empty), GamePrefs.instance.countLevels);
            current.scores = StringToArray(PlayerPrefs.GetString(Profile.SCORES, string.Empty), GamePrefs.instance.countLevels);
            current.achieves = PlayerPrefs.GetString(Profile.ACHIEVES, string.Empty);
            current.noGpgs = PlayerPrefs.GetInt(Profile.NO_GPGS, 0) == 1;
            current.superBug = PlayerPrefs.GetInt(Profile.SUPER_BUG, 0) == 1;
            current.showAdColony = PlayerPrefs.GetInt(Profile.VIDEO_BANNER, 0) == 1;
            // Defaults to enabled when the key was never written, unlike the other flags, which
            // default to off.
            current.superBugEnable = PlayerPrefs.GetInt(Profile.SUPER_BUG_ENABLE, 1) == 1;
        }

        return current;
    }

    /// <summary>
    /// Only these keys are reset; counters, achieves and the other flags keep their stored values.
    /// Setting current to null makes the next LoadProfile rebuild from the reset values.
    /// </summary>
    public static void ClearProfile()
    {
        PlayerPrefs.SetInt(Profile.OPEN_LEVEL, 1);
        PlayerPrefs.SetInt(Profile.LAST_OPEN_LEVEL, 1);
        PlayerPrefs.SetString(Profile.PLACES, string.Empty);
        PlayerPrefs.SetString(Profile.SCORES, string.Empty);
        PlayerPrefs.SetInt(Profile.NO_GPGS, 0);
        PlayerPrefs.SetInt(Profile.SUPER_BUG_ENABLE, 1);
        current = null;
    }

    public static bool LoadSoundMute()
    {
        return PlayerPrefs.GetInt(Profile.SOUND_MUTE, 0) == 1;
    }

    public static void SaveSoundMute(bool mute)
    {
        PlayerPrefs.SetInt(Profile.SOUND_MUTE, mute ? 1 : 0);
    }

    public static void SaveShowCredits(bool show)
    {
        PlayerPrefs.SetInt(Profile.SHOW_CREDITS, show ? 1 : 0);
    }

    public static bool IsShowCredits()
    {
        return PlayerPrefs.GetInt(Profile.SHOW_CREDITS, 0) == 1;
    }

    public static bool IsAppFirstRun()
    {
        // True only while the FIRST_RUN key is unset; the key is set right away, so every later
        // call returns false.
        bool f = PlayerPrefs.GetInt(Profile.FIRST_RUN, 0) == 0;
        PlayerPrefs.SetInt(Profile.FIRST_RUN, 1);
        return f;
    }

    private static string ArrayToString(int[] array)
    {
        StringBuilder sb = new StringBuilder();
        int i = 0;
        // Writes every element but the last followed by '|', then the last one, so {3,0,1} becomes
        // "3|0|1".
        for (; i < array.Length - 1; ++i)
        {
            sb.Append(array[i]).Append("|");
        }
        sb.Append(array[i]);

        return sb.ToString();
    }

    private static int[] StringToArray(string str, int len)
    {
        // The result always has len entries, and entries not read from the string stay 0.
        int[] array = new int[len];
        if (str != null && str.Length > 0)
        {
            try
            {
                string[] strings = str.Split(new char[] { '|' });
                // A shorter stored string fills only the front: "3|1" with len 4 gives [3,1,0,0],
                // and stored entries beyond len are dropped.
                len = Mathf.Min(len, strings.Length);
                for (int i = 0; i < len; ++i)
                {
                    array[i] = Convert.ToInt32(strings[i]);
                }
            }
            catch (Exception e)
            {
                // A non-numeric entry stops parsing; entries before it are kept, the rest stay 0,
                // and only the stack trace is logged.
                Debug.LogError(e.StackTrace);
            }
        }

        return array;
    }
    #endregion
}
