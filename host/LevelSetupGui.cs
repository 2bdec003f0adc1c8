// The engine's part: the level's HUD (a child of the camera) and the prefabs it shows: the dialogs,
// the score pop-up, the jury, the new-place effect, the final comic and the achievement window.
using Holoville.HOTween;
using UnityEngine;

public static partial class LevelSetup
{
    /// <summary>
    /// Gui builds the HUD under the camera at local z 50 and fills the LevelGUI fields from top to
    /// bottom: labels, place colours, buttons, pook counter, dialogs, pop-up prefabs, comic and
    /// achievement window. Everything here except the achievement shower is under the HUD. The
    /// shower is a separate root object.
    /// </summary>
    static LevelGUI Gui(Transform cam)
    {
        GameObject go = Kit.Obj("LevelGUI", cam, 0, 0, 50);
        Transform t = go.transform;
        LevelGUI gui = go.AddComponent<LevelGUI>();
        gui.levelNumber = Kit.Text("levelNumber", t, -300, 470);
        gui.scores = Kit.Text("scores", t, -120, 470);
        gui.place = Kit.Text("place", t, 100, 470);
        // The top and bottom colour arrays are paired by index and hold four entries each. In the
        // fourth pair, gray over black differs from the three coloured pairs before it.
        gui.placeTopColors = new[] { new Color(1, 0.85f, 0.2f), new Color(0.9f, 0.9f, 0.95f), new Color(0.85f, 0.55f, 0.25f), Color.gray };
        gui.placeBottomColors = new[] { new Color(0.8f, 0.5f, 0), Color.gray, new Color(0.5f, 0.3f, 0.1f), Color.black };
        gui.newPlaceFX = Kit.Prefab("newPlaceFX");
        Kit.Sprite("newPlaceStar", gui.newPlaceFX.transform, 0, 0, 120, 120);
        gui.restartBtn = Kit.Button<SimpleButton>("restartBtn", t, 320, 470, 80, 80);
        gui.pookBtn = Kit.Button<SimpleButton>("pookBtn", t, 320, -450, 100, 100);
        gui.showScoreZ = -60;

        GameObject counter = Kit.Obj("pookCounter", t, -300, -450);
        // Kit.Add runs this setter right after AddComponent, so the icon, number and infinity sign
        // are assigned before the component's first frame.
        Kit.Add<PookCounter>(counter, p =>
        {
            p.icon = Kit.Sprite("pookIcon", counter.transform, 0, 0, 60, 60);
            p.number = Kit.Text("pookNumber", counter.transform, 60, 0, "x0", 80);
            // The infinity sign sits at the same spot as the number text (60, 0).
            p.infinitySign = Kit.Sprite("infinity", counter.transform, 60, 0, 60, 30);
            p.easeType = EaseType.EaseOutBack;
            p.scaleTime = 0.5f;
        });
        // Kit.Add's return value was not kept above, so GetComponent fetches the PookCounter it
        // added.
        gui.pookCounter = counter.GetComponent<PookCounter>();

        gui.quitLevelDialog = QuitLevelDialog();
        gui.failDialog = FailDialog();
        gui.winDialog = WinDialog();
        // The pook intro dialog uses the generic builder directly, and its exit button is added
        // afterwards.
        gui.pookIntroDialog = Dialog<PookIntroDialog>("pookIntroDialog", 0, "pookIntro");
        gui.pookIntroDialog.exitBtn = Btn("exitBtn", gui.pookIntroDialog, 0, -180);
        gui.addScorePrefab = ScorePopUp();
        gui.juryPrefab = Jury();

        gui.finalComic = Kit.Prefab("finalComic");
        Kit.Sprite("comic", gui.finalComic.transform, 0, 0, 768, 1024);
        gui.finalComic.AddComponent<FinalComics>().showTime = 1;

        GameObject window = Kit.Prefab("achieveWindow");
        AchieveWindow wnd = window.AddComponent<AchieveWindow>();
        // Each icon name is "ach_" plus the achievement name, e.g. "ach_WoodenHelm". The
        // "achievements" atlas gets one frame per icon, and the window's sprite starts on the
        // first one.
        string[] icons = System.Array.ConvertAll(Achievements.All(), a => a.icon.name);
        wnd.achieve = Kit.Sprite("achieve", window.transform, 0, 0, 300, 80, icons[0], Kit.Atlas("achievements", icons));
        // The show, stay and hide times add up to 2.5 seconds.
        Kit.Add<NewAchieveShower>(Kit.Obj("achieveShower"), s =>
        {
            s.achieveWndPrefab = wnd;
            s.shiftedPos = new Vector2(0, -600);
            s.showDelta = new Vector2(0, 200);
            s.showTime = 0.5f;
            s.stayTime = 1.5f;
            s.hideTime = 0.5f;
        });
        return gui;
    }

    /// <summary>A dialog prefab at that z in front of the camera, with its panel.</summary>
    static T Dialog<T>(string name, float z, string panel) where T : CommonDialog
    {
        // The dialog is a prefab with a 600x560 panel sprite. z sets how far in front of the
        // others it sits. The component is added last, and each caller fills its fields
        // afterwards.
        GameObject go = Kit.Prefab(name);
        go.transform.localPosition = new Vector3(0, 0, z);
        Kit.Sprite(panel, go.transform, 0, 0, 600, 560);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Btn makes a 120x80 button under the dialog. With no frame given, Kit.Button uses the name as
    /// the frame of an atlas shared by that name.
    /// </summary>
    static SimpleButton Btn(string name, Component dialog, float x, float y, string frame = null)
    {
        return Kit.Button<SimpleButton>(name, dialog.transform, x, y, 120, 80, null, frame);
    }

    static QuitLevelDialog QuitLevelDialog()
    {
        QuitLevelDialog d = Dialog<QuitLevelDialog>("quitLevelDialog", 0, "pausePanel");
        d.playBtn = Btn("playBtn", d, 0, 100);
        d.selectLevelBtn = Btn("selectLevelBtn", d, 0, 0);
        // The sound atlas holds all four frames. The button starts on Sound_on and takes
        // Sound_on_over as its over texture.
        exAtlas sound = Kit.Atlas("sound", "Sound_on", "Sound_on_over", "Sound_off", "Sound_off_over");
        d.soundBtn = Kit.Button<SimpleButton>("soundBtn", d.transform, 0, -100, 80, 80, sound, "Sound_on");
        d.soundBtn.over = Kit.Tex("Sound_on_over");
        return d;
    }

    static FailDialog FailDialog()
    {
        FailDialog d = Dialog<FailDialog>("failDialog", 0, "failPanel");
        // The three score lines step down by 70 from y 150. The player's line sits below them at
        // -70.
        d.score1 = Kit.Text("score1", d.transform, 100, 150);
        d.score2 = Kit.Text("score2", d.transform, 100, 80);
        d.score3 = Kit.Text("score3", d.transform, 100, 10);
        d.scoreGamer = Kit.Text("scoreGamer", d.transform, 100, -70);
        d.replayBtn = Btn("replayBtn", d, 80, -200);
        d.exitBtn = Btn("exitBtn", d, -80, -200);
        return d;
    }

    static WinDialog WinDialog()
    {
        WinDialog d = Dialog<WinDialog>("winDialog", 0, "winPanel");
        Transform t = d.transform;
        // The rows sit at y 150, 70 and -10, 80 apart. Columns are at x -200 (place icon), -80
        // (bug) and 100 (score). The player's bug at y -90 has no score text here.
        d.place1 = Kit.Sprite("place1", t, -200, 150, 60, 60);
        d.place2 = Kit.Sprite("place2", t, -200, 70, 60, 60);
        d.place3 = Kit.Sprite("place3", t, -200, -10, 60, 60);
        d.tarakan1 = Kit.Sprite("tarakan1", t, -80, 150, 70, 70);
        d.tarakan2 = Kit.Sprite("tarakan2", t, -80, 70, 70, 70);
        d.tarakan3 = Kit.Sprite("tarakan3", t, -80, -10, 70, 70);
        d.tarakanGamer = Kit.Sprite("tarakanGamer", t, -80, -90, 70, 70);
        d.score1 = Kit.Text("score1", t, 100, 150);
        d.score2 = Kit.Text("score2", t, 100, 70);
        d.score3 = Kit.Text("score3", t, 100, -10);
        d.gamerTopColor = Color.yellow;
        d.gamerBotColor = new Color(1, 0.5f, 0);
        d.topColor = Color.white;
        d.botColor = Color.gray;
        // Four buttons are spaced 140 apart, from x -210 to 210.
        d.exitBtn = Btn("exitBtn", d, -210, -200);
        d.replayBtn = Btn("replayBtn", d, -70, -200);
        d.playBtn = Btn("playBtn", d, 70, -200);
        d.videoBtn = Btn("videoBtn", d, 210, -200);

        // The video offer lies in front of the win dialog, the no-internet note in front of both.
        NotInetDialog inet = Dialog<NotInetDialog>("notInetDialog", 2, "notInetPanel");
        inet.closeBtn = Btn("closeBtn", inet, 0, -180);
        inet.textImg = Kit.TextImage("notInetText", inet.transform);
        VideoDialog video = Dialog<VideoDialog>("videoDialog", 5, "videoPanel");
        video.exitBtn = Btn("exitBtn", video, -100, -180);
        video.showBtn = Btn("showBtn", video, 100, -180);
        video.textImg = Kit.TextImage("videoText", video.transform);
        // The win dialog reaches the no-internet dialog only through the video dialog's reference.
        // Neither dialog is a child of the win dialog.
        video.notInetDialog = inet;
        d.videoDialog = video;
        return d;
    }

    static ScoreFont ScorePopUp()
    {
        GameObject go = Kit.Prefab("addScore");
        ScoreFont score = go.AddComponent<ScoreFont>();
        // The pop-up text is 100 wide and starts empty.
        score.font = Kit.Text("addScoreText", go.transform, 0, 0, "", 100);
        score.showScoreOffset = 80;
        score.showScoreTime = 1;
        score.showScoreEase = EaseType.EaseOutQuad;
        return score;
    }

    static JuryGui Jury()
    {
        // Below the screen's bottom edge; it slides up to the floor.
        GameObject go = Kit.Prefab("jury");
        // With the panel at local y 250, its centre ends up at y -250 relative to the HUD. The
        // camera's half height is 512.
        go.transform.localPosition = new Vector3(0, -500, -40);
        JuryGui jury = go.AddComponent<JuryGui>();
        Kit.Sprite("juryPanel", go.transform, 0, 250, 700, 300);
        // The three jury scores are 220 apart, just below the panel's centre.
        jury.score1 = Kit.Text("juryScore1", go.transform, -220, 200, "", 100);
        jury.score2 = Kit.Text("juryScore2", go.transform, 0, 200, "", 100);
        jury.score3 = Kit.Text("juryScore3", go.transform, 220, 200, "", 100);
        jury.showEase = EaseType.EaseOutBack;
        jury.hideEase = EaseType.EaseInQuad;
        jury.showTime = 0.5f;
        jury.hideTime = 0.5f;
        jury.showNextScorePause = 0.5f;
        return jury;
    }
}
