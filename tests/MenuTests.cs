/*
 * Checks the menu scenes through the same command player. Each test starts a scene, plays clicks,
 * taps, drags, swipes, keys and waits, then reads the scene objects, the profile and the printed
 * lines. Folder writes the small PNG into a fresh temp directory that StreamingAssets or Resources
 * is pointed at, so the splash and logo behaviour depend on that file being there. Page reads the
 * number on the first level button, so a page is named by its first level, with 16 levels to a
 * page: 1, 17, 33, 49.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu scenes: the startup gate, the main menu, the comics and the level select.</summary>
public class MenuTests : GameTest
{
    // A 1 x 32 white PNG (a splash picture may be 32 pixels high).
    static readonly byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAAgCAAAAAD2jk3GAAAADUlEQVR42mP4z0ARBAD8bR/hXBX2zgAAAABJRU5ErkJggg==");

    /// <summary>
    /// Makes a new directory for each call, named by a Guid, so tests never see each other's files.
    /// The PNG is written under the given name and the directory is returned.
    /// </summary>
    static string Folder(string file)
    {
        string dir = Path.Combine(Path.GetTempPath(), "menu-tests-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, file), png);
        return dir;
    }

    /// <summary>
    /// Frame reads the exSprite's current frame, and Shown is true while Find sees the object.
    /// Lvl(n) is the nth button on the page shown, so lvl3 on page 17 is level 19.
    /// </summary>
    static string Frame(string name) { return Session.Find(name).GetComponent<exSprite>().frameName; }
    static bool Shown(string name) { return Session.Find(name) != null; }
    static bool Muted { get { return SoundManager.GetInstance().mute; } }
    static LevelButton Lvl(int n) { return Session.Find("lvl" + n).GetComponent<LevelButton>(); }
    static string Page { get { return Lvl(1).numTxt.text; } }

    /// <summary>Starts the menu with the splash picture in StreamingAssets.</summary>
    void WithSplash(Action play)
    {
        // Cleared in finally, so a failing test does not leave the splash picture for the next
        // one.
        Environment.SetEnvironmentVariable("STREAMING_ASSETS", Folder("prov.png"));
        try { play(); }
        finally { Environment.SetEnvironmentVariable("STREAMING_ASSETS", null); }
    }

    [Fact]
    public void StartupGateLoadsTheMainMenu()
    {
        // Build index 0 is the start-up scene, which loads MainMenu within 0.1 s.
        Start("0", false, "wait 0.1");
        Assert.True(Printed("scene MainMenu"));
        Assert.True(Shown("playBtn"));
    }

    [Fact]
    public void SplashFadesInWithSoundMutedHoldsFadesOutAndGivesTheSoundBack()
    {
        WithSplash(() =>
        {
            // At 1 s the splash is partly faded in and the sound is muted, and at 3.5 s it still
            // shows. By 5.5 s the canvas is gone and the sound is back, with the menu music
            // printed twice in all.
            Start("MainMenu", false, "wait 1");
            float alpha = Session.Find("SplashScreenProvider").GetComponent<Image>().color.a;
            Assert.InRange(alpha, 0.3f, 0.7f);
            Assert.True(Muted);
            game.Play("wait 2.5");
            Assert.True(Shown("CanvasParent"));
            game.Play("wait 2");
            Assert.False(Shown("CanvasParent"));
            Assert.False(Muted);
            Assert.Equal(2, Count("sound menuMusic"));
        });
    }

    [Fact]
    public void AKeySkipsTheSplashAndGivesTheSoundBack()
    {
        // A key press at 0.5 s ends the splash early with the same result.
        WithSplash(() => Start("MainMenu", false, "wait 0.5", "key Space"));
        Assert.False(Shown("CanvasParent"));
        Assert.False(Muted);
        Assert.Equal(2, Count("sound menuMusic"));
    }

    [Fact]
    public void WithoutTheSplashPictureTheCanvasHidesAndTheLogoIsTheMenusOwn()
    {
        // With STREAMING_ASSETS unset there is no picture, so the canvas is hidden at once and
        // logo2 keeps the sprite named menuLogo.
        Start("MainMenu", false, "wait 0.1");
        Assert.False(Shown("CanvasParent"));
        Assert.Equal("menuLogo", Session.Find("logo2").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void ALogoTextureInResourcesTakesThePlaceOfTheMenusOwn()
    {
        Assert.NotNull(GamePrefs.instance);
        string folder = EngineDriver.ResourcesFolder;
        // Pointing the Resources folder at logo.png makes logo2 use a sprite named after the file.
        // The old folder is put back even if Start throws.
        EngineDriver.ResourcesFolder = Folder("logo.png");
        try { Start("MainMenu", false, "wait 0.1"); }
        finally { EngineDriver.ResourcesFolder = folder; }
        Assert.Equal("logo", Session.Find("logo2").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void MenuMusicPlaysAndPlayShowsTheComicsToANewPlayer()
    {
        // A release over the button of a press that began elsewhere is no click.
        Start("MainMenu", false, "drag 0 200 0 -50", "wait 0.1");
        Assert.False(Printed("scene Comics"));
        game.Play("click playBtn", "wait 0.1");
        // Without a splash the music is printed once.
        Assert.Equal(1, Count("sound menuMusic"));
        Assert.True(Printed("scene Comics"));
    }

    [Fact]
    public void PlayGoesToTheLevelSelectOnceALevelPastTheFirstIsOpen()
    {
        Start("MainMenu");
        // The change is made on the loaded profile without saving; the menu is expected to see
        // lastOpenLevel 2 and send playBtn to the level select.
        Profile.LoadProfile().lastOpenLevel = 2;
        game.Play("click playBtn");
        Assert.True(Printed("scene SelectLevel"));
    }

    [Fact]
    public void StartCounterRisesOncePerRun()
    {
        // A fresh run of the program: the menu's run flag starts set.
        typeof(MainMenu).GetField("firstStart", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
        Start("0", false, "wait 0.1");
        Assert.Equal(1, Profile.LoadProfile().startCounter);
        Profile.LoadProfile().lastOpenLevel = 2;
        game.Play("click playBtn", "key Escape", "wait 0.1");
        Assert.True(Printed("scene MainMenuPremium"));
        Assert.Equal(1, Profile.LoadProfile().startCounter);
    }

    [Fact]
    public void MuteTogglesTheIconAndIsKeptForTheNextRun()
    {
        Start("MainMenu", false, "click muteSoundBtn");
        Assert.Equal("Sound_Off", Frame("muteSoundBtn"));
        Assert.True(Muted);
        // In the next run the menu first shows the muted frame and plays no music. The music is
        // printed only after the click, and the later look shows the Sound frame.
        List<string> next = NextRun("MainMenu", "wait 0.1", "look", "click muteSoundBtn", "look").ToList();
        int music = next.IndexOf("sound menuMusic");
        Assert.InRange(next.IndexOf("sprite muteSoundBtn Sound_Off at 280 -420"), 0, music);
        Assert.True(next.IndexOf("sprite muteSoundBtn Sound at 280 -420") > music);
    }

    [Fact]
    public void CreditsScrollAfterTheButtonsFadeAndAClickBringsTheButtonsBack()
    {
        // After heroBtn the buttons are still there at 0.5 s and gone by 1.5 s, and the credits
        // rise. A tap then brings the buttons back.
        Start("MainMenu", false, "click heroBtn", "wait 0.5");
        Assert.True(Shown("playBtn"));
        Assert.False(Shown("titres"));
        game.Play("wait 1");
        Assert.False(Shown("playBtn"));
        float y = Session.Find("titres").transform.position.y;
        game.Play("wait 1");
        Assert.True(Session.Find("titres").transform.position.y > y);
        game.Play("tap 0 0", "wait 0.1");
        Assert.False(Shown("titres"));
        Assert.True(Shown("playBtn"));
        game.Play("wait 1", "click playBtn", "wait 0.1");
        Assert.True(Printed("scene Comics"));
    }

    [Fact]
    public void AfterTheFinalComicTheCreditsShowAtOnceAndCloseAtTheirEnd()
    {
        Start("MainMenu");
        // The flag is saved, then Restart starts the menu again on the same prefs. The credits
        // show at once, close within 8 s, and the flag is cleared.
        Profile.SaveShowCredits(true);
        Restart("MainMenu").Play("wait 0.1");
        Assert.True(Shown("titres"));
        Assert.False(Shown("playBtn"));
        game.Play("wait 8");
        Assert.False(Shown("titres"));
        Assert.True(Shown("playBtn"));
        Assert.False(Profile.IsShowCredits());
    }

    [Fact]
    public void EscapeOpensTheQuitDialogWhichClosesAndOpensAgainAndOkQuits()
    {
        // While the quit dialog is open, a click on playBtn does nothing. Escape closes the dialog
        // and opens it again, and okBtn prints quit and sets game.Quit.
        Start("MainMenu", false, "key Escape", "wait 0.1");
        Assert.True(Shown("okBtn"));
        game.Play("click playBtn", "click closeBtn");
        Assert.False(Shown("okBtn"));
        Assert.False(Printed("scene Comics"));
        game.Play("key Escape", "wait 0.1", "key Escape", "wait 0.1");
        Assert.False(Shown("okBtn"));
        Assert.Empty(UnityEngine.EngineDriver.Errors);
        game.Play("key Escape", "wait 0.1", "click okBtn");
        Assert.True(Printed("quit"));
        Assert.True(game.Quit);
    }

    [Fact]
    public void MoreGamesOpensTheStore()
    {
        // The button prints the store search address as a url line.
        Start("MainMenu", false, "click moreGamesBtn");
        Assert.True(Printed("url market://search?q=pub:TalriNix Ltd."));
    }

    [Fact]
    public void ComicPagesFadeInHoldFadeOutInTurnThenTheLevelSelect()
    {
        // comic1 is partly faded in at 0.5 s, full at 1.5 s and replaced by comic2 at 3.1 s; the
        // level select follows by 9.1 s.
        Start("Comics", false, "wait 0.5");
        Assert.InRange(Session.Find("comic1").GetComponent<exSprite>().color.a, 0.1f, 0.95f);
        game.Play("wait 1");
        Assert.Equal(1, Session.Find("comic1").GetComponent<exSprite>().color.a, 2);
        game.Play("wait 1.6");
        Assert.False(Shown("comic1"));
        Assert.True(Shown("comic2"));
        game.Play("wait 6");
        Assert.True(Printed("scene SelectLevel"));
    }

    [Fact]
    public void ATapTurnsThePageButNotInItsFirstSecondAndSkipLeaves()
    {
        // A tap at 0.3 s leaves the first page in place, while a tap 0.6 s later turns it. skip
        // leaves for the level select.
        Start("Comics", false, "wait 0.3", "tap 0 0");
        Assert.True(Shown("comic1"));
        game.Play("wait 0.6", "tap 0 0");
        Assert.True(Shown("comic2"));
        game.Play("click skip", "wait 0.1");
        Assert.True(Printed("scene SelectLevel"));
    }

    [Fact]
    public void LevelSelectShowsThePageOfTheLastOpenLevelWithPlacesAndLocks()
    {
        Start("MainMenu");
        Profile profile = Profile.LoadProfile();
        // Nineteen open levels and second place on level 17 put the select on page 17. Level 17
        // shows levelWon, its postament and second place; 18 has no place; 19 is open with no
        // postament; 20 is locked and ignores clicks.
        profile.openLevel = profile.lastOpenLevel = 19;
        profile.setPlace(17, 2);
        game.Play("click playBtn", "wait 0.1");
        Assert.Equal("17", Page);
        Assert.Equal("levelWon", Frame("lvl1"));
        Assert.True(Lvl(1).postament.gameObject.activeSelf);
        Assert.True(Lvl(1).place2.gameObject.activeSelf);
        Assert.False(Lvl(1).place1.gameObject.activeSelf);
        Assert.False(Lvl(2).place2.gameObject.activeSelf);
        Assert.False(Lvl(3).postament.gameObject.activeSelf);
        Assert.False(Lvl(3).lockSprite.gameObject.activeSelf);
        Assert.True(Lvl(4).lockSprite.gameObject.activeSelf);
        game.Play("click lvl4", "wait 0.1");
        Assert.False(Printed("scene Level20"));
        game.Play("click lvl3", "wait 0.1");
        Assert.True(Printed("scene Level19"));
    }

    [Fact]
    public void PagesTurnByButtonsAndSwipesWithinTheEndsAndEscapeGoesBack()
    {
        // On page 1, back and a leftward swipe do nothing, while next and two rightward swipes
        // reach 49, whose nine levels leave lvl10 unshown. At 49, next and a rightward swipe do
        // nothing and a 20-unit leftward swipe does not turn the page. back then gives 33.
        Start("SelectLevel", false, "click backBtn", "swipe 0 450 -100 450");
        Assert.Equal("1", Page);
        game.Play("click nextBtn", "swipe 0 450 100 450", "swipe 0 450 110 450");
        Assert.Equal("49", Page);
        Assert.False(Shown("lvl10"));
        game.Play("click nextBtn", "swipe 0 450 100 450", "swipe 0 450 -20 450");
        Assert.Equal("49", Page);
        game.Play("click backBtn");
        Assert.Equal("33", Page);

        // The next button that its own click disables keeps its disabled frame.
        SimpleButton next = Session.Find("nextBtn").GetComponent<SimpleButton>();
        // The button's atlas is replaced with three frames before the click that takes the page
        // from 33 to the last. Escape then goes back to MainMenuPremium.
        next.sprite.atlas = Kit.Atlas("nextBtnOff", "nextBtn", "nextOff");
        next.disableIndex = 1;
        game.Do("click nextBtn");
        Assert.Equal("nextOff", Frame("nextBtn"));
        game.Play("key Escape", "wait 0.1");
        Assert.True(Printed("scene MainMenuPremium"));

        // 33 levels take three pages.
        GamePrefs.instance.countLevels = 33;
        try { Start("SelectLevel", false, "swipe 0 450 100 450", "swipe 0 450 100 450"); }
        finally { GamePrefs.instance.countLevels = 57; }
        Assert.Equal("33", Page);
    }

    [Fact]
    public void MainMenuButtonGoesBackAndDebugUnlocksEveryLevel()
    {
        // In debug mode a fresh profile can open level 16. The second Start resets the engine and
        // the profile before mainMenuBtn goes back.
        Start("SelectLevel", true, "click lvl16", "wait 0.1");
        Assert.True(Printed("scene Level16"));
        Start("SelectLevel", false, "click mainMenuBtn", "wait 0.1");
        Assert.True(Printed("scene MainMenuPremium"));
    }
}
