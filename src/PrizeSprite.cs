/*
 * A prize collected when an Actor-tagged rigidbody enters its trigger: it plays the prize sound,
 * hides itself and adds its score. Scene's reload brings it back.
 */
using UnityEngine;

public class PrizeSprite : CommonSprite 
{
    public int score = 10;

    void Update()
    {
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.GetComponent<Rigidbody>().tag == "Actor")
        {
            scene.playSound(scene.prizeSound);
            gameObject.SetActive(false);
            scene.updateScore(score);
        }
    }
}
