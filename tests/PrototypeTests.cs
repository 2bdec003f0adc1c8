/*
 * Drives the prototype kick scene through a test harness and checks the components it uses on
 * their own. `Start` loads the scene and plays scripted input. `game.Do` and `game.Play` run
 * further commands, and `EngineDriver.Step` advances single frames. Objects are checked through
 * `Session.Find` and the screen lines that `OnScreen` and `Session.Screen` report. The kick,
 * flight, sound and reload tests depend on the order of commands in their scripts. The Button,
 * AspectKeeper, pool, dictionary and PNG tests build their own objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The prototype kick scene ("Scene") and the parts made for other code.</summary>
public class PrototypeTests : GameTest
{
    // From the arrow's centre 72 up: the drag starts a step (7.2) in, so the arrow tilts 64.8.
    const string TiltUp = "drag 80 -460 80 -388";

    /// <summary>
    /// The actor is looked up again on every call, not cached, so each read sees its current body
    /// after any reload.
    /// </summary>
    static Rigidbody Actor() { return Session.Find("actor").GetComponent<Rigidbody>(); }
    static bool Shown(string name) { return OnScreen("sprite " + name + " "); }
    string Score() { return Session.Find("scoreTxt").GetComponent<exSpriteFont>().text; }

    /// <summary>Steps frames until the actor's body is (or is no longer) kinematic.</summary>
    static void StepUntilKinematic(bool kinematic)
    {
        // The 90-frame cap makes a state that never arrives fail at the assert below instead of
        // looping forever.
        for (int i = 0; i < 90 && Actor().isKinematic != kinematic; i++) EngineDriver.Step();
        Assert.Equal(kinematic, Actor().isKinematic);
    }

    [Fact]
    public void LegKicksTheActorAlongTheArrowsTilt()
    {
        Start("Scene", false, TiltUp);
        Transform arrow = Session.Find("strelka").transform;
        // The third argument is xUnit's precision in decimal places, so the angle is compared to
        // one decimal.
        Assert.Equal(64.8f, arrow.eulerAngles.z, 1);

        // Dragged further: past 70 the arrow keeps its last angle below it.
        game.Do("drag 80 -460 80 -360");
        Assert.Equal(60f, arrow.eulerAngles.z, 1);

        // A press that leaves the leg keeps no tint; a release on it of a press begun elsewhere is no kick.
        ButtonSprite noga = Session.Find("noga").GetComponent<ButtonSprite>();
        // A half tint makes any leftover press colour visible, so the white check below proves the
        // tint was cleared.
        noga.pressColor = 0.5f;
        game.Do("drag 250 -460 400 -300");
        Assert.Equal(Color.white, noga.sprite.color);
        game.Do("drag 150 -460 250 -460");
        Assert.Equal(0f, Actor().velocity.x);

        game.Do("click noga");
        // The arrow was last left at 60 degrees, so the kick of 400 gives 400·cos 60° = 200 along
        // x.
        Assert.Equal(200f, Actor().velocity.x, 1);
        // 400·sin 30° is 200, so y must lie between 190 and 200, allowing up to 10 less than the
        // full value.
        Assert.InRange(Actor().velocity.y, 400 * Mathf.Sin(30 * Mathf.Deg2Rad) - 10, 400 * Mathf.Sin(30 * Mathf.Deg2Rad));
    }

    [Fact]
    public void InFlightTheActorHitsTheWallTakesThePrizesAndFlips()
    {
        Start("Scene", false, TiltUp, "click noga", "wait 0.5");
        Assert.Equal(1, Count("sound block"));
        Assert.Equal(2, Count("sound prize"));
        Assert.Equal("30", Score());
        Assert.False(Shown("prize1") || Shown("prize2"));

        // The flip holds the body kinematic while the actor_90 sprite shows; its velocity and
        // height are read at that point.
        StepUntilKinematic(true);
        Vector3 saved = Actor().velocity;
        float y = Actor().transform.position.y;
        Assert.True(saved.y < 0);
        Assert.Contains(Session.Screen(), l => l.StartsWith("sprite actor actor_90 "));

        StepUntilKinematic(false);
        // Once the flip ends, the body resumes with exactly the velocity and height it had when
        // frozen.
        Assert.Equal(saved, Actor().velocity);
        Assert.Equal(y, Actor().transform.position.y);
        game.Do("wait 2");
        // After two seconds the actor rests at -370, the same height that reload restores below.
        Assert.Equal(-370f, Actor().transform.position.y, 1);
    }

    [Fact]
    public void LowKickRisesLessThan50PastTheWallHitAndDoesNotFlip()
    {
        // 40.5 degrees: the actor meets the wall and rises about 20 more before it falls.
        Start("Scene", false, "drag 80 -460 80 -415", "click noga");
        // Sixty single frames with no kinematic state means the low kick never started a flip.
        for (int i = 0; i < 60; i++)
        {
            EngineDriver.Step();
            Assert.False(Actor().isKinematic);
        }
        Assert.Equal(1, Count("sound block"));
    }

    [Fact]
    public void BlockSoundsAtMostOncePerSoundTime()
    {
        // A flat kick slides the actor into the wall in a quarter of a second.
        Start("Scene", false, "click noga", "wait 0.5", "click reload", "click noga", "wait 0.5");
        Assert.Equal(1, Count("sound block"));
        // Within the first script the second wall hit comes about half a second after the first
        // and stays silent; after the extra second the third hit sounds again.
        game.Play("wait 1", "click reload", "click noga", "wait 0.5");
        Assert.Equal(2, Count("sound block"));
    }

    [Fact]
    public void ReloadPutsTheActorBackShowsThePrizesAndZeroesTheScore()
    {
        Start("Scene", false, TiltUp, "click noga", "wait 3", "click reload");
        Assert.Contains("sprite actor actor at -300 -370", Session.Screen());
        Assert.True(Shown("prize1") && Shown("prize2"));
        Assert.Equal("0", Score());
        Assert.Equal(Vector3.zero, Actor().velocity);
    }

    [Fact]
    public void ButtonSwitchesSpritesAndRaisesItsEvents()
    {
        Start("Scene");
        GameObject go = Kit.Sprite("btn", null, 0, 300, 100, 50).gameObject;
        exSprite Look(string name)
        {
            exSprite s = Kit.Sprite(name, go.transform, 0, 0, 100, 50);
            s.enabled = false;
            return s;
        }
        // The over, pressed and disabled looks start disabled, so only "btn" shows until the
        // button switches them.
        Button button = go.AddComponent<Button>();
        button.overSprite = Look("over");
        button.pressedSprite = Look("pressed");
        button.disabledSprite = Look("disabled");
        List<string> events = new List<string>();
        button.OnMouseEnter += b => events.Add("enter");
        button.OnPress += b => events.Add("press");
        button.OnRelease += b => events.Add("release");
        button.OnMouseExit += b => events.Add("exit");

        // A tap at the button's centre raises enter, press and release in that order and leaves
        // the over look shown.
        game.Do("tap 0 300");
        Assert.Equal("enter press release", string.Join(" ", events));
        Assert.True(Shown("over") && !Shown("pressed") && !Shown("btn"));
        game.Do("tap 0 0");
        Assert.Equal("enter press release exit", string.Join(" ", events));
        Assert.True(Shown("btn") && !Shown("over"));

        // Pressed over it (the pressed sprite), released outside: no release.
        Vector2 on = new Vector2(384, 812), off = new Vector2(384, 512);
        // The mouse moves on, presses, drags off while held and lets go, so the button sees a
        // press but no release.
        foreach ((Vector2 at, bool held) in new[] { (on, false), (on, true), (off, true), (off, false) })
        {
            EngineDriver.SetMouse(at, held);
            EngineDriver.Step();
            if (at == on && held) Assert.True(Shown("pressed") && !Shown("btn"));
        }
        Assert.Equal("enter press release exit enter press", string.Join(" ", events));
        Assert.True(Shown("btn") && !Shown("pressed"));

        // While disabled, the tap raises no event, so the count stays at the six already logged.
        button.disabled = true;
        game.Do("tap 0 300");
        Assert.Equal(6, events.Count);
        Assert.True(Shown("disabled") && !Shown("btn") && !Shown("over"));
    }

    [Fact]
    public void AspectKeeperSizesTheCameraForTheScreen()
    {
        Start("Scene");
        Screen.width = 1080;
        Screen.height = 1920;
        AspectKeeper keeper = new GameObject("aspect").AddComponent<AspectKeeper>();
        // Adding the component sizes the camera at once: 1920·768/1080/2 ≈ 682.7 gives 682. A new
        // screen size needs an explicit AdjustCameraAspect call, here 1024/2 = 512.
        Assert.Equal(682, Camera.main.orthographicSize);
        Screen.width = 768;
        Screen.height = 1024;
        keeper.AdjustCameraAspect();
        Assert.Equal(512, Camera.main.orthographicSize);
    }

    [Fact]
    public void PoolsHandOutTheLastReturnedFirstAndGrowWhenEmpty()
    {
        DynamicPool<List<int>> pool = new DynamicPool<List<int>>(1);
        List<string> events = new List<string>();
        pool.onRequestedItem += i => events.Add("request");
        pool.onReturnedItem += i => events.Add("return");
        // The pool starts with one item, so the second request makes a new one.
        List<int> a = pool.Request(), b = pool.Request();
        Assert.NotSame(a, b);
        pool.Return(a);
        pool.Return(b);
        Assert.Same(b, pool.Request());
        Assert.Equal("request request return return request", string.Join(" ", events));

        // The GameObject pool needs a loaded scene for its prefab instances.
        Start("Scene");
        DynamicGameObjectPool objects = new DynamicGameObjectPool(Kit.Prefab("bullet"), 1);
        objects.onRequestedItem += o => events.Add("request");
        objects.onReturnedItem += o => events.Add("return");
        GameObject first = objects.Request(), second = objects.Request();
        Assert.True(first != second && second != null);
        objects.Return(second);
        objects.Return(first);
        Assert.Same(first, objects.Request());
        // Five events from the list pool plus two requests, two returns and one request here make
        // 10.
        Assert.Equal(10, events.Count);
    }

    [Fact]
    public void MultiKeyDictionaryAddsAnInnerOneOnlyWhenReadByOneKey()
    {
        MultiKeyDictionary<string, int, string> dict = new MultiKeyDictionary<string, int, string>();
        Assert.False(dict.ContainsKey("a", 1));
        Assert.Empty(dict);
        // Reading by one key yields an empty inner dictionary, which the next line writes through.
        Assert.Empty(dict["a"]);
        dict["a"][1] = "x";
        Assert.True(dict.ContainsKey("a", 1));
        Assert.Single(dict);
    }

    [Fact]
    public void LoadPNGGivesThePicturesSizeOrNullForAMissingFile()
    {
        // A 3x2 red PNG.
        string path = Path.Combine(Path.GetTempPath(), "proto-test-" + Environment.ProcessId + ".png");
        File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR42mP4z8AAQQxwFgBB0gX7b/EWxwAAAABJRU5ErkJggg=="));
        Texture2D tex = ChangeLogo.LoadPNG(path);
        // The file is deleted before the asserts, so a failing check leaves nothing behind and the
        // last call reads a missing path.
        File.Delete(path);
        Assert.Equal(3, tex.width);
        Assert.Equal(2, tex.height);
        Assert.Null(ChangeLogo.LoadPNG(path));
    }
}
