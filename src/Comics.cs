/*
 * Plays a run of comic sprites while a twister sprite spins and a skip button ends the show. Each
 * page fades in, holds and fades out in a HOTween Sequence whose final callback calls Next again.
 * Once the list runs out, current is null, and the next Update destroys this object and loads the
 * SelectLevel scene. A click or a single-touch release advances early, but only after the timer
 * set by the last Next has run down.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class Comics : MonoBehaviour {

	public float fade_in_time = 1f;
	public float show_time = 1f;
	public float fade_out_time = 1f;
	public exSprite[] comics;
	public exSprite twister;
	public float twisterRotateSpeed=0.5f;
	public GameObject loaderPrefab;

	/// <summary>
	/// Seconds after each page change during which clicks are ignored.
	/// </summary>
	private const float STOP_CLICK_TIME = 1f;

	private int cur_index;

	private exSprite current;
	private Sequence sequence;
	
	private float timer;
	public SimpleButton skip;
	
	private List<SimpleButton> buttons=new List<SimpleButton>();
	private ButtonManager buttonManager;
	
	
	void Start () {

		buttons.Add(skip);
		buttonManager=new ButtonManager(buttons);

		skip.init();
		skip.onMouseClick=skipClick;
		
		Next();
	}

	void Update()
	{
		float ang=twisterRotateSpeed*Time.deltaTime;

		twister.transform.Rotate(Vector3.forward,ang,Space.Self);
		if (current == null) {
			Return();
			return;
		}

		// The timer is clamped to exactly 0 below, so this equality test works once the pause has
		// passed.
		if (timer == 0) {
			if(Input.GetMouseButtonUp(0) || (Input.touchCount==1 && Input.GetTouch(0).phase==TouchPhase.Ended)) 
			{
				OnClickNext();
			} 
		}

		if (timer > 0) {
			timer -= Time.deltaTime;
			if(timer <=0) {
				timer = 0;
			}
		}
		Vector2 pos=Camera.main.ScreenToWorldPoint(Input.mousePosition);
		buttonManager.buttonsRectProcess(pos);
	}

	public void OnClickNext () {
		// Killing the running sequence stops its completion callback from calling Next a second
		// time.
		ClearTween();
		Next();
	}

	void Return () {
		ClearTween();
		Destroy(gameObject);
		Loader.LoadScene(loaderPrefab, "SelectLevel");
	}

	void ClearTween ()
	{
		if (sequence != null) {
			sequence.Kill ();
			sequence = null;
		}
	}
	
	void Next ()
	{

		timer = STOP_CLICK_TIME;

		if (current != null) {
			current.gameObject.SetActive(false);
		}
		
		// cur_index is post-incremented, so each call moves one page on, and a null result makes
		// Update end the show.
		current = comics.SafeAt (cur_index++);
		
		if (current == null) {
			return;
		}

		current.gameObject.SetActive (true);
		
		sequence = new Sequence ();
		
		// With the default times, each page lasts 1 + 1 + 1 = 3 seconds before the callback moves
		// on.
		sequence.Append (HOTween.To(current, fade_in_time, "color", Color.white));
		sequence.AppendInterval (show_time);
		sequence.Append (HOTween.To(current, fade_out_time, "color", new Color (1,1,1,0)));
		
		sequence.AppendCallback (delegate () {
			Next ();
		});
		
		sequence.autoKillOnComplete = true;
		sequence.Play ();	
	}

	void skipClick ()
	{
 		Return ();
	}
}
