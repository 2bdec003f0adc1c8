/*
 * Shows a splash image from streaming assets: it fades the image in, holds it for about a second,
 * fades it out, then hides CanvasParent. Start builds the sprite and colors and hands off to
 * GlowSplashScreen. That coroutine mutes SoundManager while it runs and restores the earlier mute
 * state at each of its exits. Any key press jumps straight to the end, and a splash image that
 * fails to load hides the canvas at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShowProviderLogo : MonoBehaviour
{
    private const string fileName = "prov.png";
    private const string fileNameBack = "prov_back.png";
    public GameObject CanvasParent;
    private Image SplashScreenProvider;
    private Image BackGroundProvider;
    private Texture2D SplashScreenTexture;
    private Texture2D BackGroundTexture;

    private Color StartColor;
    private Color EndColor;

    public float speed = 0.5f;

    private void Start ()
    {
        SplashScreenProvider = GetComponent<Image>();
        BackGroundProvider = transform.parent.GetComponent<Image>();
        SplashScreenTexture = LoadTexture(Application.streamingAssetsPath + "/" + fileName);
        BackGroundTexture = LoadTexture(Application.streamingAssetsPath + "/" + fileNameBack);
        // A missing splash image hides the whole canvas. The background image is optional and only
        // tints the parent Image.
        if(SplashScreenTexture == null)
        {
            CanvasParent.SetActive(false);
            return;
        }

        if (CanvasParent.activeSelf)
        {
            // Both colors keep the Image's current RGB and differ only in alpha, so the lerp
            // changes opacity alone.
            StartColor = new Color(SplashScreenProvider.color.r, SplashScreenProvider.color.g, SplashScreenProvider.color.b, 0);
            EndColor = new Color(SplashScreenProvider.color.r, SplashScreenProvider.color.g, SplashScreenProvider.color.b, 1);
            if (BackGroundTexture)
            {
                // The background gets the color of the background image's bottom-left pixel, not
                // the image itself.
                BackGroundProvider.color = BackGroundTexture.GetPixel(0, 0);
            }
            SplashScreenProvider.sprite = Sprite.Create(SplashScreenTexture, new Rect(0, 0, SplashScreenTexture.width, SplashScreenTexture.height), new Vector2(0.5f, 0.5f));
            SplashScreenProvider.SetNativeSize();

            StartCoroutine(GlowSplashScreen());
        }
    }
    private IEnumerator GlowSplashScreen()
    {
        bool OldMute = SoundManager.GetInstance().mute;
        SoundManager.GetInstance().mute = true;        
        float LerpPos = 0;
        while (LerpPos < 1)
        {
            SplashScreenProvider.color = Color.Lerp(StartColor, EndColor, LerpPos);
            // With speed 0.5, LerpPos goes from 0 to 1 in about two seconds, so each fade takes
            // about two seconds.
            LerpPos += Time.deltaTime * speed;
            if (Input.anyKeyDown)
            {
                CanvasParent.SetActive(false);
                SoundManager.GetInstance().mute = OldMute;
                yield break;
            }
            yield return null;
        }

        float PauseTime = 1;
        while (PauseTime > 0)
        {
            PauseTime -= Time.deltaTime;
            if (Input.anyKeyDown)
            {
                CanvasParent.SetActive(false);
                SoundManager.GetInstance().mute = OldMute;
                yield break;
            }
            yield return null;
        }

        // LerpPos starts here at or just above 1, because the fade-in loop ends on the first value
        // past 1.
        while (LerpPos > 0)
        {
            SplashScreenProvider.color = Color.Lerp(StartColor, EndColor, LerpPos);
            LerpPos -= Time.deltaTime * speed;
            if (Input.anyKeyDown)
            {
                CanvasParent.SetActive(false);
                SoundManager.GetInstance().mute = OldMute;
                yield break;
            }
            yield return null;
        }
        CanvasParent.SetActive(false);
        SoundManager.GetInstance().mute = OldMute;
    }

    private Texture2D LoadTexture(string file_name)
    {
        string file_path = file_name.Replace('\\', '/');
        // LoadImageIntoTexture replaces this texture's size and contents with the decoded image,
        // so the screen-sized allocation only serves as a target.
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
        using WWW www = new WWW(file_path);
        while (!www.isDone) continue;
        // A download error, such as a missing file, returns null, and Start treats that as no
        // image.
        if (!string.IsNullOrEmpty(www.error))
        {
            return null;
        }
        try
        {
            www.LoadImageIntoTexture(texture);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            return null;
        }
        // An image 40 pixels high returns null, while one exactly 32 pixels high is kept.
        if (texture.height < 50 && texture.height != 32) return null;
        return texture;
    }
}
