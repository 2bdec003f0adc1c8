// Stand-in for the ex2D sprite plug-in's exSpriteFont (outside code, not in this project): a line of
// bitmap-font text with a vertical colour gradient. Nothing is drawn; text is what would be.
using UnityEngine;

public class exSpriteFont : exSpriteBase
{
    public string text = "";
    /// <summary>
    /// The colour at the top of the letters.
    /// </summary>
    public Color topColor = Color.white;
    /// <summary>
    /// The colour at the bottom of the letters.
    /// </summary>
    public Color botColor = Color.white;
}
