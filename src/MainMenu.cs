/*
 * Runs the main menu scene. Start checks network reachability, wires four buttons into a
 * ButtonManager, starts the music and applies the saved mute state. It may open the credits at
 * once and counts launches once per process through a static flag. Update sends the pointer to the
 * buttons unless a dialog is open, opens the quit dialog on Escape, and rotates the twister
 * sprite. Showing credits fades the buttons out, hides them and spawns a Credits instance.
 * HideCredits fades the buttons back in and re-enables them.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class MainMenu : MonoBehaviour
{
  public AudioClip music;

  public SimpleButton playBtn;
  public SimpleButton muteSoundBtn;
  public SimpleButton heroBtn;
  public SimpleButton moreGamesBtn;
  public SimpleButton achievesBtn;
  public SimpleButton recordsBtn;
  public SimpleButton superBugBtn;
  public SimpleButton fbBtn;

  public QuitDialog quitDialog;

  public exSprite twister;
  public float twisterRotateSpeed = 0.5f;

  public GameObject loaderPrefab;

  public GameObject particles;

  public exSprite logo;
  public GameObject logo2;

  public Credits creditsPf;

  ButtonManager buttonManager;
  bool dialogShowed;

  bool inetExist;
  static bool sdkInit;
  static bool showAchievements;
  static bool getScores;

  float fadeTime = 1f;

  public bool vaitLogin;

  List<SimpleButton> buttons = new List<SimpleButton>();

  /// <summary>
  /// Static, so the launch counter rises only on the first Start in a process, not each time the
  /// menu scene is reloaded.
  /// </summary>
  static bool firstStart = true;
  void Start()
  {
    // Internet counts as present when reachable over either mobile data or a local network.
    inetExist = Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
                   Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;

    InitBtns();

    SoundManager.GetInstance().PlayMusic(music);
    updateMuteSoundBtn(Profile.LoadSoundMute());

    Profile profile = Profile.LoadProfile();

    if (Profile.IsShowCredits())
    {
      ShowCredits(true);
    }

    if (firstStart)
    {
      profile.startCounter++;
      Profile.SaveProfile(profile);
    }

    firstStart = false;

    System.GC.Collect();
  }

  void InitBtns()
  {
    buttons.Add(playBtn);
    buttons.Add(muteSoundBtn);
    buttons.Add(heroBtn);
    buttons.Add(moreGamesBtn);

    playBtn.onMouseClick = playClick;
    muteSoundBtn.onMouseClick = muteSoundClick;
    heroBtn.onMouseClick = heroClick;
    moreGamesBtn.onMouseClick = moreGamesClick;

    playBtn.init();
    muteSoundBtn.init();
    heroBtn.init();
    moreGamesBtn.init();

    // The manager is built from the list only after all four buttons are added and initialised.
    buttonManager = new ButtonManager(buttons);
  }

  void Update()
  {
    if (!dialogShowed)
    {
      Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      buttonManager.buttonsRectProcess(mousePos);

      if (Input.GetKeyDown(KeyCode.Escape))
      {
        CommonDialog.ShowDialog(quitDialog, CloseDialog);
        // CloseDialog, passed as the quit dialog's close callback, clears this flag; until then
        // the menu buttons and Escape are inert.
        dialogShowed = true;
      }
    }

    // twisterRotateSpeed is in radians per second, converted to degrees per frame; for example,
    // 0.5 gives about 28.6° per second.
    float angle = twisterRotateSpeed * Time.deltaTime * Mathf.Rad2Deg;
    twister.transform.Rotate(Vector3.forward, angle, Space.Self);
  }

  void playClick()
  {
    playBtn.setDisabled(true);
    particles.gameObject.SetActive(false);

    Profile profile = Profile.LoadProfile();
    // A profile whose open level is above 1 goes straight to level select; a new profile (level 1
    // or lower) sees the comics first.
    if (profile.lastOpenLevel > 1)
    {
      Loader.LoadScene(loaderPrefab, "SelectLevel");
    }
    else
    {
      Loader.LoadScene(loaderPrefab, "Comics");
    }

    System.GC.Collect();
  }

  void muteSoundClick()
  {
    // The toggle reads SoundManager's current flag rather than the saved value, then updates the
    // icon to match.
    bool mute = !SoundManager.GetInstance().mute;
    SoundManager.GetInstance().mute = mute;
    updateMuteSoundBtn(mute);
  }

  void heroClick()
  {
    ShowCredits(false);
  }

  void moreGamesClick()
  {
    Application.OpenURL("market://search?q=pub:TalriNix Ltd.");
  }

  void updateMuteSoundBtn(bool mute)
  {
    int index = muteSoundBtn.sprite.atlas.GetIndexByName(mute ? "Sound_Off" : "Sound");
    muteSoundBtn.sprite.SetSprite(muteSoundBtn.sprite.atlas, index);
    // The new frame is also stored as the button's normal and current frame, so SimpleButton's
    // state changes keep showing the new icon.
    muteSoundBtn.normalFrameIndex = index;
    muteSoundBtn.index = index;
  }

  void updateSuperBugBtn(bool enable)
  {
    int index = muteSoundBtn.sprite.atlas.GetIndexByName(enable ? "superBug" : "superBug_Off");
    superBugBtn.sprite.SetSprite(superBugBtn.sprite.atlas, index);
    superBugBtn.normalFrameIndex = index;
    superBugBtn.index = index;
  }

  void CloseDialog()
  {
    dialogShowed = false;
  }

  public void ShowCredits(bool rightNow)
  {
    // Buttons are disabled first so they cannot be pressed during the fade or the credits;
    // HideTitles re-enables them.
    heroBtn.setDisabled(true);
    playBtn.setDisabled(true);
    muteSoundBtn.setDisabled(true);

    if (rightNow)
    {
      ShowTitles();
    }
    else
    {
      Color color = new Color(1, 1, 1, 0);
      // Alpha fades to 0 over fadeTime on all three sprites; only the play button's tween triggers
      // ShowTitles, and all three share the same duration.
      HOTween.To(playBtn.sprite, fadeTime, new TweenParms().Prop("color", color).OnComplete(ShowTitles));
      HOTween.To(heroBtn.sprite, fadeTime, new TweenParms().Prop("color", color));
      HOTween.To(muteSoundBtn.sprite, fadeTime, new TweenParms().Prop("color", color));

      logo2.SetActive(false);
    }
  }

  void ShowTitles()
  {
    ShowBtns(false);
    Credits credits = Instantiate(creditsPf);
    credits.scene = this;
  }

  public void HideCredits()
  {
    // Buttons become active while still transparent and disabled, then fade to white; input
    // returns only when the play button's fade completes.
    ShowBtns(true);
    HOTween.To(playBtn.sprite, fadeTime, new TweenParms().Prop("color", Color.white).OnComplete(HideTitles));
    HOTween.To(heroBtn.sprite, fadeTime, new TweenParms().Prop("color", Color.white));
    HOTween.To(muteSoundBtn.sprite, fadeTime, new TweenParms().Prop("color", Color.white));

    logo2.SetActive(true);
  }

  void HideTitles()
  {
    heroBtn.setDisabled(false);
    playBtn.setDisabled(false);
    muteSoundBtn.setDisabled(false);
  }

  void ShowBtns(bool show)
  {
    playBtn.gameObject.SetActive(show);
    heroBtn.gameObject.SetActive(show);
    muteSoundBtn.gameObject.SetActive(show);
  }
}
