using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene switch with a loading screen: the loader prefab is shown in front of the camera, then the
/// scene is loaded; the loader goes away with the old scene.
/// </summary>
public static class Loader
{
    public static void LoadScene(GameObject loaderPrefab, string sceneName)
    {
        ShowLoader(loaderPrefab);
        SceneManager.LoadScene(sceneName);
    }

    public static void LoadScene(GameObject loaderPrefab, int buildIndex)
    {
        ShowLoader(loaderPrefab);
        SceneManager.LoadScene(buildIndex);
    }

    static void ShowLoader(GameObject loaderPrefab)
    {
        if (loaderPrefab == null || Camera.main == null)
            return;

        GameObject loader = GameObject.Instantiate(loaderPrefab);
        loader.transform.parent = Camera.main.transform;
        // Centred on the camera at the prefab's own z, like CommonDialog.ShowDialog.
        loader.transform.localPosition = new Vector3(0, 0, loader.transform.position.z);
    }
}
