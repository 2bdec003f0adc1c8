// Stand-in for the ex2D sprite plug-in's exSpriteAnimState (outside code, not in this project): the
// play position of the clip an exSpriteAnimation is playing.

[System.Serializable]
public class exSpriteAnimState
{
    public exSpriteAnimClip clip;
    /// <summary>
    /// Seconds since the clip started; may be set to jump (events skipped over are not sent).
    /// </summary>
    public float time;

    public exSpriteAnimState()
    {
    }

    public exSpriteAnimState(exSpriteAnimClip clip)
    {
        this.clip = clip;
    }
}
