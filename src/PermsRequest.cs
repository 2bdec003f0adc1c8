/*
 * Loads the next scene in build order when the permission check passes at start, or later, once
 * permProceed reaches permExpected.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PermsRequest : MonoBehaviour
{
    private void Start()
    {
        bool permOk = AndroidPermissionCallback.CheckPerm();
        if (permOk)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
            // Disabling the component stops Update from requesting the same scene load again.
            enabled = false;
        }
    }
    void Update()
    {
        if (AndroidPermissionCallback.permExpected <= AndroidPermissionCallback.permProceed)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }
}
