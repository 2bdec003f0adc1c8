/*
 * Slides the object endlessly between its start position and start plus slideOffset. In the editor
 * it draws the path and a marker at the far end.
 */
using UnityEngine;

using Holoville.HOTween;

public class BlockSlider : MonoBehaviour
{
    public float speed = 1;
    public Vector2 slideOffset;
    public EaseType easyType;

    void Start()
    {
        // With SpeedBased, HOTween reads speed as units per second rather than a duration. The
        // tween is not kept, so nothing here can pause it.
        HOTween.To(transform, speed,
                new TweenParms()
                .Prop("localPosition", (Vector3)slideOffset, true)
                .Loops(-1, LoopType.YoyoInverse)
                .Ease(easyType)
                .SpeedBased(true));
    }

    void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            return;
        }
 
        Gizmos.color = Color.magenta;
        Vector3 end = transform.position + (Vector3)slideOffset;
        Gizmos.DrawLine(transform.position, end);
        // The marker box has a fixed size of 50 by 20 by 30, centred on the end point.
        Gizmos.DrawWireCube(end, new Vector3(50,20,30));
    }
}
