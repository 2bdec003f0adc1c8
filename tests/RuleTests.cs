// Rules that need no scene: AchieveState's sequences, AchievementManager's storage and sending, Profile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using OP = Achievement.Sequence.OPERATOR;

/// <summary>A fresh engine with empty prefs, a cleared profile and no achievement manager.</summary>
public abstract class RuleTest : GameTest
{
    protected readonly List<string> log = new List<string>();

    protected RuleTest()
    {
        EngineDriver.Reset(prefs);
        EngineDriver.Output = log.Add;
        Profile.ClearProfile();
        AchievementManager.instance = null;
        AchievementManager.OnComplete = null;
    }
}

public class AchieveTests : RuleTest
{
    // A, B, C may be listed; X never is.
    static Achieve.EVENT Ev(char c)
    {
        return c == 'A' ? Achieve.EVENT.PET : c == 'B' ? Achieve.EVENT.SUED : c == 'C' ? Achieve.EVENT.ROCKET : Achieve.EVENT.PLANE;
    }

    static Achievement.Sequence Seq(OP op, string events, int trigger = -1, bool allowAbove = false)
    {
        return new Achievement.Sequence { op = op, events = events.Select(Ev).ToArray(), triggerValue = trigger, allowAbove = allowAbove };
    }

    static Achievement Ach(Achievement.Sequence win, Achievement.Sequence reset = null)
    {
        Achievement a = ScriptableObject.CreateInstance<Achievement>();
        a.winSequence = win;
        a.resetSequence = reset ?? new Achievement.Sequence();
        return a;
    }

    /// <summary>The index of the first send that wins, or -1.</summary>
    static int FirstWin(AchieveState s, string sends)
    {
        for (int i = 0; i < sends.Length; i++)
            if (s.Proceed(Ev(sends[i]))) return i;
        return -1;
    }

    // ANY: a listed event wins. ALL_STRICT: each listed event, any order, a repeat counts once.
    // SEQ_LAZY: a repeat of the last matched event is forgiven, another out of order clears progress.
    // SEQ_STRICT: a repeat clears too. Unlisted events never count nor clear. The first event
    // starts a cleared sequence anew.
    [Theory]
    [InlineData(OP.ANY, "XB", 1)]
    [InlineData(OP.ALL_STRICT, "CXACB", 4)]
    [InlineData(OP.SEQ_LAZY, "AABACABBXC", 9)]
    [InlineData(OP.SEQ_STRICT, "AXBBABXC", 7)]
    [InlineData(OP.SEQ_STRICT, "ABABC", 4)]
    public void OperatorWinsOnItsSequence(OP op, string sends, int win)
    {
        AchieveState s = new AchieveState(Ach(Seq(op, "ABC")));
        Assert.Equal(win, FirstWin(s, sends));
        Assert.True(s.obtained && s.isFresh);
    }

    [Fact]
    public void TriggerCountsListedSends()
    {
        Assert.Equal(3, FirstWin(new AchieveState(Ach(Seq(OP.ANY, "AB", 3))), "AXBA"));
    }

    // A param replaces the count: it must equal the trigger value, or reach it with allowAbove.
    [Theory]
    [InlineData(false, 2)]
    [InlineData(true, 1)]
    public void TriggerParamMeetsValue(bool allowAbove, int win)
    {
        AchieveState s = new AchieveState(Ach(Seq(OP.ANY, "A", 5, allowAbove)));
        Assert.Equal(win, Array.FindIndex(new[] { 4, 6, 5 }, p => s.Proceed(Ev('A'), p)));
    }

    // The reset sequence clears progress, obtained and isFresh; it is not checked on a winning send.
    [Fact]
    public void ResetSequenceClearsUnlessWinning()
    {
        AchieveState s = new AchieveState(Ach(Seq(OP.SEQ_LAZY, "AB"), Seq(OP.ANY, "BX")));
        Assert.Equal(4, FirstWin(s, "AXBAB"));
        Assert.True(s.obtained);
        s.Proceed(Ev('X'));
        Assert.False(s.obtained || s.isFresh);
    }

    static AchievementManager Manager(string key, params Achievement[] achievements)
    {
        GameObject go = new GameObject("am");
        go.SetActive(false);
        AchievementManager m = go.AddComponent<AchievementManager>();
        m.achievements = achievements;
        m.storeKey = key;
        go.SetActive(true);
        return m;
    }

    static Achievement[] Some(int n) { return Enumerable.Range(0, n).Select(i => Ach(Seq(OP.ANY, "A"))).ToArray(); }

    static string Dump(AchievementManager m)
    {
        return string.Join(" ", m.states.Select(s => s.obtained + "," + s.isFresh + "," + s.winDataBits + "," + s.resetDataBits));
    }

    // Saved in the prefs and restored by a manager with the same achievements and key; under
    // another key the XOR-ed count no longer matches.
    [Fact]
    public void StatesRoundTripThroughProfile()
    {
        AchievementManager m = Manager("key", Some(3));
        m.states[0].obtained = m.states[0].isFresh = true;
        m.states[1].winDataBits = 1500;
        m.states[2].resetDataBits = 3;
        m.SaveToProfile();
        string saved = PlayerPrefs.GetString("ACHIEVES");
        AchievementManager back = Manager("key", Some(3));
        Assert.True(back.RestoreFromString(saved));
        Assert.Equal(Dump(m), Dump(back));
        Assert.False(Manager("other", Some(3)).RestoreFromString(saved));
    }

    // A new player's empty string, or another count of achievements, restores nothing and resets all.
    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    public void RestoreRejectsOtherCounts(int stored)
    {
        string saved = stored == 0 ? "" : Manager("key", Some(stored)).StoreToString();
        AchievementManager m = Manager("key", Some(3));
        m.states[1].obtained = true;
        Assert.False(m.RestoreFromString(saved));
        Assert.False(m.states[1].obtained);
    }

    [Fact]
    public void RestoreFromBytesReadsWholeRecords()
    {
        AchievementManager m = Manager("", Some(3));
        foreach (AchieveState s in m.states) { s.obtained = true; s.winDataBits = 5; }
        AchievementManager back = Manager("", Some(3));
        back.states[2].obtained = true;
        back.RestoreFromBytes(m.ToBytes().Take(10).ToArray());
        Assert.Equal("True,False,5,0 True,False,5,0 False,False,0,0", Dump(back));
    }

    // Obtained achievements ignore further events, so OnComplete fires once per win.
    [Fact]
    public void SendCompletesEachAchievementOnce()
    {
        Achievement count = Ach(Seq(OP.ANY, "A", 2)), any = Ach(Seq(OP.ANY, "B"));
        Manager("", count, any);
        List<Achievement> done = new List<Achievement>();
        AchievementManager.OnComplete = done.Add;
        foreach (char c in "AAAABB") AchievementManager.Send(Ev(c));
        Assert.Equal(new[] { count, any }, done);
    }

    // Achievements fresh at the snapshot are hidden from fresh queries (unless allowAllFreshes)
    // until the snapshot is reset.
    [Fact]
    public void SnapshotHidesEarlierFreshAchievements()
    {
        Achievement a = Ach(Seq(OP.ANY, "A")), b = Ach(Seq(OP.ANY, "B"));
        AchievementManager m = Manager("", a, b);
        AchievementManager.Send(Ev('A'));
        m.DoSnapShotFreshAchievements();
        Assert.Empty(AchievementManager.GetFreshAchievements());
        Assert.False(m.IsFreshAchievements(false));
        Assert.True(m.IsFreshAchievements(true));
        AchievementManager.Send(Ev('B'));
        Assert.Equal(new[] { b }, AchievementManager.GetFreshAchievements());
        m.ResetSnapShotFreshAchievements();
        Assert.Equal(new[] { a, b }, AchievementManager.GetFreshAchievements());
    }
}

public class ProfileTests : RuleTest
{
    // Places: the lowest wins, 0 is none yet. Scores: the highest wins; the total sums the levels.
    [Fact]
    public void PlaceAndScoreKeepTheBest()
    {
        Profile p = Profile.LoadProfile();
        foreach (int place in new[] { 2, 3, 1, 2 }) p.setPlace(3, place);
        foreach (int score in new[] { 500, 400, 700, 600 }) p.SetScore(3, score);
        p.SetScore(1, 100);
        Assert.Equal(1, p.places[2]);
        Assert.Equal(700, p.scores[2]);
        Assert.Equal(800, p.GetScores());
    }

    // Saved, then read by the next run (the same prefs file, no cached profile).
    [Fact]
    public void ArraysComeBackFromPrefs()
    {
        Profile p = Profile.LoadProfile();
        p.setPlace(1, 2);
        p.SetScore(2, 30);
        p.SetScore(57, 900);
        Profile.SaveProfile(p);
        string saved = prefs + ".saved";
        File.Copy(prefs, saved, true);
        Profile.ClearProfile();
        EngineDriver.Reset(saved);
        Profile q = Profile.LoadProfile();
        Assert.Equal(p.places, q.places);
        Assert.Equal(p.scores, q.scores);
    }

    // Entries before a malformed one are kept, the rest stay zero, and the error is logged.
    [Fact]
    public void MalformedEntryStopsParsing()
    {
        PlayerPrefs.SetString("PLACES", "3|x|1");
        int[] places = Profile.LoadProfile().places;
        Assert.Equal(new[] { 3, 0, 0 }, places.Take(3));
        Assert.Equal(GamePrefs.instance.countLevels, places.Length);
        Assert.Contains(log, l => l.StartsWith("error: "));
    }

    [Fact]
    public void ClearProfileResetsProgress()
    {
        Profile p = Profile.LoadProfile();
        p.openLevel = p.lastOpenLevel = 9;
        p.setPlace(1, 1);
        p.SetScore(1, 10);
        p.noGpgs = true;
        p.superBugEnable = false;
        Profile.SaveProfile(p);
        Profile.ClearProfile();
        Profile q = Profile.LoadProfile();
        Assert.Equal("1 1 0 0 False True", q.openLevel + " " + q.lastOpenLevel + " " + q.places.Sum() + " " + q.GetScores() + " " + q.noGpgs + " " + q.superBugEnable);
    }

    // Only the very first call on a device is true, and it stays so in later runs.
    [Fact]
    public void FirstRunOnlyOnce()
    {
        Assert.True(Profile.IsAppFirstRun());
        EngineDriver.Reset(prefs);
        Assert.False(Profile.IsAppFirstRun());
    }
}
