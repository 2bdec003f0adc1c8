/*
 * Results dialog shown after a level: Init wires the play, replay, exit and video buttons and
 * plays the victory sound. UpdateScores fills the three score rows from Level, works out the
 * player's place, highlights that row, shows only that place badge, moves the player's bug sprite
 * into that place and starts the badge's pulsing. CustomUpdate then drives button hover, the
 * Escape key and the pulse each frame. The video button opens a VideoDialog with this dialog as
 * its parent, and dialogShowed pauses updates until it closes.
 */
using UnityEngine;

public class WinDialog : CommonDialog
{
    const float CHECK_VIDEO_TIME = 1;

    public SimpleButton playBtn;
    public SimpleButton replayBtn;
    public SimpleButton exitBtn;

    public SimpleButton videoBtn;
    public SimpleButton superBugBtn;
    public VideoDialog videoDialog;    
    
    public  exSpriteFont score1;
    public exSpriteFont score2;
    public exSpriteFont score3;
	
	public Color gamerTopColor = new Color();
	public Color gamerBotColor = new Color();
	public Color topColor = new Color();
	public Color botColor = new Color();
	
	public exSprite tarakan1;
	public exSprite tarakan2;
	public exSprite tarakan3;
	public exSprite tarakanGamer;
	
	public exSprite place1;
	public exSprite place2;
	public exSprite place3;
	
	private exSprite placeNum;
	private bool startPlaceAnimation = false;
	
	public float animatedSpeed = 1.0f;
	private float alpha=0;
	/// <summary>
	/// Starts at 2, so the first fade-in is twice as fast as the later ones, which use 1 and -1.
	/// </summary>
	private int direct = 2;
	
	private int placeVal = 0;
	
	private float checkVideoTimer;

    public override void Init()
    {
        base.Init();

		buttons.Add(playBtn);
        buttons.Add(replayBtn);
        buttons.Add(exitBtn);
        buttons.Add(videoBtn);

		playBtn.init();
        replayBtn.init();
        exitBtn.init();
        videoBtn.init();

		playBtn.onMouseClick = playClick;
        replayBtn.onMouseClick = replayClick;
        exitBtn.onMouseClick = exitClick;
        videoBtn.onMouseClick = videoClick;
		
		SoundManager.GetInstance().PlayOneShot(SoundManager.GetInstance().victory);
    }

    public override void CustomUpdate()
    {
        if (dialogShowed)
            return;

        // The world point is narrowed to a Vector2, dropping z, for the button hit tests.
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        buttonManager.buttonsRectProcess(pos);
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			exitClick();
			return;
		}
		
		if (startPlaceAnimation) {
			// With animatedSpeed 1 and a frame of 0.02 s, alpha first climbs 0.04 per frame; once
			// above 1 it falls 0.02 per frame, and below 0 it climbs again, so it can pass 1 or 0
			// slightly before turning.
			alpha += animatedSpeed * Time.deltaTime * direct;
			if (alpha>1) {
				direct = -1;
			}
			if (alpha<0) {				
				direct = 1;
			}						
			placeNum.setAlpha(alpha);
		}
    }

    private void playClick()
    {
        Close();
        Level.instance.PlayNextLevel();
    }

    private void replayClick()
    {
        Close();
        Level.instance.ReplayLevel();
    }

    private void exitClick()
    {
        Close();
        Level.instance.GoToSelectLevel();
    }

    private void videoClick()
    {
        dialogShowed = true;
        VideoDialog dialog = (VideoDialog) CommonDialog.ShowDialog(videoDialog, CloseDialog);
        // Setting the parent lets the video dialog close this dialog as well when the video
        // finishes.
        dialog.parentDialog = this;
    }

     

    private void CloseDialog()
    {
        dialogShowed = false;
    }

    public void UpdateScores()
    {
        score1.text = Level.instance.place1Score + "";
        score2.text = Level.instance.place2Score + "";
        score3.text = Level.instance.place3Score + "";
		
		int scoreVal = Level.instance.stats.scores;

        // Defaults to first place; the branches below change this only for second or third.
        placeVal = 1;
        placeNum = place1;
		// All rows first get the normal colors; the player's row is recolored below.
		fillScore(score1);
		fillScore(score2);
		fillScore(score3);
		
		// A tie goes to the better place: with place scores 100 and 60, a player score of 60 takes
		// second place and its row shows 60.
		if(scoreVal >= Level.instance.place1Score) {
			fillScore(score1, scoreVal);
			place2.gameObject.SetActive(false);
			place3.gameObject.SetActive(false);
		} else if(scoreVal >= Level.instance.place2Score) {
			fillScore(score2, scoreVal);
			placeVal = 2;
			placeNum = place2;
			place1.gameObject.SetActive(false);
			place3.gameObject.SetActive(false);
		} else {
			fillScore(score3, scoreVal);
			placeVal = 3;
			placeNum = place3;
			place1.gameObject.SetActive(false);
			place2.gameObject.SetActive(false);
		}
		placeNum.gameObject.SetActive(true);
		
		exSprite swapWith = tarakan1;
		if (placeVal==2) {
			swapWith = tarakan2;
		} else if (placeVal==3) {
			swapWith = tarakan3;
		}
		
		// Swaps positions, not sprites, so the bug standing at the player's place moves to where
		// the player's bug was.
		if (tarakanGamer != swapWith) {
			Vector3 pos = tarakanGamer.transform.position;
			tarakanGamer.transform.position = swapWith.transform.position;
			swapWith.transform.position = pos;		
		}
		
		startPlaceAnimation = true;
	}
	
	private void fillScore(exSpriteFont score){
		score.topColor = topColor;
        score.botColor = botColor;
	}
	
	private void fillScore(exSpriteFont score, int scoreVal){
		score.text = scoreVal + "";
		score.topColor = gamerTopColor;
        score.botColor = gamerBotColor;
	}

}
