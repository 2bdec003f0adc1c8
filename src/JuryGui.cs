/*
 * Holds three score text fields that can be cleared or summed.
 */
using UnityEngine;
using Holoville.HOTween;

public class JuryGui : MonoBehaviour 
{
	public exSpriteFont score1;
	public exSpriteFont score2;
	public exSpriteFont score3;

	public EaseType showEase;
	public EaseType hideEase;

	public float showNextScorePause = 1f;
	public float showTime = 1f;
	public float hideTime = 1f;

	public void ClearScores()
	{
		score1.text = string.Empty;
		score2.text = string.Empty;
		score3.text = string.Empty;
	}

	public float GetAllScores()
	{
		// If any field fails to parse, for example an empty one after ClearScores, the result is 0
		// rather than a partial sum.
		try
		{
			return float.Parse(score1.text) + float.Parse(score2.text) + float.Parse(score3.text);
		}
		catch(System.Exception)
		{
			return 0f;
		}
	}
}
