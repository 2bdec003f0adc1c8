/*
 * Dialog shown when a level is failed. Init adds the replay and exit buttons to the base dialog's
 * button list, plays the fail sound and reads the profile's counters. CustomUpdate passes the
 * pointer position to the button manager and maps Escape to exit. Each button closes the dialog,
 * then asks the Level singleton to restart the level or go to level select.
 */
using UnityEngine;

public class FailDialog : CommonDialog
{
  const float CHECK_VIDEO_TIME = 1f;

  public SimpleButton replayBtn;
  public SimpleButton exitBtn;
  public SimpleButton videoBtn;
  public SimpleButton superBugBtn;

  public VideoDialog videoDialog;

  public exSpriteFont score1;
  public exSpriteFont score2;
  public exSpriteFont score3;
  public exSpriteFont scoreGamer;

  bool autoWindow;
  float checkVideoTimer;

  public override void Init()
  {
    base.Init();

    autoWindow = false;

    buttons.Add(replayBtn);
    buttons.Add(exitBtn);

    replayBtn.init();
    exitBtn.init();

    replayBtn.onMouseClick = replayClick;
    exitBtn.onMouseClick = exitClick;

    SoundManager.GetInstance().PlayOneShot(SoundManager.GetInstance().fail);

    CheckToOpenWindows();
  }

  void CheckToOpenWindows()
  {
    Profile profile = Profile.LoadProfile();
    int showVideoCounter = profile.showVideoCounter;
    int failCounter = profile.failCounter;
  }

  public override void CustomUpdate()
  {
    // While a nested dialog is open, pointer and Escape input are ignored so they never reach
    // these buttons.
    if (dialogShowed)
      return;

    Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    buttonManager.buttonsRectProcess(mousePos);

    if (Input.GetKeyDown(KeyCode.Escape))
    {
      exitClick();
    }
  }

  void replayClick()
  {
    Close();
    Level.instance.ReplayLevel();
  }

  void exitClick()
  {
    Close();

    Level.instance.GoToSelectLevel();
  }

  void CloseDialog()
  {
    dialogShowed = false;
  }

  public void UpdateScores()
  {
    score1.text = Level.instance.place1Score + "";
    score2.text = Level.instance.place2Score + "";
    score3.text = Level.instance.place3Score + "";
    // Each score is turned into text by concatenating it with an empty string.
    scoreGamer.text = Level.instance.stats.scores + "";
  }

}
