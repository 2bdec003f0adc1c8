// Stand-in for the ex2D sprite plug-in's exSpriteBase (outside code, not in this project): the scale and
// flip shared by sprites and sprite fonts.
using UnityEngine;

public class exSpriteBase : exPlane
{
    /// <summary>
    /// The sprite's own scale, apart from the transform's; a negative x is a horizontal flip.
    /// </summary>
    public Vector2 scale = Vector2.one;

    /// <summary>
    /// The plane's local rect with the sprite's scale applied (a flip does not turn it inside out).
    /// </summary>
    public override Rect boundingRect
    {
        get
        {
            float w = width * Mathf.Abs(scale.x);
            float h = height * Mathf.Abs(scale.y);
            return new Rect(offset.x - w * 0.5f, offset.y - h * 0.5f, w, h);
        }
    }

    /// <summary>
    /// Mirrors the sprite horizontally by negating scale.x.
    /// </summary>
    public void HFlip()
    {
        scale.x = -scale.x;
    }

    /// <summary>
    /// Rebuilds the mesh after a change of size; there is no mesh here, the fields are read as they are.
    /// </summary>
    public void Commit()
    {
    }
}
