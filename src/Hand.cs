/*
 * Shows a hint hand once the level is enabled and its arrow is active, bobbing it by shiftY in an
 * endless HOTween loop. The hand is removed on the first mouse press.
 */
using UnityEngine;
using Holoville.HOTween;

public class Hand : MonoBehaviour
{

    private bool wasInit;
    public float shiftY = -200;
    public EaseType moveType = EaseType.Linear;
    public float time = 0.5f;

    void Start()
    {
        GetComponent<exSprite>().enabled = false;
    }

    public void Show()
    {
        Vector3 shift = new Vector3(0, shiftY);
        // Relative tween from the current local position, looping without end.
        HOTween.To(transform, time, new TweenParms().Prop("localPosition", shift, true).Ease(moveType).Loops(-1, LoopType.YoyoInverse));
        GetComponent<exSprite>().enabled = true;
    }

    void Update()
    {
        if (!wasInit && !Level.instance.disable && Level.instance.arrow.gameObject.activeSelf)
        {
            wasInit = true;
            Show();
        }

        if (Input.GetMouseButtonDown(0))
        {
            Destroy(gameObject);
        }
    }
}
