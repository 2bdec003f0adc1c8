/*
 * Shows a count as "x" plus the number beside an icon, where -1 means infinite and shows an
 * infinity sign instead of the number. Each change pops all three parts to a larger or smaller
 * scale, then tweens them back to the scales recorded in Start.
 */
using UnityEngine;
using Holoville.HOTween;

public class PookCounter : MonoBehaviour 
{
	public exSprite icon;
	public exSpriteFont number;
	public exSpriteBase infinitySign;
	public EaseType easeType;
	public bool hideOnZero = true;

	public float decraseScaleFactor = 0.5f;
	public float incraseScaleFactor = 1.5f;
	public float scaleTime = 1f;

	private Vector2 initScale;
	private Vector2 initScaleSprite;
	private Vector2 initInfSignScale;
	private int oldCounter=0;

	void Start()
	{
		initScale = number.scale;
		initScaleSprite = icon.scale;
		initInfSignScale = infinitySign.scale;
		Set(0);
	}

	public void Set(int counter)
	{
		number.text = 'x' + counter.ToString();

		// Resetting oldCounter means the next non-zero value always counts as an increase.
		if (counter == 0 && hideOnZero) {
						oldCounter = 0;
						icon.enabled = false;
						number.enabled = false;
			infinitySign.enabled = false;
						return;
				}

		// A repeated -1 is not skipped, so it replays the pop, shrinking, because pookAdded is
		// false when both values are -1.
		if (oldCounter == counter && counter != -1)
						return;


	
		// For example, 3 to 5 starts at 1.5 times size, 5 to 2 starts at 0.5 times, and any change
		// to -1 from another value counts as added.
		bool pookAdded = counter > oldCounter || (counter==-1 && oldCounter!=-1);
		oldCounter = counter;
		icon.enabled = true;
		number.enabled = counter >= 0;
		infinitySign.enabled = counter==-1;

		// Killing running tweens first means rapid changes restart the pop from the fixed factor
		// instead of leaving overlapping tweens.
		HOTween.Kill(number);
		HOTween.Kill(icon);
		HOTween.Kill(infinitySign);
		
		float factor = (pookAdded?incraseScaleFactor:decraseScaleFactor);
		
		number.scale = initScale * factor;
		icon.scale = initScaleSprite * factor;
		infinitySign.scale = initInfSignScale*factor;
		
		HOTween.To(number, scaleTime, new TweenParms().Prop("scale", initScale).Ease(easeType));
		HOTween.To(icon, scaleTime, new TweenParms().Prop("scale", initScaleSprite).Ease(easeType));
		HOTween.To(infinitySign, scaleTime, new TweenParms().Prop("scale", initInfSignScale).Ease(easeType));
	}
}
