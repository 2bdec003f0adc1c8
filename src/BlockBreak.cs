/*
 * Makes a block shake and then vanish after an object tagged Tarakan hits it. The hit starts a
 * countdown. While it runs, the parent is jolted around its rest position each frame. When it
 * ends, a particle prefab is spawned and the parent is put back and hidden.
 */
using UnityEngine;

public class BlockBreak : Block
{
    
    public float radiusDestroy = 10;
    public float timeDestroy = 0.7f;
    public GameObject destroyPS;
    
    public AudioClip soundBreak;

    float timer;
    Vector3 initPos;
    Transform parent;

    public override void Init()
    {
        base.Init();

        // Needs a parent transform. The parent is what shakes and gets hidden, and its position
        // here becomes the rest point.
        parent = gameObject.transform.parent;
        initPos = parent.position;
    }


    void OnCollisionEnter(Collision collision)
    {
        // A hit while the countdown runs is ignored, so the delay is not restarted.
        if(timer == 0 && collision.gameObject.tag == "Tarakan")
        {
            timer = timeDestroy;
        }
    }

    public override void updateBlock()
    {
        base.updateBlock();

        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                timer = 0;
                // The effect spawns at the parent's last shaken position.
                Instantiate(destroyPS, parent.position, Quaternion.identity);
                // The parent goes back to its rest point before it is deactivated, so it reappears
                // there if it is reactivated. The zeroed timer lets a later hit start over.
                parent.position = initPos;
                parent.gameObject.SetActive(false);

                if (soundBreak != null)
                {
                    SoundManager.GetInstance().PlayOneShot(soundBreak);
                }
            }
            else
            {             
                // Each offset is between 0 and radiusDestroy, so with the default of 10 the parent
                // jumps up to 10 units right and up, never left or down.
                parent.position = new Vector3(initPos.x + Random.Range(0, radiusDestroy),
                                                         initPos.y + Random.Range(0, radiusDestroy),
                                                         initPos.z);
            }
        }   
    }
}
