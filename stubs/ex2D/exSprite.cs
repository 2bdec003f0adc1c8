// Stand-in for the ex2D sprite plug-in's exSprite (outside code, not in this project): a frame of an
// atlas, tinted by color. Nothing is drawn; frameName tells which frame would be.
using UnityEngine;

public class exSprite : exSpriteBase
{
    public exAtlas atlas;
    /// <summary>
    /// The frame's index in the atlas; -1 (an unknown name) shows nothing.
    /// </summary>
    public int index = -1;
    public Color color = Color.white;

    /// <summary>
    /// The name of the frame shown, or null when there is none.
    /// </summary>
    public string frameName
    {
        get
        {
            return atlas == null ? null : atlas.GetNameByIndex(index);
        }
    }

    /// <summary>
    /// Shows frame index of atlas. The real one may also fit the sprite to the frame's size
    /// (resize); frames have no size here, so width and height stay as they are.
    /// </summary>
    public void SetSprite(exAtlas atlas, int index, bool resize = true)
    {
        this.atlas = atlas;
        this.index = index;
    }
}
