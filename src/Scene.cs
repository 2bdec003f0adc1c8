/*
 * Sets up the level at start: it strengthens gravity, initialises every Actor, Block and Prize
 * tagged object with this scene, and builds a SpriteManager over the buttons with click and hover
 * handlers attached. Each frame it routes the pointer to the buttons, turns strelka while it is
 * dragged and lets the current actor check for a bounce peak.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene : MonoBehaviour 
{
    public ButtonSprite noga;
    public ButtonSprite strelka;
    public ButtonSprite reload;
    public exSpriteFont scoreTxt;
    public AudioClip blockSound;
    public AudioClip prizeSound;
	private SpriteManager spriteManager;
    private bool strelkaDrag = false;
    private Vector3 clickPos;
	private ActorSprite[] actors;
	private BlockSprite[] blocks;
    private PrizeSprite[] prizes;
    private int score;
    private ActorSprite currentActor;
	private void Start () 
	{
        Physics.gravity = new Vector3(0, -200, 0);

		GameObject[] actorsGO = GameObject.FindGameObjectsWithTag ("Actor");
		actors = new ActorSprite[actorsGO.Length];
		for (int i = 0; i < actorsGO.Length; i++) 
		{
			ActorSprite actor = actorsGO [i].GetComponent<ActorSprite> ();
			actor.init (this);
			actors [i] = actor;
		}
		
		GameObject[] blocksGO = GameObject.FindGameObjectsWithTag ("Block");
		blocks = new BlockSprite[blocksGO.Length];
		for (int i = 0; i < blocksGO.Length; i++) 
		{
			BlockSprite block = blocksGO [i].GetComponent<BlockSprite> ();
			block.init (this);
			blocks [i] = block;
		}

        GameObject[] prizesGO = GameObject.FindGameObjectsWithTag("Prize");
        prizes = new PrizeSprite[prizesGO.Length];
        for (int i = 0; i < prizesGO.Length; i++)
        {
            PrizeSprite prize = prizesGO[i].GetComponent<PrizeSprite>();
            prize.init(this);
            prizes[i] = prize;
        }
		
		List<CommonSprite> buttons = Utils.fillButtons(this);
		// The sprite list is null; only buttonsRectProcess is called here.
		spriteManager = new SpriteManager(null, buttons);

        noga.onMouseClick = nogaClick;
        reload.onMouseClick = reloadClick;
        strelka.onMouseEnter = strelkaEnter;

        // Needs at least one Actor. The first one the tag search returned is the one launched and
        // checked.
        currentActor = actors[0];
	}

	private void Update () 
	{		
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		spriteManager.buttonsRectProcess (mousePos);

        // --- strelka drag ---
        if (strelkaDrag)
        {
            if (!Input.GetMouseButton(0))
            {
                // The release frame still applies the rotation below.
                strelkaDrag = false;
            }
		  float mousePosY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
            float clickPosY = Camera.main.ScreenToWorldPoint(clickPos).y;

            float y = mousePosY - clickPosY;
            if (y < 70 && y > -70)
            {
                strelka.transform.localRotation = Quaternion.Euler(0, 0, y);
            }
        }

        currentActor.checkTopPosition();
	}
    // --- buttons ---
    private void strelkaEnter()
    {
        // onMouseEnter arrives on every hovered frame, so holding the button over strelka starts
        // the drag once and records the press point in screen coordinates.
        if (Input.GetMouseButton(0) && !strelkaDrag)
        {
            clickPos = Input.mousePosition;
            strelkaDrag = true;
        }
    }
    private void nogaClick()
    {
        // rotation.z is the quaternion component sin(angle/2), not degrees. At 30 degrees it is
        // about 0.259, giving an upward impulse of about 104 alongside 200 sideways.
        Vector3 pos = new Vector3(200, 400 * strelka.transform.rotation.z, 0);
        currentActor.GetComponent<Rigidbody>().AddForce(pos, ForceMode.Impulse);
    }
    private void reloadClick()
    {
        // respawn
        foreach (ActorSprite actor in actors)
        {
            // Resets position, rotation and both velocities for every actor, not only the current
            // one.
            actor.sprite.transform.position = actor.initPos;
            actor.sprite.transform.rotation = Quaternion.Euler(0, 0, 0);
            actor.sprite.GetComponent<Rigidbody>().velocity = new Vector3();
            actor.sprite.GetComponent<Rigidbody>().angularVelocity = new Vector3();
        }
        // recover prizes
        foreach (PrizeSprite prize in prizes)
        {
            prize.gameObject.SetActive(true);
        }
        // reset score
        score = 0;
        scoreTxt.text = "0";
    }
    // ----------------
    
    // --- method ---
    public void updateScore(int score)
    {
        this.score += score;
        scoreTxt.text = this.score + string.Empty;
    }
    public void playSound(AudioClip sound)
    {
        GetComponent<AudioSource>().PlayOneShot(sound);
    }
    // --------------
}
