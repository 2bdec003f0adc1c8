/*
 * Fades a final comic in over showTime seconds at the camera's height. Once the fade has finished,
 * a left click sets the show-credits flag and loads the MainMenu scene.
 */
using UnityEngine;
using Holoville.HOTween;

public class FinalComics : MonoBehaviour {

	exSprite sprite;
	/// <summary>
	/// Set only by the fade's completion callback, so clicks during the fade are ignored.
	/// </summary>
	bool canClose = false;
	public float showTime = 1;

	// Use this for initialization
	void Start () {
		gameObject.transform.position = new Vector3(0.0f, Camera.main.transform.position.y, -10);
		sprite = GetComponentInChildren<exSprite>();
		sprite.setAlpha(0);
		HOTween.To(sprite, showTime, new TweenParms().Prop("color", Color.white).OnComplete(Showed));
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(canClose && Input.GetMouseButtonDown(0))
		{
			Profile.SaveShowCredits(true);
			Loader.LoadScene(Level.instance.loaderPrefab, "MainMenu");
			Destroy(gameObject);
		}
	}

	void Showed()
	{
		canClose = true;
	}
}
