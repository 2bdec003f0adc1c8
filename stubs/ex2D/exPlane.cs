// Stand-in for the ex2D sprite plug-in's exPlane, the base of its sprites (outside code, not in this
// project). A plain stand-in: it keeps the plane's size and draws nothing.
using UnityEngine;

/// <summary>
/// A width x height rectangle centred on its object and moved by offset, in the object's local space.
/// </summary>
public class exPlane : MonoBehaviour
{
    public float width = 1.0f;
    public float height = 1.0f;
    public Vector2 offset = Vector2.zero;

    /// <summary>
    /// The plane's rect in local space: centred on the object, moved by offset.
    /// </summary>
    public virtual Rect boundingRect
    {
        get
        {
            return new Rect(offset.x - width * 0.5f, offset.y - height * 0.5f, width, height);
        }
    }
}
