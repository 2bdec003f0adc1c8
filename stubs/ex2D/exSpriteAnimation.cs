// Stand-in for the ex2D sprite plug-in's exSpriteAnimation (outside code, not in this project): plays
// exSpriteAnimClips on the exSprite of its object, advancing by Time.deltaTime in Update, switching the
// sprite's frame and sending the clips' events to the object.
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimation : MonoBehaviour
{
    public exSpriteAnimClip defaultAnimation;
    public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();
    /// <summary>
    /// Plays defaultAnimation on Awake.
    /// </summary>
    public bool playAutomatically = true;

    [SerializeField]
    exSpriteAnimState curAnimation;

    void Awake()
    {
        if (playAutomatically && defaultAnimation != null && curAnimation == null)
            PlayDefault();
    }

    /// <summary>
    /// Plays the clip of that name in animations from its start.
    /// </summary>
    public void Play(string name)
    {
        exSpriteAnimClip clip = animations.Find(c => c != null && c.name == name);
        if (clip == null)
        {
            Debug.LogWarning("exSpriteAnimation: no animation " + name + " on " + gameObject.name);
            return;
        }
        Begin(clip);
    }

    /// <summary>
    /// Plays defaultAnimation from its start.
    /// </summary>
    public void PlayDefault()
    {
        if (defaultAnimation != null)
            Begin(defaultAnimation);
    }

    public void Stop()
    {
        curAnimation = null;
    }

    /// <summary>
    /// The state of the clip playing, or null when none is.
    /// </summary>
    public exSpriteAnimState GetCurrentAnimation()
    {
        if (curAnimation != null && curAnimation.clip == null)
            curAnimation = null;
        return curAnimation;
    }

    void Begin(exSpriteAnimClip clip)
    {
        curAnimation = new exSpriteAnimState(clip);
        ShowFrame(clip, 0.0f);
    }

    void Update()
    {
        exSpriteAnimState state = GetCurrentAnimation();
        if (state == null)
            return;

        exSpriteAnimClip clip = state.clip;
        float from = state.time;
        state.time += Time.deltaTime;

        if (state.time < clip.length)
        {
            ShowFrame(clip, state.time);
            SendEvents(state, from, state.time, false);
        }
        else if (clip.loop && clip.length > 0.0f)
        {
            float to = state.time % clip.length;
            state.time = to;
            ShowFrame(clip, to);
            if (SendEvents(state, from, clip.length, false))
                SendEvents(state, 0.0f, to, false);
        }
        else
        {
            // A clip that does not loop stops on its last frame, after the events up to its end.
            state.time = clip.length;
            ShowFrame(clip, clip.length);
            if (SendEvents(state, from, clip.length, true))
                curAnimation = null;
        }
    }

    /// <summary>
    /// Sends the events from time from (included) to time to (included only when toIncluded), in
    /// time order. False when an event started another clip or stopped this one.
    /// </summary>
    bool SendEvents(exSpriteAnimState state, float from, float to, bool toIncluded)
    {
        List<exSpriteAnimClip.EventInfo> events = new List<exSpriteAnimClip.EventInfo>(state.clip.eventInfos);
        events.Sort((a, b) => a.time.CompareTo(b.time));
        foreach (exSpriteAnimClip.EventInfo e in events)
        {
            if (e.time < from || e.time > to || (e.time == to && !toIncluded))
                continue;
            gameObject.SendMessage(e.methodName, e.param, e.msgOptions);
            if (curAnimation != state || this == null)
                return false;
        }
        return true;
    }

    void ShowFrame(exSpriteAnimClip clip, float time)
    {
        string frameName = clip.GetFrameNameAt(time);
        exSprite sprite = GetComponent<exSprite>();
        if (frameName == null || sprite == null || sprite.atlas == null)
            return;
        sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(frameName), false);
    }
}
