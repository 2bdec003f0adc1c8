/*
 * Scrolls credits text up from below the view and closes when the tween finishes or on any left
 * click. Closing tells the scene to hide the credits, saves the show-credits flag as false and
 * destroys this object.
 */
using UnityEngine;
using Holoville.HOTween;

public class Credits : MonoBehaviour 
{
	public EaseType moveType;

	public float titresTime = 8;
	public float shift=1500;
	public float startY = 310f;
	[HideInInspector]
	public MainMenu scene;
	exSpriteFont titres;

	// Use this for initialization
	void Start () 
	{	
		titres = GetComponentInChildren<exSpriteFont>();

		// World y is the negated camera y minus startY; with the camera at y 0 and the default
		// 310, the text starts at -310.
		titres.gameObject.transform.position = new Vector3(0.0f, -Camera.main.transform.position.y - startY, -10);

		// The true flag makes the move relative, lifting the text by shift units over titresTime
		// seconds.
		TweenParms tp_titres = new TweenParms().Prop("localPosition", new Vector3(0, shift), true).Ease(moveType).OnComplete(Close);
		HOTween.To(titres.transform, titresTime, tp_titres);
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Close();
		}
	}

	void Close()
	{
		scene.HideCredits();
		Profile.SaveShowCredits(false);
		Destroy(gameObject);
	}
}
