/*
 * Drives a level obstacle. On Start it can set up endless there-and-back tweens that shift the
 * object by moveOffset and turn it by rotateAngle about z. Each frame it can instead spin the
 * object steadily. SetDisabled pauses or resumes those tweens and stops the spin, and in the
 * editor a gizmo marks where the move ends.
 */
using Holoville.HOTween;
using UnityEngine;

public class Block : MonoBehaviour
{
    public float timeForMove = 1f;
    public float timeForRotation = 1f;
    public Vector2 moveOffset;
    public EaseType moveType;
    public float rotateSpeed;
    public float rotateAngle;
    public EaseType rotationType;
    public AudioClip sound;

    /// <summary>
    /// Both stay null when the matching offset or angle is zero, so every use checks for null
    /// first.
    /// </summary>
    private Tweener moveTween;
    private Tweener rotateTween;
    private bool disabled;

    void Start()
    {
        Init();
    }

    void Update()
    {
        updateBlock();
    }

    public virtual void Init()
    {
        if (moveOffset != Vector2.zero)
        {
            // The tween is relative: localPosition goes from its start to start plus moveOffset
            // and back again, and -1 loops means it never stops.
            moveTween = HOTween.To(this.transform, timeForMove, new TweenParms().Prop("localPosition", (Vector3)moveOffset, true).Loops(-1, LoopType.YoyoInverse).Ease(moveType));
        }

        if (rotateAngle != 0)
        {
            rotateTween = HOTween.To(this.transform, timeForRotation, new TweenParms().Prop("rotation", new Vector3(0,0, rotateAngle), true).Loops(-1, LoopType.YoyoInverse).Ease(rotationType));
        }
    }

    public virtual void updateBlock()
    {
        // The steady spin runs only when there is no rotation tween, so the two never fight over
        // the rotation. rotateSpeed is in degrees per second, so 90 makes a quarter turn each
        // second.
        if (!disabled && rotateSpeed != 0 && rotateAngle == 0)
        {
            float angle = rotateSpeed * Time.deltaTime;
            transform.Rotate(Vector3.forward, angle, Space.Self);
        }
    }

    public void SetDisabled(bool disabled)
    {
        this.disabled = disabled;

        
        // The flag is stored before this check, so an inactive block still stops spinning. Its
        // tweens are left as they are.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (disabled)
        {
            if (moveTween != null)
            {
                moveTween.Pause();
            }

            if (rotateTween != null)
            {
                rotateTween.Pause();
            }
        }
        else
        {
            if (moveTween != null)
            {
                moveTween.Play();
            }

            if (rotateTween != null)
            {
                rotateTween.Play();
            }
        }
    }

    void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            return;
        }

        //draw destination point for move
        if (moveOffset != Vector2.zero)
        {
            Gizmos.color = Color.magenta;
            Vector3 end = transform.position + (Vector3)moveOffset;
            Gizmos.DrawLine(transform.position, end);
            // The marker box has a fixed size of 50 by 20 by 30, centred on the end point.
            Gizmos.DrawWireCube(end, new Vector3(50, 20, 30));
        }
    }
}
