/*
 * Sets the logo sprite when the object wakes: it uses a "logo" texture from Resources, or the
 * inspector-assigned texture if that asset is absent. A static helper builds a texture from a PNG
 * file on disk.
 */
using UnityEngine;
using System.IO;

public class ChangeLogo : MonoBehaviour
{
  public SpriteRenderer LogoSpr;
  Texture2D _logoTexture;
  public Texture2D _tempTexture3d;
  Sprite _tempSprite;
  byte numOfType;

  void Awake()
  {
    _logoTexture = Resources.Load<Texture2D>("logo");
    if (_logoTexture != null)
    {
      Rect rect = new Rect(0, 0, _logoTexture.width, _logoTexture.height);
      // A pivot of (0.5, 0.5) centres the sprite, and 1 pixel per unit makes a 256×128 texture
      // span 256×128 world units.
      LogoSpr.sprite = Sprite.Create(_logoTexture, rect, new Vector2(0.5f, 0.5f), 1);
    }
    else
    {
      Rect rect = new Rect(0, 0, _tempTexture3d.width, _tempTexture3d.height);
      LogoSpr.sprite = Sprite.Create(_tempTexture3d, rect, new Vector2(0.5f, 0.5f), 1);
    }
  }

  void LateUpdate()
  {
  }

  public static Texture2D LoadPNG(string filePath)
  {

    Texture2D tex = null;
    if (File.Exists(filePath))
    {
      byte[] fileData = File.ReadAllBytes(filePath);
      // LoadImage resizes the 2×2 texture to the decoded image; null is returned when no file
      // exists at the path.
      tex = new Texture2D(2, 2);
      tex.LoadImage(fileData);
    }
    return tex;
  }

}
