using UnityEngine;
using Holoville.HOTween;

public class PookPrize : Prize
{
    public int countPook;

    public EaseType pookMoveType;
    public float pookMoveTime;
    public Vector3 pookScale;
    exSprite pookIcon;

    /// <summary>
    /// Adds pooks on top of the normal prize handling done in the base class.
    /// </summary>
    protected override void OnCatch()
    {
        base.OnCatch();
        // Пуки передаются в уровень - он сам отвечает за них. Их никуда летать не нужно
        Level.instance.OnTakePooks(transform.position, countPook);
    }
}
