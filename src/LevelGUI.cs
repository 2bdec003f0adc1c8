/*
 * Runs the in-level HUD. Init wires the restart and pook buttons, creates a hidden jury panel and
 * a pool of floating score labels, gathers every Block-tagged object and calls Refresh to draw the
 * score and place readouts. Refresh and PreparePlace colour those readouts through the place
 * colour arrays, which are indexed from place 1. Dialogs open through InitDialog, which freezes
 * the level until CloseDialog releases it, and openDialog is what IsBusy reports. ShowJury is a
 * coroutine that slides the jury panel in, reveals three scores and waits for CloseJury before
 * sliding it back out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class LevelGUI : MonoBehaviour
{
    public float showJuryTime = 2.0F;

    protected LevelScene scene;
    [HideInInspector] public List<SimpleButton> buttons = new List<SimpleButton>();

    public exSpriteFont place;
    public exSpriteFont scores;
    public exSpriteFont levelNumber;
    public Color[] placeTopColors;
    public Color[] placeBottomColors;
    public GameObject newPlaceFX;

    public SimpleButton restartBtn;
    public SimpleButton pookBtn;
    public QuitLevelDialog quitLevelDialog;

    public FailDialog failDialog;
    public WinDialog winDialog;
    public PookIntroDialog pookIntroDialog;
    public ScoreFont addScorePrefab;
    public float showScoreZ;
    public JuryGui  juryPrefab;
    public PookCounter pookCounter;

    public GameObject finalComic;

    JuryGui jury;
    Vector3 initJuryPos;

    [HideInInspector] public Block[] blocks;

    /// <summary>
    /// Starts at -1 so the first Refresh records the place without playing the new-place effect.
    /// </summary>
    int oldPlace = -1;
    CommonDialog openDialog = null;

    DynamicComponentPool<ScoreFont> scoresPool;
    /// <summary>
    /// juryShowed is true only while ShowJury runs. forceCloseJury is set by CloseJury; it skips
    /// the remaining score pauses and ends the final wait.
    /// </summary>
    bool juryShowed = false;
    bool forceCloseJury = false;

    public void Init(LevelScene scene)
    {
        this.scene = scene;

        buttons.Add(restartBtn);
        restartBtn.init();
        // Restart goes straight to Level.instance, so Level.instance must exist before Init is
        // called.
        restartBtn.onMouseClick = Level.instance.OnPressRestart;

        buttons.Add(pookBtn);
        pookBtn.init();
        pookBtn.onMouseClick = OnPook;

        scoresPool = new DynamicComponentPool<ScoreFont>(addScorePrefab, 0);

        jury = Instantiate(juryPrefab);
        jury.transform.parent = transform;
        // Captured once, right after parenting. Each ShowJury resets the panel to this position,
        // so every show starts from the same spot.
        initJuryPos = jury.transform.position;
        jury.gameObject.SetActive(false);

        GameObject[] golist = GameObject.FindGameObjectsWithTag("Block");
        blocks = new Block[golist.Length];
        for (int i = 0; i < golist.Length; i++)
        {
            blocks[i] = golist[i].GetComponent<Block>();
        }
        
        Refresh();

        levelNumber.text = Level.GetLevelNumFromLoadedLevelIndex().ToString();
    }

    public void Refresh()
    {
        Level.Stats st = Level.instance.stats;
        int place = Level.instance.GetPlace(st.scores);
        // Plays the effect only when the place actually changes after the first call. For example,
        // oldPlace 3 and place 2 spawns newPlaceFX under the place label.
        if (oldPlace != place)
        {
            if (oldPlace != -1)
            {
                ShowNewPlaceFX(place);
            }
            oldPlace = place;
        }

        // update score font
        scores.text = st.scores.ToString();
        // The colour arrays are read at place - 1, so place 1 uses element 0. Each array needs an
        // entry for every place GetPlace can return.
        scores.topColor = GetPlaceTopColor(place);
        scores.botColor = GetPlaceBottomColor(place);

        PreparePlace(st.scores);
    }

    void ShowNewPlaceFX(int placeNum)
    {
        GameObject go = Instantiate(newPlaceFX);
        go.transform.SetParent(place.transform, false);
    }

    Color GetPlaceTopColor(int place)
    {
        return placeTopColors[place - 1];
    }

    Color GetPlaceBottomColor(int place)
    {
        return placeBottomColors[place - 1];
    }

    void PreparePlace(int score)
    {
        string text;
        // Shows the next place to reach, one better than the current one. Current 3 becomes 2 and
        // shows "2: place2Score". Current 1 becomes 0, is clamped back to 1 and shows "1:
        // place1Score".
        int place = Level.instance.GetPlace(score) - 1;
        if (place == 0)
        {
            place = 1;
        }
        if (place == 3)
        {
            text = "3: " + Level.instance.place3Score;
        }
        else if (place == 2)
        {
            text = "2: " + Level.instance.place2Score;
        }
        else
        {
            text = "1: " + Level.instance.place1Score;
        }

        this.place.text = text;
        // The label takes the colours of the target place, not of the current place.
        this.place.topColor = GetPlaceTopColor(place);
        this.place.botColor = GetPlaceBottomColor(place);
    }

    public void ShowQuitLevelDialog()
    {
        InitDialog(quitLevelDialog);
    }

    public void ShowWinDialog()
    {
        if (openDialog != null)
        {
            // Destroying the dialog directly skips its CloseDialog callback, so the level stays
            // disabled while InitDialog opens the new dialog.
            Destroy(openDialog.gameObject);
            openDialog = null;
        }
        var win = InitDialog(winDialog) as WinDialog;
        win.UpdateScores();
    }

    public void ShowFailDialog()
    {
        if (openDialog != null)
        {
            Destroy(openDialog.gameObject);
            openDialog = null;
        }
        var dlg = InitDialog(failDialog) as FailDialog;
        // This replaces the CloseDialog callback set by InitDialog. Closing this dialog runs the
        // empty CloseFailDialog, so openDialog is not cleared and the level is not re-enabled.
        dlg.OnCloseEvent = CloseFailDialog;
        dlg.UpdateScores();
    }

    void CloseFailDialog()
    {
    }

    public bool IsBusy()
    {
        return openDialog != null;
    }

    public CommonDialog InitDialog(CommonDialog dialogPrefab)
    {
        CommonDialog dlg = Instantiate(dialogPrefab);
        // The dialog is parented to the main camera at local z 10, so it moves with the camera and
        // sits in front of it.
        dlg.transform.parent = Camera.main.transform;
        dlg.transform.localPosition = new Vector3(0, 0, 10);
        dlg.OnCloseEvent = CloseDialog;

        // Together with StopPhisic, this freezes play while the dialog is open. CloseDialog
        // reverses both steps.
        Level.instance.disable = true;
        if (Level.instance.firedTarakan != null)
        {
            Level.instance.firedTarakan.StopPhisic();
        }
        openDialog = dlg;

        return dlg;
    }

	void OnPook()
    {
		// The dialog opens only when pooks are available. With the counter at 0, the click does
		// nothing.
		if(Level.instance.curPookCounter > 0)
        {
            InitDialog(pookIntroDialog);
        }
    }

    public void ShowAddScore(Vector3 pos, int score)
    {
        // The label is forced to a fixed depth, whatever z the source position had.
        pos.z = showScoreZ;
        ScoreFont addScore = scoresPool.Request();
        addScore.gameObject.SetActive(true);
        addScore.transform.position = pos;
        addScore.font.text = "+" + score.ToString();
        addScore.StartEffect();
    }

    /// <summary>
    /// Counterpart of ShowAddScore. Each label taken from the pool there should come back here
    /// once.
    /// </summary>
    public void OnEndShowScore(ScoreFont score)
    {
        score.gameObject.SetActive(false);
        scoresPool.Return(score);
    }

    public IEnumerator ShowJury(float score1, float score2, float score3)
    {
        forceCloseJury = false;
        juryShowed = true;
        // Arrow firing is blocked for the whole jury sequence and allowed again only when the
        // coroutine reaches its end.
        Level.instance.arrow.stopFire = true;

        jury.ClearScores();

        Rect topFloor = scene.floorSprite.GetWorldRect();
        // The panel slides to the bottom edge of the floor sprite.
        float topY = topFloor.yMin;

        jury.gameObject.SetActive(true);
        jury.transform.position = initJuryPos;

        Vector3 show = jury.transform.position;
        float oldY = show.y;
        show.y = topY;

        TweenParms parms = new TweenParms().Prop("position", show).Ease(jury.showEase);

        yield return StartCoroutine(HOTween.To(jury.transform, jury.showTime, parms).WaitForCompletion());
        // Formats to one decimal place, so 8.46 shows as "8.5".
        jury.score1.text = score1.ToString("0.0");
        // If CloseJury has already been called, the pause is skipped and the next score appears at
        // once.
        if (!forceCloseJury)
            yield return new WaitForSeconds(jury.showNextScorePause);

        jury.score2.text = score2.ToString("0.0");
        if (!forceCloseJury)
            yield return new WaitForSeconds(jury.showNextScorePause);

        jury.score3.text = score3.ToString("0.0");
        // The panel stays up until CloseJury is called. Until then the coroutine does not finish
        // and stopFire stays true.
        while (!forceCloseJury)
            yield return null;

        // oldY comes from initJuryPos, so the panel slides back to its starting height.
        show.y = oldY;
        TweenParms hide = new TweenParms().Prop("position", show).Ease(jury.hideEase);

        yield return StartCoroutine(HOTween.To(jury.transform, jury.hideTime, hide).WaitForCompletion());

        jury.gameObject.SetActive(false);

        Level.instance.arrow.stopFire = false;
        juryShowed = false;
    }

    public bool IsJuryShowed()
    {
        return juryShowed;
    }

    public void CloseJury()
    {
        forceCloseJury = true;
    }

    void CloseDialog()
    {
        // Resumes the tarakan that was in flight. If none is in flight and none is selected, the
        // next one is picked.
        openDialog = null;
        Level.instance.disable = false;
        if(Level.instance.firedTarakan != null)
        {
            Level.instance.firedTarakan.StartPhisic();
        }
        else if(Level.instance.selectedTarakan == null)
        {
            Level.instance.SelectNextTarakan();
        }
    }

    public float GetJuryScores()
    {
        return jury.GetAllScores();
    }
}
