/*
 * Aims and launches a Tarakan. SetTarget places this arrow on the target and points it straight
 * down. Dragging a touch or the mouse then turns the arrow toward the pointer and stretches it
 * with distance, and releasing fires. The angle is clamped to angleRange, and the stretch sets
 * curStrength. Fire passes the target to Level.instance, gives its rigidbody an impulse along the
 * arrow and hides this object, so SetTarget must be called again for the next shot.
 */
using UnityEngine;

public class FireArrow : MonoBehaviour
{

    public Vector2 scaleRange = new Vector2(0.5f, 1f);
    public Vector2 strengthRange = new Vector2(1, 100);

    public exSprite arrowSprite;

    private Tarakan targetTarakan;

    public float minAngle;

    private Vector2 angleRange;

    public float minDistFromFirstClick = 10;

    public float addArrowLen = 0;

    private bool isTargeting = false;

    private float arrowLen;
    private float curAngle;
    private float curStrength;

    [HideInInspector]
    public bool updating = false;

    [HideInInspector]
    public float stopClickTimer = 0;

    private Vector3 lastClickPos;

    public bool stopFire = false;

    void Start()
    {
        // With minAngle 10 this gives -170 to -10 degrees. The arrow can then only point below the
        // horizontal, and at least minAngle away from it.
        angleRange = new Vector2(minAngle - 180, -minAngle);
        arrowLen = arrowSprite.boundingRect.width;
    }

    public void SetTarget(Tarakan target)
    {
        targetTarakan = target;

        if (targetTarakan)
        {
            Enable();
            transform.position = targetTarakan.transform.position;
            arrowSprite.transform.rotation = Quaternion.AngleAxis(-90, Vector3.forward);
        }
        else
        {
            Disable();
        }
    }

    void Update()
    {
        if (stopClickTimer > 0)
        {
            stopClickTimer -= Time.deltaTime;
            // This countdown clears stopFire once stopClickTimer drops below zero. The timer then
            // stays negative and stops counting.
            if (stopClickTimer < 0)
                stopFire = false;
        }

        if (Input.touchCount > 0)
        {
            if (!stopFire)
            {
                Touch touch = Input.GetTouch(0);
                Vector3 pos = Camera.main.ScreenToWorldPoint(touch.position);
                if (touch.phase == TouchPhase.Moved)
                {
                    UpdateAngle(pos);
                    UpdateStrength(pos);
                    lastClickPos = pos;
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    // The release point is passed relative to the arrow's origin. If
                    // ContainsTarakan accepts it, the release does not fire.
                    if (!Level.instance.ContainsTarakan(pos - transform.position))
                    {
                        Fire();
                    }
                }
            }
        }
        else
        {

            Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (Input.GetMouseButtonDown(0))
            {
                lastClickPos = mPos;
            }

            // Mouse aiming and firing only begin once the pointer is more than
            // minDistFromFirstClick away from where the button was pressed.
            if ((lastClickPos - mPos).magnitude > minDistFromFirstClick)
            {
                if (Input.GetMouseButton(0))
                {
                    UpdateAngle(mPos);
                    UpdateStrength(mPos);
                }

                if (Input.GetMouseButtonUp(0) && !stopFire)
                {
                    Fire();
                }
            }
        }
    }

    void UpdateAngle(Vector3 mousePos)
    {
        updating = true;
        Vector3 arrowStartPoint = transform.position;

        mousePos -= arrowStartPoint;

        float angle = Mathf.Atan2(mousePos.y, mousePos.x) * Mathf.Rad2Deg;
        // An angle above 90 is moved to its negative equivalent, so 135 becomes -225. A pointer up
        // and to the left then clamps to the left limit instead of the right one.
        if (angle > 90)
        {
            angle -= 360;
        }
        curAngle = Mathf.Clamp(angle, angleRange.x, angleRange.y);

        arrowSprite.transform.eulerAngles = new Vector3(0, 0, curAngle);
    }

    void UpdateStrength(Vector3 mousePos)
    {
        Vector3 dist = transform.position - mousePos;
        dist.z = 0;
        // Example: with arrowLen 100, addArrowLen 0, offset.x 0 and the pointer 75 units away,
        // scaleX is 0.75. With scaleRange 0.5 to 1, t is 0.5.
        float scaleX = (dist.magnitude - arrowSprite.offset.x) / (arrowLen + addArrowLen);
        scaleX = Mathf.Clamp(scaleX, scaleRange.x, scaleRange.y);
        float t = (scaleX - scaleRange.x) / (scaleRange.y - scaleRange.x);

        arrowSprite.scale = new Vector2(scaleX, 1);

        //set the power of fire
        curStrength = strengthRange.RangeLerp(t);
    }

    void Fire()
    {
        // No shot without a target or before a drag has set this shot's strength.
        if (targetTarakan == null || curStrength == 0)
            return;

        Level.instance.OnFired(targetTarakan);

        // The body must stop being kinematic before AddForce, because Unity applies no force to a
        // kinematic rigidbody.
        targetTarakan.GetComponent<Rigidbody>().isKinematic = false;

        Vector3 dir = arrowSprite.transform.right * curStrength;

        targetTarakan.GetComponent<Rigidbody>().AddForce(dir, ForceMode.Impulse);

        // This is the arrow's length as drawn, and it is passed to the target's OnFired.
        float dist = arrowSprite.width * arrowSprite.scale.x + arrowSprite.offset.x;

        targetTarakan.OnFired(dist);

        // Clearing the target keeps the release from firing twice; SetTarget must be called again
        // before the next shot, and a drag must set its strength.
        targetTarakan = null;
        updating = false;
        curStrength = 0;

        Disable();
    }

    void Enable()
    {
        gameObject.SetActive(true);
    }

    void Disable()
    {
        gameObject.SetActive(false);
    }
}
