/*
 * Plays a score pop-up: the font rises by showScoreOffset over showScoreTime. When it finishes, it
 * hands itself back to the level GUI.
 */
using UnityEngine;
using Holoville.HOTween;

public class ScoreFont : MonoBehaviour 
{
    public float showScoreOffset;
    public float showScoreTime = 1;
    public EaseType showScoreEase;

    public exSpriteFont font;

    private Tweener tweener;

    void Awake()
    { 
        // AutoKill(false) keeps the tween alive after it completes, so StartEffect can replay it
        // any number of times.
        tweener = HOTween.To(font.transform, showScoreTime, new TweenParms().Prop("localPosition",new Vector3(0, showScoreOffset, 0),true).Ease(showScoreEase).OnComplete(OnEndTween).AutoKill(false));
        // The tween is built paused, so nothing moves until StartEffect is called.
        tweener.Pause();
    }

    public void StartEffect()
    { 
        tweener.Restart();
    }

    void OnEndTween()
    { 
        Level.instance.gui.OnEndShowScore(this);
    }
}
