/*
 * Toggles a block between two states when a rigidbody tagged "Tarakan" hits it. One state turns on
 * switchOnObj and the prizes under switchOnPrizes, and the other turns on switchOffObject and the
 * prizes under switchOffPrizes. The sprite switches between its starting frame and switchImg. Init
 * collects the prize components and applies the starting state. After each toggle, further hits
 * are ignored until updateBlock has counted timeSwitchDisable seconds down to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockTrigger : Block
{
    public GameObject[] switchOnObj;
    public GameObject[] switchOffObject;

    public GameObject[] switchOnPrizes;
    public GameObject[] switchOffPrizes;

    public Texture switchImg;
    public exSprite sprite;
    public float timeSwitchDisable;

    private int switchImgIndex;
    private int initImgIndex;
    private float timer;
    /// <summary>
    /// Starts true, so when Init calls switchObjects the on set is shown and the off set is hidden.
    /// </summary>
    private bool switchVal = true;
    private List<Prize> prizesOn = null;
    private List<Prize> prizesOff = null;

    public override void Init()
    {
        base.Init();
        // This is read before any switching, so it holds the sprite frame that goes with the on
        // state.
        initImgIndex = sprite.index;
        if (switchImg != null)
        {
            switchImgIndex = sprite.atlas.GetIndexByName(switchImg.name);
        }

        if (switchOnPrizes != null && switchOnPrizes.Length > 0)
        {
            prizesOn = new List<Prize>();
            // Collects the Prize components on each listed object and its children, so a whole
            // group can be toggled from one entry.
            fillPrizes(prizesOn, switchOnPrizes);
        }

        if (switchOffPrizes != null && switchOffPrizes.Length > 0)
        {
            prizesOff = new List<Prize>();
            fillPrizes(prizesOff, switchOffPrizes);
        }

        switchObjects();
    }

    private void fillPrizes(List<Prize> prizeList, GameObject[] prizesArray)
    {
        foreach (GameObject go in prizesArray)
        {
            Prize prize = go.GetComponent<Prize>();
            if (prize != null)
            {
                prizeList.Add(prize);
            }

            Prize[] childPrizes = go.GetComponentsInChildren<Prize>();
            if (childPrizes != null && childPrizes.Length > 0)
            {
                prizeList.AddRange(childPrizes);
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Comparing exactly with zero works because updateBlock sets the countdown to 0 once it
        // runs out.
        if (timer == 0 && collision.rigidbody != null)
        {
            if (collision.rigidbody.tag == "Tarakan")
            {
                switchVal = !switchVal;
                switchObjects();
                timer = timeSwitchDisable;
            }
        }
    }

    public override void updateBlock()
    {
        base.updateBlock();

        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
                timer = 0;
        }
    }

    private void switchObjects()
    {
        if (switchOnObj != null)
        {
            foreach (GameObject obj in switchOnObj)
            {
                obj.SetActive(switchVal);
            }
        }

        if (switchOffObject != null)
        {
            foreach (GameObject obj in switchOffObject)
            {
                obj.SetActive(!switchVal);
            }
        }

        if (prizesOn != null)
        {
            foreach (Prize obj in prizesOn)
            {
                // A prize whose realize flag is set keeps its current active state. The off list
                // below follows the same rule.
                if (obj.realize)
                    continue;
                obj.gameObject.SetActive(switchVal);
            }
        }

        if (prizesOff != null)
        {
            foreach (Prize obj in prizesOff)
            {
                if (obj.realize)
                    continue;
                obj.gameObject.SetActive(!switchVal);
            }
        }

        if (switchImg != null)
        {
            // switchImgIndex is only looked up when switchImg is set, and this check matches that.
            sprite.SetSprite(sprite.atlas, switchVal ? initImgIndex : switchImgIndex, false);
        }
    }
}
