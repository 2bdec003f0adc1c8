// The engine's part: the generic level set-up, what each level scene file would hold (every level
// index up to countLevels): the camera, the Level, the scene's background, floor and borders, the
// aiming arrow, three bugs on pedestals, blocks of each kind, prizes, the hand hint, decor and the log
// viewer. The HUD and its dialogs are in LevelSetupGui.cs. World units are screen pixels; the level
// runs from the floor (y 0) up to y 2000, the bugs stand near the top.
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public static partial class LevelSetup
{
    const float Top = 2000;

    /// <summary>Lowest scores for places 3, 2 and 1 of that level: they grow with the level number.</summary>
    static int[] PlaceScores(int level)
    {
        int place3 = 40 + level;
        return new[] { place3, place3 + 40, place3 + 90 };
    }

    public static void Build(int level)
    {
        // Bugs fall about 2000 units in a few seconds.
        Physics.gravity = new Vector3(0, -600, 0);
        Kit.Common();

        Camera cam = Kit.Camera(0, Top - 512);
        cam.gameObject.AddComponent<AspectKeeper>();
        CameraSlider slider = Kit.Add<CameraSlider>(cam.gameObject, s =>
        {
            s.speed = 3;
            s.maxDelta = 300;
        });

        // The HUD first: its pook counter must have started before the level sets it.
        LevelGUI gui = Gui(cam.transform);
        LevelScene scene = Scene();
        FireArrow arrow = Arrow();

        int[] places = PlaceScores(level);
        Kit.Add<Level>(Kit.Obj("Level"), l =>
        {
            l.loaderPrefab = Kit.Loader();
            l.arrow = arrow;
            l.gui = gui;
            l.levelScene = scene;
            l.cameraSlider = slider;
            l.place3Score = places[0];
            l.place2Score = places[1];
            l.place1Score = places[2];
        });

        Bug("Red", 1, -260, 1700, false);
        Bug("Green", 2, 0, 1800, false);
        Bug("Blue", 3, 260, 1700, true);
        Blocks();

        Kit.Add<Hand>(Kit.Sprite("hand", null, -150, 1560, 80, 100).gameObject, h => h.shiftY = -150);
        Decor("cloud1", -250, 1850, 0.2f);
        Decor("cloud2", 200, 1300, -1);
        Decor("grass", 0, 70, 0);

        GameObject reporter = Kit.Obj("Reporter");
        reporter.AddComponent<Reporter>();
        reporter.AddComponent<ReporterGUI>();
    }

    static LevelScene Scene()
    {
        GameObject go = Kit.Obj("LevelScene");
        // The borders keep the bugs over the floor; the bottom one is where a fall ends.
        BoxCollider top = Border("topCollider", go, "Border", 0, Top, 768, 40);
        BoxCollider bottom = Border("bottomCollider", go, "BottomBorder", 0, 0, 768, 100);
        Border("leftWall", go, "Border", -404, Top / 2, 40, Top + 200);
        Border("rightWall", go, "Border", 404, Top / 2, 40, Top + 200);
        return Kit.Add<LevelScene>(go, s =>
        {
            s.foneSprite = Kit.Sprite("fone", go.transform, 0, Top / 2 - 25, 768, Top + 50, "fone", null);
            s.floorSprite = Kit.Sprite("floor", go.transform, 0, 0, 768, 100);
            s.topColliderBox = top;
            s.bottomColliderBox = bottom;
            s.music = Kit.Clip("levelMusic", 60);
        });
    }

    static BoxCollider Border(string name, GameObject parent, string tag, float x, float y, float w, float h)
    {
        GameObject go = Kit.Obj(name, parent.transform, x, y);
        go.tag = tag;
        return Kit.Box(go, w, h);
    }

    static FireArrow Arrow()
    {
        GameObject go = Kit.Obj("arrow", null, 0, 0, -5);
        exSprite sprite = Kit.Sprite("arrowSprite", go.transform, 0, 0, 200, 40, "arrow");
        // The arrow starts at the bug and points along its local x.
        sprite.offset = new Vector2(100, 0);
        return Kit.Add<FireArrow>(go, a =>
        {
            a.arrowSprite = sprite;
            a.minAngle = 10;
            a.minDistFromFirstClick = 20;
            a.strengthRange = new Vector2(300, 1200);
        });
    }

    /// <summary>A bug on its pedestal: Bug_COLOUR with a child Sprite (animations and stunts), a
    /// shadow that becomes the stain when crushed, and two tracers.</summary>
    static Tarakan Bug(string colour, int id, float x, float y, bool infinityPook)
    {
        GameObject pedestal = Kit.Sprite("pedestal" + id, null, x, y - 75, 60, 20, "pedestal").gameObject;
        pedestal.tag = "Pedestal";
        Kit.Box(pedestal, 60, 20);

        string c = colour.ToLower();
        string[] frames = { "stay", "look", "fly", "salto1", "salto2", "spiral", "bump", "sit", "flap" };
        List<string> names = new List<string>();
        foreach (string f in frames) names.Add(c + "_" + f);
        names.AddRange(new[] { c + "_smash", "bug_pyatno", "shadow" });
        exAtlas atlas = Kit.Atlas("bugs_" + c, names.ToArray());

        GameObject go = Kit.Obj("Bug_" + colour, null, x, y);
        go.tag = "Tarakan";
        Kit.Box(go, 70, 70);
        Kit.Add<Rigidbody>(go, r => r.isKinematic = true);
        exSprite body = Kit.Sprite("Sprite", go.transform, 0, 0, 80, 80, c + "_stay", atlas);
        Kit.Add<exSpriteAnimation>(body.gameObject, a =>
        {
            a.animations = Clips(c);
            a.defaultAnimation = a.animations[0];
        });
        Kit.Add<StuntController>(body.gameObject, s => s.stayAnimStartSpread = 1);
        Kit.Sprite("Stain", go.transform, 0, -38, 70, 12, "shadow", atlas);

        GameObject deadPS = Kit.Prefab("deadPS");
        deadPS.AddComponent<ParticleEmitter>();
        return Kit.Add<Tarakan>(go, t =>
        {
            t.id = id;
            t.isInfinityPook = infinityPook;
            t.hitSound = Fx("hit");
            t.prizeSound = Fx("prize");
            t.deadSound = Fx("dead");
            t.gladSound = Fx("glad");
            t.deadPS = deadPS;
            t.deadPSOffset = new Vector3(0, -20, 0);
            t.tracePS = Kit.Add<ParticleEmitter>(Kit.Obj("trace", go.transform), p => p.emit = false);
            t.tracePookPS = Kit.Add<ParticleEmitter>(Kit.Obj("tracePook", go.transform), p => p.emit = false);
        });
    }

    /// <summary>The bug's clips, the first (Stay) its default. Their events are the only callers of
    /// the stunt controller's OnEndStayAnim, OnAnimScore, OnAnimEndToFlight and PlayAnimSound.</summary>
    static List<exSpriteAnimClip> Clips(string c)
    {
        AudioClip salto = Fx("salto"), bump = Fx("bump");
        return new List<exSpriteAnimClip>
        {
            new exSpriteAnimClip("Stay", 2).AddFrame(0, c + "_stay")
                .AddEvent(1, "OnEndStayAnim", false).AddEvent(2, "OnEndStayAnim", true),
            new exSpriteAnimClip("Look", 1, true).AddFrame(0, c + "_look"),
            new exSpriteAnimClip("Stunt1", 0.5f, true).AddFrame(0, c + "_fly"),
            Stunt("Stunt2a", 0.6f, c + "_salto1", salto),
            Stunt("Stunt2b", 0.6f, c + "_salto2", salto),
            Stunt("Stunt3", 0.8f, c + "_spiral", null),
            Stunt("Stunt4", 0.5f, c + "_bump", bump),
            new exSpriteAnimClip("Stunt5", 1, true).AddFrame(0, c + "_sit"),
            new exSpriteAnimClip("Flap", 0.4f, true).AddFrame(0, c + "_flap"),
        };
    }

    /// <summary>A stunt clip: its sound at the start, the stunt score halfway, back to flight at the end.</summary>
    static exSpriteAnimClip Stunt(string name, float length, string frame, AudioClip sound)
    {
        exSpriteAnimClip clip = new exSpriteAnimClip(name, length).AddFrame(0, frame)
            .AddEvent(length / 2, "OnAnimScore").AddEvent(length, "OnAnimEndToFlight");
        return sound == null ? clip : clip.AddEvent(0, "PlayAnimSound", sound);
    }

    /// <summary>A short sound effect.</summary>
    static AudioClip Fx(string name)
    {
        return Kit.Clip(name, 0.3f);
    }

    static void Decor(string name, float x, float y, float offset)
    {
        GameObject go = Kit.Sprite(name, null, x, y, 200, 80).gameObject;
        Kit.Add<Animation>(go, a => a.clip = new AnimationClip(name + "_idle", 3));
        Kit.Add<DefaultAnimationOffset>(go, d =>
        {
            d.offsetK1 = offset;
            d.speedSpread = new Vector2(0.8f, 1.2f);
        });
    }

    static T Block<T>(string name, Transform parent, float x, float y, float w, float h) where T : Block
    {
        exSprite sprite = Kit.Sprite(name, parent, x, y, w, h);
        sprite.gameObject.tag = "Block";
        Kit.Box(sprite.gameObject, w, h);
        return Kit.Add<T>(sprite.gameObject, b => b.sound = Fx("blockHit"));
    }

    static GameObject Prize(string name, float x, float y, int score, int pooks = 0)
    {
        GameObject go = Kit.Obj(name, null, x, y);
        go.tag = "Prize";
        Kit.Box(go, 50, 50, true);
        Prize prize = pooks > 0 ? Kit.Add<PookPrize>(go, p => p.countPook = pooks) : go.AddComponent<Prize>();
        prize.score = score;
        prize.sound = Fx(pooks > 0 ? "pookPrize" : "coin");
        // The coin turns about its upright axis.
        Kit.Sprite(name + "Sprite", go.transform, 0, 0, 50, 50, pooks > 0 ? "pookBean" : "coin").gameObject.AddComponent<Rotate>();
        return go;
    }

    static void Blocks()
    {
        Block moving = Block<Block>("movingBlock", null, -200, 1350, 160, 40);
        moving.moveOffset = new Vector2(200, 0);
        moving.timeForMove = 2;
        moving.moveType = EaseType.EaseInOutSine;

        Block swinging = Block<Block>("swingBlock", null, 200, 1050, 200, 30);
        swinging.rotateAngle = 30;
        swinging.timeForRotation = 1.5f;
        swinging.rotationType = EaseType.EaseInOutSine;

        // A windmill: the rotator turns the holder, its blades are blocks.
        GameObject mill = Kit.Obj("rotator", null, 0, 1150);
        Kit.Add<BlockRotator>(mill, r => r.rotateSpeed = 45);
        Block<Block>("blade", mill.transform, 0, 0, 240, 24);

        // The breaking block shakes and hides its holder.
        GameObject holder = Kit.Obj("breakHolder", null, -120, 800);
        BlockBreak breaking = Block<BlockBreak>("breakBlock", holder.transform, 0, 0, 200, 40);
        breaking.destroyPS = Kit.Prefab("breakPS");
        breaking.soundBreak = Fx("break");

        GameObject slider = Kit.Obj("slider", null, 150, 600);
        Kit.Add<BlockSlider>(slider, s =>
        {
            s.slideOffset = new Vector2(-150, 0);
            s.speed = 100;
            s.easyType = EaseType.Linear;
        });
        Block<Block>("sliderBlock", slider.transform, 0, 0, 160, 30);

        // The trigger swaps a gate for a bridge and the prizes above them.
        GameObject gate = Block<Block>("gate", null, 120, 300, 30, 200).gameObject;
        GameObject bridge = Block<Block>("bridge", null, 220, 250, 200, 30).gameObject;
        BlockTrigger trigger = Block<BlockTrigger>("triggerBlock", null, -220, 400, 120, 40);
        trigger.sprite = trigger.GetComponent<exSprite>();
        trigger.sprite.atlas = Kit.Atlas("trigger", "triggerBlock", "trigger_on");
        trigger.switchImg = Kit.Tex("trigger_on");
        trigger.timeSwitchDisable = 1;
        trigger.switchOnObj = new[] { gate };
        trigger.switchOffObject = new[] { bridge };
        trigger.switchOnPrizes = new[] { Prize("gatePrize", 120, 450, 25) };
        trigger.switchOffPrizes = new[] { Prize("bridgePrize", 220, 330, 25) };

        Prize("prize1", -260, 1500, 10);
        Prize("prize2", -100, 1200, 10);
        Prize("prize3", 250, 900, 10);
        Prize("prize4", 0, 500, 10);
        Prize("pookPrize", -300, 1000, 10, 2);
    }
}
