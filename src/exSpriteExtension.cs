using UnityEngine;

/// <summary>
/// World-space hit tests and alpha for ex2D sprites.
/// </summary>
public static class exSpriteExtension
{
    /// <summary>
    /// The sprite's bounding rect moved to its world position; rotation and the parents' scale are
    /// not taken into account.
    /// </summary>
    public static Rect GetWorldRect(this exSprite sprite)
    {
        Rect rect = sprite.boundingRect;
        Vector3 pos = sprite.transform.position;
        return new Rect(rect.x + pos.x, rect.y + pos.y, rect.width, rect.height);
    }

    public static bool IsBoundHit(this exSprite sprite, Vector2 worldPoint)
    {
        return sprite.GetWorldRect().Contains(worldPoint);
    }

    /// <summary>
    /// Changes only the alpha of the sprite's color.
    /// </summary>
    public static void setAlpha(this exSprite sprite, float alpha)
    {
        Color color = sprite.color;
        color.a = alpha;
        sprite.color = color;
    }
}
