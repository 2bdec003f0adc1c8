/*
 * Drives Level1 and Level57 through the shared Session command player, then checks the level's
 * fields, the screen lines that look prints and the saved Profile. Begin loads a scene, seeds
 * Random and plays commands. Crush, Judge, Land and CrushAll are built on game.Play and game.Do,
 * so each throw is a drag away from a bug's screen position, followed by waits for the flight, the
 * jury and the next selection. The bugs come up as Red, Green, Blue, so a helper that throws a bug
 * by colour expects that bug to be the selected one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a level (the generic level set-up): aiming and throwing, the flight, pooks, crushing,
/// the jury, the result, the pause, achievements, the last level, the video offer and the blocks.
/// </summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// Read from Level.instance at each use, so after a second Begin in the same test it names the
    /// level loaded then.
    /// </summary>
    static Level L { get { return Level.instance; } }

    /// <summary>Starts at that level with a fixed random seed (a breaking block shakes at random),
    /// then plays the commands.</summary>
    void Begin(string scene, params string[] commands)
    {
        // Start gets no commands here, so the level is loaded but not stepped before the seed is
        // set. The breaking block's random shake then runs the same way every time, and the shake
        // assertions depend on that.
        Start(scene);
        Random.InitState(7);
        game.Play(commands);
    }

    /// <summary>Plays on for that long, keeping every screen line seen (with its position).</summary>
    List<string> Watch(float seconds)
    {
        List<string> seen = new List<string>();
        // Each 0.1 s step adds every look line, position included, so a window that moves shows up
        // as several distinct lines. Twelve seconds is about 120 steps; float addition may add one
        // more.
        for (float t = 0; t < seconds; t += 0.1f)
        {
            game.Do("wait 0.1");
            seen.AddRange(Session.Screen());
        }
        return seen;
    }

    /// <summary>A slow, nearly level throw of the bug, then a tap on it.</summary>
    void Crush(string colour)
    {
        Vector3 p = Session.Find("Bug_" + colour).transform.position;
        // The drag runs 140 toward the middle and 20 down. Bug_Red at (-260, 1700) is dragged to
        // (-120, 1680), and Bug_Blue at x 260 is dragged left to 120. The bug is thrown gently, so
        // the click that follows at once still finds it in flight.
        int x = (int)p.x, y = (int)p.y, dx = x > 100 ? -140 : 140;
        game.Play($"drag {x} {y} {x + dx} {y - 20}", "click Bug_" + colour);
    }

    /// <summary>Waits for the fall and the jury's marks, then taps the jury away.</summary>
    void Judge()
    {
        // The 5 s wait covers the fall and the three marks. The tap anywhere closes the jury
        // panel, and the 1.5 s wait lets the next bug be selected before the next throw.
        game.Play("wait 5", "tap 0 0", "wait 1.5");
    }

    /// <summary>Plays on until the bug in flight is down.</summary>
    void Land()
    {
        // Bounded at 300 steps of 0.1 s (30 s), so a bug that never settles ends the loop instead
        // of hanging. firedTarakan goes null once the flight is over.
        for (int i = 0; i < 300 && L.firedTarakan != null; i++)
            game.Do("wait 0.1");
    }

    /// <summary>All three bugs crushed: 150 points.</summary>
    void CrushAll()
    {
        // This matches the level's selection order. Each crush scores 50 once judged, so the total
        // is 150, which is past Level1's first-place threshold of 131.
        foreach (string c in new[] { "Red", "Green", "Blue" })
        {
            Crush(c);
            Judge();
        }
    }

    [Fact]
    public void TheFirstBugIsAimedAndThrownByADragAwayFromIt()
    {
        Begin("Level1");
        Assert.Equal("Bug_Red", L.selectedTarakan.name);
        // The first bug is selected on load, with the aiming arrow on it and the hand hint
        // showing.
        Assert.True(OnScreen("sprite arrowSprite arrow at -260 1700"));
        Assert.True(OnScreen("sprite hand hand"));

        // Any tap hides the hand. A drag of about 14 units from the bug does not throw it, so a
        // throw needs a longer pull.
        game.Play("tap 100 1300", "drag -260 1700 -250 1690");
        Assert.False(OnScreen("sprite hand"));
        Assert.Null(L.firedTarakan);

        float cameraY = Camera.main.transform.position.y;
        exSprite arrow = L.arrow.arrowSprite;
        Rigidbody bug = Session.Find("Bug_Red").GetComponent<Rigidbody>();
        // Up and to the right: the arrow stops at its upper limit, 10 degrees below level.
        game.Do("drag -260 1700 -60 1900");
        // The drag is 200 by 200, so the expected arrow scale is its length less 100, over 200:
        // (282.8 - 100) / 200 ≈ 0.91.
        Assert.Equal(350, arrow.transform.eulerAngles.z, 1);
        Assert.Equal((Mathf.Sqrt(80000) - 100) / 200, arrow.scale.x, 2);
        // Releasing the drag throws at once. The bug is now the one in flight, the arrow is gone,
        // and gravity is off for the first part of the flight.
        Assert.Equal("Bug_Red", L.firedTarakan.name);
        Assert.False(OnScreen("sprite arrowSprite"));
        Assert.False(bug.useGravity);
        Assert.True(bug.velocity.x > 900);

        // Gravity is back within 0.4 s of the throw.
        game.Do("wait 0.4");
        Assert.True(bug.useGravity);
        game.Do("wait 1.5");
        // By 1.9 s the camera has followed the falling bug: it is more than 100 below where it
        // started and within 300 of the bug.
        float y = Camera.main.transform.position.y;
        Assert.True(y < cameraY - 100 && Mathf.Abs(y - bug.position.y) <= 300);

        // A touch tap with no drag away from the next bug does not throw it.
        Land();
        Judge();
        Assert.Equal("Bug_Green", L.selectedTarakan.name);
        // Each phase is held for one engine step at the same point: a touch that begins and ends
        // with no movement, then no touch at all. Neither may count as a throw.
        foreach (TouchPhase? phase in new TouchPhase?[] { TouchPhase.Began, TouchPhase.Ended, null })
        {
            EngineDriver.SetTouch(new Vector2(100, 100), phase);
            EngineDriver.Step();
        }
        Assert.Null(L.firedTarakan);
    }

    [Fact]
    public void AFlightCollectsPrizesHitsBlocksAndScoresItsStunts()
    {
        // This path takes the coin prize, shows the spiral and bump frames and picks up pooks.
        // Watch keeps twelve seconds of screen lines because the +10 text and those frames are
        // only on screen for a moment.
        Begin("Level1", "drag -260 1700 -240 1420");
        List<string> seen = Watch(12);

        Assert.Equal(1, Count("sound coin"));
        // After the coin sound plays once, Find no longer sees prize2.
        Assert.Null(Session.Find("prize2"));
        Assert.Contains(seen, l => l.StartsWith("text addScoreText \"+10\""));
        Assert.Contains(seen, l => l.StartsWith("sprite Sprite red_spiral"));
        Assert.Contains(seen, l => l.StartsWith("sprite Sprite red_bump"));
        // One prize and four stunts.
        Assert.Equal(50, L.stats.scores);
        Assert.True(OnScreen("text scores \"50\""));

        // Two pooks are gained on this flight, each with its own sound. The big hit leaves a
        // cloned particle effect in the scene.
        Assert.Equal(2, Count("sound addPook"));
        Assert.Equal(2, L.curPookCounter);
        Assert.Contains(EngineDriver.Objects, g => g.name == "bigHitPS(Clone)");

        // 50 is past the third place's 41: its colour and the new-place effect.
        Assert.Equal(L.gui.placeTopColors[2], L.gui.scores.topColor);
        Assert.True(OnScreen("sprite newPlaceStar"));
        Assert.True(OnScreen("text place \"2: 81\""));
    }

    [Fact]
    public void PooksAreCountedSpentByATapAndEndlessForTheInfinityBug()
    {
        Begin("Level1");
        // With no pooks the pook icon is hidden.
        Assert.False(OnScreen("sprite pookIcon"));
        // To the left, through the pook prize (2 pooks).
        game.Do("drag -260 1700 -460 1680");
        // Waits at most 3 s for the prize's pooks to be counted.
        for (int i = 0; i < 30 && L.curPookCounter == 0; i++)
            game.Do("wait 0.1");
        Assert.True(OnScreen("text pookNumber \"x2\""));
        Rigidbody bug = L.firedTarakan.GetComponent<Rigidbody>();
        // The bug is falling before the tap. The tap is at x 300, away from the bug but at its
        // height, so it spends a pook instead of crushing the bug, and the bug rises again.
        Assert.True(bug.velocity.y < 0);
        game.Do("tap 300 " + (int)bug.position.y);
        Assert.Equal(1, L.curPookCounter);
        Assert.True(bug.velocity.y > 0);
        Assert.True(OnScreen("text pookNumber \"x1\""));
        Land();
        Judge();

        // The pook button opens its dialog while pooks are left.
        game.Do("click pookBtn");
        // The dialog pauses the level through L.disable until exitBtn closes it.
        Assert.True(OnScreen("sprite pookIntro"));
        Assert.True(L.disable);
        game.Do("click exitBtn");
        Assert.False(OnScreen("sprite pookIntro"));

        // The 0.3 s wait lets the second bug leave its start before the taps. Each tap at x -300
        // then spends one pook until none is left.
        game.Play("drag 0 1800 200 1780", "wait 0.3");
        bug = L.firedTarakan.GetComponent<Rigidbody>();
        while (L.curPookCounter > 0)
            game.Do("tap -300 " + (int)bug.position.y);
        Assert.False(OnScreen("sprite pookIcon"));
        // Once the pooks are spent, a further tap makes no new pookPS puff, so the count of clones
        // stays the same.
        int puffs = EngineDriver.Objects.Count(g => g.name == "pookPS(Clone)");
        game.Do("tap -300 " + (int)bug.position.y);
        Assert.Equal(puffs, EngineDriver.Objects.Count(g => g.name == "pookPS(Clone)"));
        Land();
        Judge();
        // With no pooks left, the pook button no longer opens its dialog.
        game.Do("click pookBtn");
        Assert.False(OnScreen("sprite pookIntro"));

        // The last bug's pooks never run out.
        game.Play("drag 260 1700 60 1650", "wait 0.3");
        // The infinity mark shows in place of the count for the last bug. Three taps each send it
        // up again while curPookCounter stays 0.
        Assert.True(OnScreen("sprite infinity"));
        bug = L.firedTarakan.GetComponent<Rigidbody>();
        for (int i = 0; i < 3; i++)
        {
            game.Do("wait 0.3");
            game.Do("tap 300 " + (int)bug.position.y);
            Assert.True(bug.velocity.y > 0);
        }
        Assert.Equal(0, L.curPookCounter);
        Assert.True(OnScreen("sprite infinity"));
    }

    [Fact]
    public void ATapOnTheFlyingBugCrushesIt()
    {
        Begin("Level1");
        // The crush shows the smash frame and a stain. The stain is left with no parent, so it
        // stays where the bug was. No points are given yet.
        Crush("Red");
        Assert.True(Printed("sound crush"));
        Assert.True(OnScreen("sprite Sprite red_smash"));
        Assert.True(OnScreen("sprite Stain bug_pyatno"));
        Assert.Contains(EngineDriver.Objects, g => g.name == "Stain" && g.transform.parent == null);
        Assert.Equal(0, L.stats.scores);

        // The crush's 50 points arrive within 3.5 s, together with the dead sound. The flight is
        // then over, and the crushed bug can never be selected again.
        game.Do("wait 3.5");
        Assert.Equal(50, L.stats.scores);
        Assert.True(Printed("sound dead"));
        Assert.Null(L.firedTarakan);
        Assert.False(Session.Find("Bug_Red").GetComponent<Tarakan>().CanSelected());
    }

    [Fact]
    public void TheJuryMarksTheFlightThenTheNextBugIsSelected()
    {
        Begin("Level1");
        Crush("Red");
        // No other bug can be chosen while one flies or is judged.
        game.Do("click Bug_Green");
        Assert.Null(L.selectedTarakan);
        game.Do("wait 5");
        // At 5 s the jury panel is at (0, 200), and each of the three marks is 3.8 for this
        // 50-point crush. Clicks on bugs are still ignored while it shows.
        Assert.True(OnScreen("sprite juryPanel juryPanel at 0 200"));
        foreach (string judge in new[] { "juryScore1", "juryScore2", "juryScore3" })
            Assert.True(OnScreen("text " + judge + " \"3.8\""));
        game.Do("click Bug_Green");
        Assert.Null(L.selectedTarakan);
        // Achievements are not saved while the jury is up. They reach the ACHIEVES pref only after
        // the tap closes the panel.
        Assert.Equal("", Profile.LoadProfile().achieves);

        game.Play("tap 0 0", "wait 1.5");
        Assert.False(OnScreen("sprite juryPanel"));
        Assert.Equal("Bug_Green", L.selectedTarakan.name);
        Assert.NotEqual("", PlayerPrefs.GetString("ACHIEVES"));
        Assert.True(AchievementManager.instance.GetState(6).obtained);
    }

    [Fact]
    public void AMarkIsTenAtMostAndAPerfectFlightIsPetted()
    {
        Begin("Level1");
        Crush("Red");
        // The 500 extra points would push the mark past its top, so the third mark shows the 10.0
        // cap.
        L.AddScore(500, Vector3.zero);
        game.Do("wait 5");
        Assert.True(OnScreen("text juryScore3 \"10.0\""));
        game.Play("tap 0 0", "wait 1");
        Assert.True(AchievementManager.instance.GetState(15).obtained);
    }

    [Fact]
    public void PlacesFollowTheLevelsScores()
    {
        Begin("Level1");
        // Level1's thresholds are 41, 81 and 131 for third, second and first place. 40 points
        // gives 4, which is no place.
        int[] expected = { 4, 3, 3, 2, 2, 1 };
        int[] scores = { 40, 41, 80, 81, 130, 131 };
        for (int i = 0; i < scores.Length; i++)
            Assert.Equal(expected[i], L.GetPlace(scores[i]));
        // A second Begin loads Level57, whose first place needs 187, so 150 is only second there.
        Begin("Level57");
        Assert.Equal(187, L.place1Score);
        Assert.Equal(2, L.GetPlace(150));
    }

    [Fact]
    public void APlaceWinsAndTheSelectScreenShowsIt()
    {
        Begin("Level1");
        CrushAll();
        Assert.True(OnScreen("sprite winPanel"));
        Assert.True(OnScreen("text score1 \"150\""));
        Assert.True(OnScreen("sprite tarakanGamer tarakanGamer at -80 612"));
        Assert.True(OnScreen("sprite place1"));
        Assert.False(OnScreen("sprite place2"));
        // The place sprite's alpha is sampled for 3 s. Readings above 1 and below 0 show that it
        // swings past the visible range instead of resting at full.
        exSprite place = Session.Find("place1").GetComponent<exSprite>();
        List<float> alphas = new List<float>();
        for (int i = 0; i < 30; i++)
        {
            game.Do("wait 0.1");
            alphas.Add(place.color.a);
        }
        Assert.True(alphas.Max() > 1 && alphas.Min() < 0);

        // The win is saved at once: place 1 and 150 points for level 1, with level 2 opened.
        Profile profile = Profile.LoadProfile();
        Assert.Equal(1, profile.getPlace(1));
        Assert.Equal(150, profile.scores[0]);
        Assert.Equal(2, profile.openLevel);
        Assert.Equal(2, profile.lastOpenLevel);

        // exitBtn goes to the level select, where level 1 shows its place, level 2 is open and
        // level 3 is still locked.
        game.Do("click exitBtn");
        Assert.True(Printed("scene SelectLevel"));
        Assert.True(Session.Find("lvl1").transform.Find("place1").gameObject.activeSelf);
        Assert.False(Session.Find("lvl2").transform.Find("lockSprite").gameObject.activeSelf);
        Assert.True(Session.Find("lvl3").transform.Find("lockSprite").gameObject.activeSelf);
    }

    [Fact]
    public void ABetterEarlierResultIsKept()
    {
        Begin("Level1");
        // Saves a profile that already beats this run: first place, 999 points and five levels
        // open.
        Profile old = Profile.LoadProfile();
        old.setPlace(1, 1);
        old.SetScore(1, 999);
        old.openLevel = old.lastOpenLevel = 5;
        Profile.SaveProfile(old);
        Crush("Red");
        Judge();
        Crush("Green");
        Judge();
        // The blue bug is thrown right with no crush, so the run ends on 100 points and second
        // place on screen. The saved place, score and open level stay as they were, and playBtn
        // still goes on to Level2.
        game.Play("drag 260 1700 510 1600", "wait 5", "tap 0 0", "wait 1.5");
        Assert.True(OnScreen("sprite place2"));
        Profile profile = Profile.LoadProfile();
        Assert.Equal(1, profile.getPlace(1));
        Assert.Equal(999, profile.scores[0]);
        Assert.Equal(5, profile.openLevel);
        game.Do("click playBtn");
        Assert.True(Printed("scene Level2"));
    }

    [Fact]
    public void NoPlaceFailsAndCountsTheFail()
    {
        // Three throws with no crush, each followed by a wait for the jury and a tap to close it.
        // The run ends on 0 points with the fail panel, one fail counted and no place saved.
        Begin("Level1",
            "drag -260 1700 -10 1600", "wait 4", "tap 0 0", "wait 1.5",
            "drag 0 1800 200 1780", "wait 5", "tap 0 0", "wait 1.5",
            "drag 260 1700 510 1600", "wait 5", "tap 0 0", "wait 1.5");
        Assert.Equal(0, L.stats.scores);
        Assert.True(Printed("sound fail"));
        Assert.True(OnScreen("text scoreGamer \"0\""));
        Assert.Equal(1, Profile.LoadProfile().failCounter);
        Assert.Equal(0, Profile.LoadProfile().getPlace(1));

        // replayBtn loads Level1 again and the fail panel is gone. From the pause that Escape
        // opens, selectLevelBtn leaves for the level select.
        game.Do("click replayBtn");
        Assert.Equal(2, Count("scene Level1"));
        Assert.False(OnScreen("sprite failPanel"));
        game.Play("key Escape", "click selectLevelBtn");
        Assert.True(Printed("scene SelectLevel"));
    }

    [Fact]
    public void EscapePausesTheLevelAndItsBlocks()
    {
        Begin("Level1", "key Escape");
        // The pause panel shows the sound button. While paused, the moving block stays put and a
        // drag throws nothing.
        Assert.True(OnScreen("sprite soundBtn Sound_on"));
        Transform block = Session.Find("movingBlock").transform;
        float x = block.position.x;
        game.Play("wait 1", "drag -260 1700 -60 1650");
        Assert.Equal(x, block.position.x);
        Assert.Null(L.firedTarakan);

        // The button shows its over frame right after a click and its plain frame after a tap
        // elsewhere. Muting is saved to the profile, and unmuting reaches the SoundManager.
        game.Do("click soundBtn");
        Assert.True(OnScreen("sprite soundBtn Sound_off_over"));
        Assert.True(Profile.LoadSoundMute());
        game.Do("tap 200 1300");
        Assert.True(OnScreen("sprite soundBtn Sound_off"));
        game.Do("click soundBtn");
        Assert.True(OnScreen("sprite soundBtn Sound_on_over"));
        Assert.False(SoundManager.GetInstance().mute);

        // playBtn closes the pause and the block moves again; restartBtn reloads Level1.
        game.Play("click playBtn", "wait 0.5");
        Assert.False(OnScreen("sprite pausePanel"));
        Assert.NotEqual(x, block.position.x);
        game.Do("click restartBtn");
        Assert.Equal(2, Count("scene Level1"));
    }

    [Fact]
    public void AchievementsShowOnceEachInTurnAndAreKept()
    {
        Begin("Level1");
        Crush("Red");
        game.Play("wait 5", "tap 0 0");
        // Only achievement lines are kept. More than two distinct lines means the window moved
        // while shown. Every line is the same achievement, and it is gone after 4 s.
        List<string> seen = Watch(4).Where(l => l.StartsWith("sprite achieve")).ToList();
        Assert.True(seen.Distinct().Count() > 2);
        Assert.All(seen, l => Assert.StartsWith("sprite achieve ach_Deltoplan", l));
        Assert.False(OnScreen("sprite achieve"));

        Crush("Green");
        Judge();
        // A second crush wins nothing new, so no window shows.
        Assert.DoesNotContain(Watch(3), l => l.StartsWith("sprite achieve"));

        // After a replay a flight with no points wins two: one window at a time.
        game.Play("click restartBtn", "drag -260 1700 -10 1600", "wait 6", "tap 0 0");
        // Each step checks that at most one window is on screen. Field 2 of a line such as "sprite
        // achieve ach_Sued at ..." is the frame name, so the list gives the order in which the two
        // were shown.
        List<string> windows = new List<string>();
        for (int i = 0; i < 60; i++)
        {
            game.Do("wait 0.1");
            string[] shown = Session.Screen().Where(l => l.StartsWith("sprite achieve")).ToArray();
            Assert.True(shown.Length <= 1);
            windows.AddRange(shown.Select(l => l.Split(' ')[2]));
        }
        Assert.Equal(new[] { "ach_Sued", "ach_Plane" }, windows.Distinct());

        // The next run of the program knows them: another crushed bug shows none.
        string[] output = NextRun("Level1", "drag -260 1700 -120 1680", "click Bug_Red", "wait 5", "tap 0 0",
            "wait 0.5", "look", "wait 1", "look");
        Assert.Contains("sound crush", output);
        Assert.DoesNotContain(output, l => l.StartsWith("sprite achieve"));
    }

    [Fact]
    public void WinningTheLastLevelShowsTheFinalComicThenTheMenu()
    {
        Begin("Level57");
        CrushAll();
        // Winning level 57 leaves openLevel at 57 but moves lastOpenLevel to 58. playBtn then
        // leads to the final comic, and a tap after a second goes to the main menu, which shows
        // the credits.
        Assert.Equal(57, Profile.LoadProfile().openLevel);
        Assert.Equal(58, Profile.LoadProfile().lastOpenLevel);
        game.Play("click playBtn", "tap 0 0");
        Assert.True(OnScreen("sprite comic"));
        game.Play("wait 1", "tap 0 0");
        Assert.True(Printed("scene MainMenu"));
        Assert.True(OnScreen("text titres"));
    }

    [Fact]
    public void TheVideoOfferIsOfflineHere()
    {
        // Offline, the show button brings up the no-connection panel, and closeBtn shuts both
        // panels. exitBtn shuts only the video panel, and the win panel's replay still works.
        Begin("Level1");
        CrushAll();
        game.Do("click videoBtn");
        Assert.True(OnScreen("sprite videoPanel"));
        game.Do("click showBtn");
        Assert.True(OnScreen("sprite notInetPanel"));
        game.Do("click closeBtn");
        Assert.False(OnScreen("sprite notInetPanel"));
        Assert.False(OnScreen("sprite videoPanel"));

        game.Play("click videoBtn", "click exitBtn");
        Assert.False(OnScreen("sprite videoPanel"));
        Assert.True(OnScreen("sprite winPanel"));
        game.Do("click replayBtn");
        Assert.Equal(2, Count("scene Level1"));
    }

    [Fact]
    public void BlocksMoveBreakAndSwitch()
    {
        Begin("Level1");
        Transform moving = Session.Find("movingBlock").transform, swing = Session.Find("swingBlock").transform;
        // Takes four seconds of samples. The moving block goes out about 200 and back. The swing
        // angle is folded into -180..180 by Repeat(z + 180, 360) - 180, so 350 becomes -10, and it
        // ranges from about 0 to 30.
        float x = moving.position.x;
        List<float> xs = new List<float>(), angles = new List<float>();
        for (int i = 0; i < 40; i++)
        {
            game.Do("wait 0.1");
            xs.Add(moving.position.x - x);
            angles.Add(Mathf.Repeat(swing.eulerAngles.z + 180, 360) - 180);
        }
        Assert.InRange(xs.Max(), 195, 200.01);
        Assert.InRange(xs.Last(), -0.01, 5);
        Assert.InRange(angles.Max(), 29, 30.01);
        Assert.InRange(angles.Min(), -0.01, 1);

        // The first bug lands on the breaking block: it shakes, then goes.
        Transform holder = Session.Find("breakHolder").transform;
        // Uses the same throw as the flight test. The holder is watched until it is hidden, for at
        // most 10 s. The seeded shake must give more than three positions and end back at its
        // start.
        Vector3 at = holder.position;
        game.Do("drag -260 1700 -240 1420");
        List<Vector3> shake = new List<Vector3>();
        for (int i = 0; i < 100 && holder.gameObject.activeSelf; i++)
        {
            game.Do("wait 0.1");
            shake.Add(holder.position);
        }
        Assert.True(shake.Distinct().Count() > 3);
        Assert.False(holder.gameObject.activeSelf);
        Assert.Equal(at, holder.position);
        Assert.True(Printed("sound break"));
        Assert.Contains(EngineDriver.Objects, g => g.name == "breakPS(Clone)");
        Land();
        game.Do("wait 1");
        Judge();

        // The second hits the trigger: the gate and its prize go, the bridge and its prize come.
        game.Do("drag 0 1800 -20 1520");
        Land();
        game.Do("wait 1");
        Assert.True(OnScreen("sprite triggerBlock trigger_on"));
        Assert.Null(Session.Find("gate"));
        Assert.Null(Session.Find("gatePrize"));
        Assert.NotNull(Session.Find("bridge"));

        // Within its cooldown a hit does nothing; a taken prize stays taken.
        GameObject trigger = Session.Find("triggerBlock"), blue = Session.Find("Bug_Blue");
        // These messages are sent straight to the scripts. The blue bug's collider takes the
        // bridge prize, then the first hit on the trigger switches it back and restores the gate
        // and its prize.
        Session.Find("bridgePrize").SendMessage("OnTriggerEnter", blue.GetComponent<Collider>());
        Collision hit = new Collision { gameObject = blue, rigidbody = blue.GetComponent<Rigidbody>() };
        trigger.SendMessage("OnCollisionEnter", hit);
        Assert.NotNull(Session.Find("gate"));
        Assert.NotNull(Session.Find("gatePrize"));
        // A hit right after the switch is ignored. After 1.1 s the next hit switches again, and
        // the bridge prize taken earlier does not come back.
        trigger.SendMessage("OnCollisionEnter", hit);
        Assert.NotNull(Session.Find("gate"));
        game.Do("wait 1.1");
        trigger.SendMessage("OnCollisionEnter", hit);
        Assert.Null(Session.Find("gate"));
        Assert.Null(Session.Find("bridgePrize"));

        // Shown again, the breaking block breaks again at the next hit.
        holder.gameObject.SetActive(true);
        Session.Find("breakBlock").SendMessage("OnCollisionEnter", hit);
        game.Do("wait 1");
        Assert.False(holder.gameObject.activeSelf);
        Assert.Equal(2, Count("sound break"));
    }
}
