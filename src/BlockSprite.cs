/*
 * Plays the scene's block sound when an Actor-tagged rigidbody hits this block, then stays silent
 * for soundTime seconds, counted down in Update.
 */
using UnityEngine;

public class BlockSprite : CommonSprite 
{
    private float timer;
    public float soundTime = 1f;
    private bool canPlaySound = true;

    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                timer = 0;
                canPlaySound = true;
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.rigidbody != null && collision.rigidbody.tag == "Actor" && canPlaySound)
        {
            scene.playSound(scene.blockSound);
            canPlaySound = false;
            // With soundTime 1, further hits in the next second make no sound.
            timer = soundTime;
        }
    }
}
