/*
 * A collectible hit by a Tarakan-tagged collider. It plays its own sound, or the tarakan's
 * prizeSound if it has none. It then hides itself, sets realize, reports to Level.instance and
 * calls OnCatch for subclasses.
 */
using UnityEngine;
using Holoville.HOTween;

public class Prize : MonoBehaviour 
{
    public AudioClip sound;

    [HideInInspector] public bool realize = false;
    public int score = 10;

	void OnTriggerEnter(Collider collider) 
    {
		if(collider.gameObject.tag == "Tarakan")
        {
			if(sound == null)
			{
				Tarakan t = collider.gameObject.GetComponent<Tarakan>();
				if(t.prizeSound != null)
					SoundManager.GetInstance().PlayOneShot(t.prizeSound);
			}
			else
            {
                SoundManager.GetInstance().PlayOneShot(sound);
            }
			gameObject.SetActive(false);
            
			realize = true;
			
			Level.instance.OnCollect(this);
			OnCatch();
		}
	}

    protected virtual void OnCatch()
    {
    }
}
