/// <summary>
/// Counts the Android runtime permission requests sent (permExpected) and the answers processed
/// (permProceed); PermsRequest waits until every expected answer is in.
/// </summary>
public class AndroidPermissionCallback
{
    public static int permExpected = 0;
    public static int permProceed = 0;

    /// <summary>
    /// True when every permission the game needs is granted. Off Android nothing is asked, so
    /// nothing is expected and this is always true.
    /// </summary>
    public static bool CheckPerm()
    {
        return true;
    }
}
