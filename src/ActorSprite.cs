/*
 * Detects the top of a bounce for the actor that Scene checks each frame: if it climbed more than
 * MIN_ROUND_DIST above its last contact point, it freezes the rigidbody and plays "rotation1".
 * endRotationAnim later restores the saved motion.
 */
using UnityEngine;

public class ActorSprite : CommonSprite 
{
    private const float MIN_ROUND_DIST = 50f;
    private exSpriteAnimation animSprite;
    private float oldPos;
    private bool wasTopPos = false;
    private Vector3 saveVelocity;
    private Vector3 saveAngularVelocity;
    private float downPosY;
	public override void init (Scene scene)
	{
		base.init (scene);
		oldPos = transform.position.y;
        animSprite = GetComponent<exSpriteAnimation>();
	}

    public void checkTopPosition()
    {
        // A downPosY of 0 means no bounce is pending, and wasTopPos blocks a second trigger until
        // the next collision.
        if (downPosY != 0 && !wasTopPos)
        {
            if (oldPos > transform.position.y)
            {
                // This runs on the first frame the actor falls. With contact at y 100 and a peak
                // of 180, the rise is 80, which is over 50, so it rotates. Either way the bounce
                // is then closed.
                if (oldPos - downPosY > MIN_ROUND_DIST)
                {
                    wasTopPos = true;
                    saveVelocity = GetComponent<Rigidbody>().velocity;
                    saveAngularVelocity = GetComponent<Rigidbody>().angularVelocity;
                    GetComponent<Rigidbody>().isKinematic = true;
                    animSprite.Play("rotation1");
                }
                downPosY = 0;
            }
        }
        oldPos = transform.position.y;
    }
    void OnCollisionEnter(Collision collision)
    {
        // Records the height seen at the last check as the bounce's starting point.
        downPosY = oldPos;
        wasTopPos = false;
    }
    public void endRotationAnim()
    {
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().velocity = saveVelocity;
        GetComponent<Rigidbody>().angularVelocity = saveAngularVelocity;
    }
}
