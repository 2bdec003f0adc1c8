// The engine's part: building blocks for the scene set-ups (what a scene file would hold). Sounds,
// textures and atlas frames are named blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Kit
{
    static readonly Dictionary<string, exAtlas> atlases = new Dictionary<string, exAtlas>();
    static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
    static readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

    static Kit()
    {
        EngineDriver.Resetting += () =>
        {
            atlases.Clear();
            clips.Clear();
            textures.Clear();
        };
    }

    /// <summary>An empty object at a local position under parent (null: a root).</summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>A prefab (inert until instantiated) and its root.</summary>
    public static GameObject Prefab(string name)
    {
        return EngineDriver.Prefab(name);
    }

    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    /// <summary>An atlas of named blank frames, one per name (shared by name).</summary>
    public static exAtlas Atlas(string name, params string[] frames)
    {
        if (!atlases.TryGetValue(name, out exAtlas atlas))
            atlases[name] = atlas = new exAtlas(name, frames);
        return atlas;
    }

    /// <summary>A blank sound placeholder of that name.</summary>
    public static AudioClip Clip(string name, float length = 1)
    {
        if (!clips.TryGetValue(name, out AudioClip clip))
            clips[name] = clip = new AudioClip(name, length);
        return clip;
    }

    /// <summary>A blank texture placeholder of that name.</summary>
    public static Texture2D Tex(string name)
    {
        if (!textures.TryGetValue(name, out Texture2D tex))
            textures[name] = tex = new Texture2D(2, 2) { name = name };
        return tex;
    }

    /// <summary>A sprite object showing frame of atlas (the frame is added to a new atlas when needed).</summary>
    public static exSprite Sprite(string name, Transform parent, float x, float y, float w, float h, string frame = null, exAtlas atlas = null)
    {
        GameObject go = Obj(name, parent, x, y);
        exSprite s = go.AddComponent<exSprite>();
        s.width = w;
        s.height = h;
        s.atlas = atlas ?? Atlas(name, frame ?? name);
        s.index = s.atlas.GetIndexByName(frame ?? name);
        return s;
    }

    /// <summary>A line of text.</summary>
    public static exSpriteFont Text(string name, Transform parent, float x, float y, string text = "", float w = 200, float h = 40)
    {
        GameObject go = Obj(name, parent, x, y);
        exSpriteFont f = go.AddComponent<exSpriteFont>();
        f.text = text;
        f.width = w;
        f.height = h;
        return f;
    }

    /// <summary>A box collider sized to w x h (a trigger when asked).</summary>
    public static BoxCollider Box(GameObject go, float w, float h, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(w, h, 10);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>The orthographic main camera at x, y (size 512: the 768x1024 screen in world units).</summary>
    public static Camera Camera(float x = 0, float y = 0)
    {
        GameObject go = Obj("Main Camera", null, x, y, -100);
        go.tag = "MainCamera";
        Camera cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 512;
        return cam;
    }

    /// <summary>A SimpleButton sprite with its normal frame and an optional over/press frame.</summary>
    public static T Button<T>(string name, Transform parent, float x, float y, float w = 160, float h = 80, exAtlas atlas = null, string frame = null) where T : SimpleButton
    {
        exSprite s = Sprite(name, parent, x, y, w, h, frame ?? name, atlas);
        return s.gameObject.AddComponent<T>();
    }

    /// <summary>The loading screen a scene shows in front of the camera while the next scene loads.</summary>
    public static GameObject Loader()
    {
        GameObject loader = Prefab("loaderPrefab");
        Sprite("loading", loader.transform, 0, 0, 768, 1024);
        return loader;
    }

    /// <summary>A picture of text (a dialog's textImg) whose texture is swapped for the localized one of its name.</summary>
    public static exSprite TextImage(string name, Transform parent)
    {
        exSprite s = Sprite(name, parent, 0, 80, 500, 200);
        s.gameObject.AddComponent<MeshRenderer>().sharedMaterial.mainTexture = Tex(name);
        return s;
    }

    /// <summary>What every scene holds: the sound manager and the achievement manager (duplicates
    /// remove themselves).</summary>
    public static void Common()
    {
        GameObject sound = Obj("SoundManager");
        sound.AddComponent<AudioSource>();
        SoundManager sm = sound.AddComponent<SoundManager>();
        sm.victory = Clip("victory", 2);
        sm.fail = Clip("fail", 2);

        GameObject ach = Obj("AchievementManager");
        AchievementManager am = ach.AddComponent<AchievementManager>();
        am.storeKey = "achieves";
        am.achievements = Achievements.All();
    }
}
