/*
 * Starts the default clip at fraction offsetK1 of its length, or at a random point when offsetK1
 * is negative, and sets its speed from speedSpread.
 */
using UnityEngine;

public class DefaultAnimationOffset : MonoBehaviour {

	public float 		offsetK1;
	
	public Vector2		speedSpread = Vector2.one;
	// Use this for initialization
	void Start () {
		AnimationState st = GetComponent<Animation>()[GetComponent<Animation>().clip.name];
		
		st.time = (offsetK1 < 0 ? Random.value : offsetK1) * st.length;
		
		st.speed = speedSpread.RangeRandom();
	}
}
