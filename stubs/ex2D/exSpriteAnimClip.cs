// Stand-in for the ex2D sprite plug-in's exSpriteAnimClip (outside code, not in this project): an
// animation asset of a length, the frames it shows and the events it sends to its object.
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimClip : ScriptableObject
{
    /// <summary>
    /// From time on, the sprite shows the frame of that name (in the sprite's own atlas).
    /// </summary>
    [System.Serializable]
    public class FrameInfo
    {
        public float time;
        public string frameName;
    }

    /// <summary>
    /// When play time passes time, methodName is sent to the clip's object with param (null: none).
    /// </summary>
    [System.Serializable]
    public class EventInfo
    {
        public float time;
        public string methodName;
        public object param;
        public SendMessageOptions msgOptions = SendMessageOptions.RequireReceiver;
    }

    public float length = 1.0f;
    /// <summary>
    /// A looping clip starts again at its end; any other one stops there, on its last frame.
    /// </summary>
    public bool loop = false;
    public List<FrameInfo> frameInfos = new List<FrameInfo>();
    public List<EventInfo> eventInfos = new List<EventInfo>();

    public exSpriteAnimClip(string name, float length, bool loop = false)
    {
        this.name = name;
        this.length = length;
        this.loop = loop;
    }

    public exSpriteAnimClip AddFrame(float time, string frameName)
    {
        frameInfos.Add(new FrameInfo { time = time, frameName = frameName });
        return this;
    }

    public exSpriteAnimClip AddEvent(float time, string methodName, object param = null)
    {
        eventInfos.Add(new EventInfo { time = time, methodName = methodName, param = param });
        return this;
    }

    /// <summary>
    /// The name of the frame shown at time, or null when the clip has no frame by then.
    /// </summary>
    public string GetFrameNameAt(float time)
    {
        FrameInfo shown = null;
        foreach (FrameInfo frame in frameInfos)
        {
            if (frame.time <= time && (shown == null || frame.time >= shown.time))
                shown = frame;
        }
        return shown == null ? null : shown.frameName;
    }
}
