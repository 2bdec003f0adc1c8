/*
 * Drives one bug from waiting on its pedestal, through a launch by OnFired, to its death.
 * Collisions, stalls and taps drive it while it flies. Hard block hits report pooks to Level and
 * fast hits raise clickCounter. A stall of more than ten frames calls ActivatePook, and a tap on a
 * launched bug starts the crush sequence. Falling onto the bottom border and being crushed both
 * end in OnDead, which reports the death to Level. The counters, the flight time and the top speed
 * collected along the way are sent by ProcessAchievments.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class Tarakan : MonoBehaviour
{
    /// <summary>
    /// Speed threshold above which a block hit raises clickCounter, which feeds the helm
    /// achievements.
    /// </summary>
    private const float MIN_CLICK_SPEED = 300.0f;

    public int id;
    public AudioClip	hitSound;
    public AudioClip	prizeSound;
    public AudioClip	deadSound;
    public AudioClip	gladSound;
    public GameObject	deadPS;
    public Vector3      deadPSOffset;
    public float		soundTime = 1.0f;
    /// <summary>
    /// canPlaySound and soundTimer throttle PlaySound: after one sound plays, later ones are
    /// dropped for soundTime seconds.
    /// </summary>
    bool canPlaySound = true;

    public ParticleEmitter 	tracePS;
    public ParticleEmitter 	tracePookPS;

    public bool				isInfinityPook = false;
    float					soundTimer = 0.0f;

    bool		tarakanDead = false;
    StuntController stuntController;

    //Debug properties in editor
    public DbgVector	dbgRelativeVector;
    public DbgVector	dbgVelocityVector;

    //Game options
    Vector3	fireStartPos;
    /// <summary>
    /// Distance from fireStartPos after which gravity turns on. Zero skips the check, and
    /// SetGravityOn resets it to zero.
    /// </summary>
    float	distToOnGravitation = 0.0f;
    Rect	boundRect;

    //Save current physic state. use for stop/restart game
    Vector3	saveVelocity;
    Vector3	saveAngularVelocity;

    /// <summary>
    /// oldBlock and blockClickCounter count repeated hits on the same block so the bug can be
    /// pushed off it.
    /// </summary>
    Block	oldBlock = null;
    int		blockClickCounter = 0;
    int		clickCounter = 0;
    int		pookCounter = 0;

    float	fireTime = 0.0f;

    /// <summary>
    /// Highest speed seen, sampled on collisions and on the Update after a pook.
    /// </summary>
    float   maxSpeed = 0.0f;
    bool	checkMaxSpeed	= false;
    public int kulbit	= 0;

    public void Init()
	{
		isFired = false;
		// The bug waits as a kinematic trigger, and OnFired makes the collider solid again.
		GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<Collider>().isTrigger = true;

        stuntController = GetComponentInChildren<StuntController>();
        stuntController.Init(this);

        transform.position += Vector3.forward * 0.01f;

        // CheckTouchSelect tests touches against this rect after subtracting transform.position
        // from the touch point.
        boundRect = GameObject.Find(name + "/Sprite").GetComponent<exSprite>().boundingRect;
	}

    void CheckTouchSelect(bool isFired)
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Ended)
            { 
                Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
                bool contain = boundRect.Contains(point);

                if (contain && touch.phase == TouchPhase.Began)
                {
                    if (isFired)
                    {
                        CrushTarakan();
                    }
                    else
                    {
                        // Sets the arrow's stop-fire flag and a 0.7-second timer, then selects
                        // this bug unless it is already selected.
                        Level.instance.arrow.stopFire = true;
                        Level.instance.arrow.stopClickTimer = 0.7f;
                        if (Level.instance.selectedTarakan != this)
                            Level.instance.TrySelectTarakan(this);
                    }
                }
            }
        }
    }	
	Vector3		oldPos;
    int			lastMoveZeroCount = 0;
    bool		isFired	= false;
    bool		isInfinityPookGot = false;

    void Update()
    {
        // While the level is disabled, timers, stall checks and touches all pause.
        if (Level.instance.disable)
            return;

        if (isFired)
        {
            if (soundTimer > 0.0f)
            {
                soundTimer -= Time.deltaTime;
                // The timer re-enables sounds only for a living bug.
                if (soundTimer <= 0.0f && !tarakanDead) canPlaySound = true;
            }

            if (distToOnGravitation != 0.0f)
            {
                // With distToOnGravitation at 5, gravity turns on once the bug is more than 5
                // units from its launch point.
                float length = (fireStartPos - transform.position).magnitude;
                if (length > distToOnGravitation)
                    SetGravityOn();
            }

            CheckStuck();
        }
		else if (isInfinityPook && !isInfinityPookGot && Level.instance.IsAllowSelect())
		{
            isInfinityPookGot = true;
			StartCoroutine(GetInfinityPook());
		}

        // Runs for both waiting and launched bugs, and isFired decides whether a tap crushes or
        // selects.
        CheckTouchSelect(isFired);
		
		// ActivatePook raises this flag, so the speed is sampled on a later Update rather than
		// inside ActivatePook.
		if(checkMaxSpeed)
		{
			checkMaxSpeed = false;
			MaxSpeedChecker();
		}
    }

    IEnumerator GetInfinityPook()
    {	
        canPlaySound = true;
        PlaySound(GamePrefs.instance.gotInfSound, false);

        exSprite[] sprites = GetComponentsInChildren<exSprite>();
        if (sprites.Length > 0)
        {
            sprites[0].color = GamePrefs.instance.infPookColor;
        }

        Level.instance.ShowTarakanPook(transform.position, Vector3.up);
        // The bug is lifted 5 units for 0.1 seconds and then put back.
        Vector3 offsetPos = Vector3.up * 5.0f;
        transform.position += offsetPos;
        yield return new WaitForSeconds(0.1f);
        transform.position -= offsetPos;

        Level.instance.UpdatePookCounter();
    }

    void CheckStuck()
    {
        Vector3 currPos = transform.position;
        Vector3 distVector = oldPos - currPos;
        oldPos = currPos;
        // A squared distance below 0.001 means the bug moved less than about 0.032 units that
        // frame. After ten such frames in a row, every further stalled frame calls ActivatePook
        // again until the bug moves.
        if (distVector.sqrMagnitude < 0.001f)
        {
            lastMoveZeroCount++;
            if (lastMoveZeroCount > 10)
            {
                ActivatePook(); 
            }
        }
        else
        {
            lastMoveZeroCount = 0;
        }
    }

    public bool ContainPos(Vector2 pos)
    {
        return boundRect.Contains(pos);
    }

    void SetGravityOn()
    {
        GetComponent<Rigidbody>().useGravity = true;
        distToOnGravitation = 0.0f;
    }

    void OnCollisionEnter(Collision collision)
    {
        // A dead bug ignores every collision.
        if (tarakanDead) return;

        if (GamePrefs.instance.DEBUG)
        {
            if (dbgRelativeVector != null)
            {
                DbgVector dbgVector = Instantiate(dbgRelativeVector, transform.position, Quaternion.identity);
                dbgVector.vector = collision.relativeVelocity;
            }
            if (dbgVelocityVector != null)
            {
                DbgVector dbgVector = Instantiate(dbgVelocityVector, transform.position, Quaternion.identity);
                dbgVector.vector = GetComponent<Rigidbody>().velocity;
            }
        }

        // A collision before the launch distance is reached turns gravity on early.
        if (distToOnGravitation > 0.0f)
            SetGravityOn();

        // The stunt controller sees every collision, pedestal ones included, before the tag checks
        // run.
        stuntController.OnCollided(collision);
        string tag = collision.gameObject.tag;
        // Pedestal contacts play no sound and update no counters and no top speed.
        if (tag == "Pedestal")
        {
            return;
        }

        AudioClip clip = hitSound;
        if(tag == "Block")
        {
            Level.instance.OnCollideBlock(this);
            CheckPook(collision);

            Block block = collision.gameObject.GetComponent<Block>();
            // With blockClick at 3, the first hit on a block only records it, and the fourth hit
            // in a row on that block adds forceToBlockClick to x and y. The x push follows the
            // current horizontal direction, and the count then restarts.
            if (block == oldBlock)
            {
                blockClickCounter++;
                if (blockClickCounter >= GamePrefs.instance.bugDynamics.blockClick)
                {
                    blockClickCounter = 0;
                    Vector3 newForce = new Vector3(GamePrefs.instance.bugDynamics.forceToBlockClick, GamePrefs.instance.bugDynamics.forceToBlockClick);
                    if (stuntController.rigid.velocity.x < 0.0f) newForce.x *= -1.0f;
                    stuntController.rigid.velocity += newForce;
                }
            }
            else
            {
                blockClickCounter = 0;
                oldBlock = block;
            }

            // Uses the bug's own speed, not the collision's relative velocity, to decide whether
            // the hit counts.
            float relSpeed = GetComponent<Rigidbody>().velocity.magnitude;
            if(relSpeed > MIN_CLICK_SPEED)
            {
                ++clickCounter;
            }

            if (block.sound != null)
                clip = block.sound;
        }
		else if(tag == "Prize")
		{
            Prize prize = collision.gameObject.GetComponent<Prize>();
            if (prize.sound != null)
                clip = prize.sound;
        }
		else if(tag == "BottomBorder")
		{
            // Hitting the bottom border kills the bug. The hit sound is dropped because OnDead
            // plays the death sound itself.
            clip = null;
            OnDead();
		}
        MaxSpeedChecker();

        if (clip)
            PlaySound(clip, true);
    }

    void CheckPook(Collision collision)
    {
        // A pook is awarded only when the relative speed exceeds minForceToAddPook, and its effect
        // appears at the first contact point.
        float force = collision.relativeVelocity.magnitude;
        if (force > GamePrefs.instance.minForceToAddPook)
        {
            Vector3 contactPoint = collision.contacts[0].point;
            Level.instance.ShowHitEffect(contactPoint);
            Level.instance.OnTakePooks(contactPoint, 1);
        }
    }

    public void ActivatePook()
    {
        if (tarakanDead) return;

        // For a stationary bug, len becomes 1 and the direction stays zero. UpAngle then returns
        // 0, so the upward-impulse branch runs.
        Vector3 curMoveDir = GetComponent<Rigidbody>().velocity;
        float len = curMoveDir.magnitude;
        if (len == 0.0f) len = 1.0f;
        curMoveDir /= len;

        Level.instance.ShowTarakanPook(transform.position, curMoveDir);

        float upAngle = UpAngle(curMoveDir);
        // Past the limit, the new direction points MAX_ANGLE_TO_DIRECT_FORCE degrees above
        // horizontal, mirrored when the bug moves left. The speed drops to 80% but never below
        // maxSpeedToPookImpulse. For example, with a limit of 30, a speed of 20 and a floor of 10,
        // the new velocity is about (17.3, 10).
        if (Mathf.Abs(upAngle) > GamePrefs.instance.MAX_ANGLE_TO_DIRECT_FORCE)
        {
            float correctAngle = GamePrefs.instance.MAX_ANGLE_TO_DIRECT_FORCE * Mathf.Deg2Rad;
            curMoveDir = new Vector3(Mathf.Cos(correctAngle), Mathf.Sin(correctAngle), 0.0f);
            if (upAngle < 0.0f) curMoveDir.x *= -1.0f;
            len *= 0.8f;
            if (len < GamePrefs.instance.maxSpeedToPookImpulse)
                len = GamePrefs.instance.maxSpeedToPookImpulse;

            Vector3 newVelocity = curMoveDir * len;
            GetComponent<Rigidbody>().velocity = newVelocity;
        }
        else
        {
            // Within the limit, the bug gets an upward velocity change: the full pookForce when it
            // is slower than maxSpeedToPookImpulse, otherwise 2% of it.
            float pookMultiplier = (len < GamePrefs.instance.maxSpeedToPookImpulse) ? 1.0f : 0.02f;
            float pookForce = GamePrefs.instance.pookForce * pookMultiplier;
            Vector3 force = Vector3.up * pookForce;
            GetComponent<Rigidbody>().AddForce(force, ForceMode.VelocityChange);
        }
		
		checkMaxSpeed	= true;
        pookCounter++;
        OnChangePook();
    }

    public static float UpAngle(Vector3 v)
    {
        // Atan2(x, y) measures from +y: 0 is straight up, 90 is right and -90 is left.
        return Mathf.Atan2(v.x, v.y) * Mathf.Rad2Deg;
    }

    public void PlaySound(AudioClip clip, bool allowPitch)
    {
        // Callers that must be heard set canPlaySound first, as GetInfinityPook, OnDead and
        // CrushState do.
        if (canPlaySound)
        {
            SoundManager.GetInstance().PlayOneShot(clip, allowPitch ? GamePrefs.instance.tarakanSoundFXPitchRange.RangeRandom() : 1.0f);
            canPlaySound = false;
            soundTimer = soundTime;
        }
    }

    void OnDead()
    {
        canPlaySound = true;
        PlaySound(deadSound, true);

        tarakanDead = true;
		
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Collider>().isTrigger = true;
		
        stuntController.OnDead();

        if (deadPS)
        {
            Instantiate(deadPS, transform.position + deadPSOffset, Quaternion.identity);
        }
        exSprite[] sprites = GetComponentsInChildren<exSprite>();
        if (sprites.Length > 1)
        {
            sprites[1].enabled = false;
        }
        Level.instance.OnDieTarakan(this);
        SwitchTracer(false);
        // Unity still sends collision callbacks to a disabled component, so OnCollisionEnter
        // relies on tarakanDead instead.
        this.enabled = false;
    }

    /// <summary>
    /// Mouse version of CheckTouchSelect. It also calls TrySelectTarakan on an already selected
    /// bug, and it leaves the arrow alone.
    /// </summary>
    void OnMouseDown()
    {	
        if (isFired)
        {
            CrushTarakan();
        }
        else
        {
            Level.instance.TrySelectTarakan(this);
        }
    }

    /// <summary>
    /// Only a living bug in STAY or LOOK can be selected. This check also gates OnSelectChange.
    /// </summary>
    public bool CanSelected()
    {
        return (!tarakanDead && (stuntController.GetState() == StuntController.STATE.STAY ||
                                 stuntController.GetState() == StuntController.STATE.LOOK));
    }

    /// <summary>
    /// A dead bug, or one in any stunt state other than STAY or LOOK, keeps its state.
    /// </summary>
    public void OnSelectChange(bool selected)
    {
        if (CanSelected())
        {
            stuntController.SetState(selected ? StuntController.STATE.LOOK : StuntController.STATE.STAY);
        }
    }

    public void OnFired(float distanceToOnGravity)
    {
        distToOnGravitation = distanceToOnGravity;

        // Gravity stays off until the bug travels distanceToOnGravity or hits something, and only
        // when that distance is above zero.
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Collider>().isTrigger = false;

        //hotfix for correct rotation
        Vector3 firedPos = transform.position;
        // Zeroing z also removes the 0.01 offset added in Init. The flattened point becomes the
        // origin for the gravity distance.
        firedPos.z = 0.0f;
        transform.position = firedPos;

        fireStartPos = firedPos;
        stuntController.Fire();

        SwitchTracer(true);
		
		// Starts the flight clock that ProcessAchievments turns into whole seconds.
		fireTime			= Time.time;
		
		isFired = true;
    }

    void SwitchTracer(bool flag)
    {
        // With flag true, exactly one trail emits: the plain one when Level has zero pooks, the
        // pook one otherwise. With flag false, both stop.
        int pooks = Level.instance.GetPooks();
        tracePS.emit = flag && (pooks == 0);
        tracePookPS.emit = flag && (pooks != 0);
    }

    public void OnChangePook()
    {
        SwitchTracer(!tarakanDead);
    }

    public void StopPhisic()
    {
        // Velocities are saved before the body goes kinematic, and StartPhisic puts them back, so
        // a pause resumes the flight with the same motion.
        saveVelocity = GetComponent<Rigidbody>().velocity;
        saveAngularVelocity = GetComponent<Rigidbody>().angularVelocity;
        GetComponent<Rigidbody>().isKinematic = true;
    }

    public void StartPhisic()
    {
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().velocity = saveVelocity;
        GetComponent<Rigidbody>().angularVelocity = saveAngularVelocity;
    }
	
	void MaxSpeedChecker()
	{
		float speedMag	= GetComponent<Rigidbody>().velocity.magnitude;
		if(speedMag > maxSpeed)
		{
			maxSpeed	= speedMag;
		}
	}

    void CrushTarakan()
    {
        // A crush is ignored while the level is disabled or the bug is already dead, so a second
        // tap cannot restart the sequence.
        if (Level.instance.disable || tarakanDead) return;
        StartCoroutine(CrushState());
    }

    void ShowSplashFX()
    {
        exSprite[] sprites = GetComponentsInChildren<exSprite>();
        if (sprites.Length > 1)
        {
            // Uses the text after the first underscore: Bug_Red gives red_smash. With no
            // underscore, IndexOf returns -1 and the whole lower-cased name is used.
            string type	= name.Substring(name.IndexOf("_") + 1).ToLower() + "_smash";
            int bodyId	= sprites[1].atlas.GetIndexByName(type);
            sprites[0].SetSprite(sprites[1].atlas, bodyId, false);

            exSprite pyatno	= sprites[1];
            pyatno.SetSprite(pyatno.atlas, pyatno.atlas.GetIndexByName("bug_pyatno"), false);
            pyatno.transform.localPosition	= new Vector3(0.0f, 0.0f, 15.0f);
            pyatno.transform.Rotate(Vector3.forward, Random.Range(0, 360), Space.Self);
            pyatno.transform.localScale *= Random.Range(1.0f, 1.3f);
            // Detaching the second sprite leaves the stain where the bug was crushed while the
            // body tweens away.
            pyatno.transform.parent			= null;
        }

        if (deadPS != null)
            Instantiate(deadPS, transform.position + deadPSOffset, Quaternion.Euler(0.0f, 0.0f, Random.value * 360.0f));
    }

    IEnumerator CrushState()
    {
        canPlaySound = true;
        PlaySound(GamePrefs.instance.crushSound, false);
        // Marked dead at once, so collisions and further taps are ignored while the tweens run.
        tarakanDead = true;

        GetComponent<Rigidbody>().isKinematic = true;

        // Disabled here, unlike in OnDead, which only makes the collider a trigger.
        GetComponent<Collider>().enabled = false;

        stuntController.OnCrush();

        SwitchTracer(false);
        ShowSplashFX();

        Vector3 newPos = transform.position;
        // The body moves to z 9 and drops 10 units over one second, clamped at y 0. For example,
        // from y 14 it goes to 4, and from y 4 it goes to 0.
        newPos.z = 9.0f;
        transform.position = newPos;
        newPos.y -= 10.0f;
        if (newPos.y < 0.0f) newPos.y = 0.0f;
        yield return StartCoroutine(HOTween.To(transform, 1.0f, new TweenParms().Prop("position", newPos).Ease(EaseType.EaseInSine)).WaitForCompletion());

        // Score is added after the first drop. The body then reaches y 0 over crushTime before
        // OnDead runs.
        Level.instance.AddScore(GamePrefs.instance.crushScore, transform.position);
        newPos.y = 0.0f;
        yield return StartCoroutine(HOTween.To(transform, GamePrefs.instance.crushTime, new TweenParms().Prop("position", newPos).Ease(GamePrefs.instance.crushEase)).WaitForCompletion());

        OnDead();
    }
	
	public void ProcessAchievments()
	{
		// A jury score of 30 or more sends PET, exactly zero sends SUED, and anything in between
		// sends neither.
		float juryScore	= Level.instance.gui.GetJuryScores();
		if(juryScore >= 30.0f)
		{
			AchievementManager.Send(Achieve.EVENT.PET);
		}
		else if(juryScore == 0.0f)
		{
			AchievementManager.Send(Achieve.EVENT.SUED);
		}
		
		AchievementManager.Send(Achieve.EVENT.WOODEN_HELM, clickCounter);
		AchievementManager.Send(Achieve.EVENT.STEEL_HELM, clickCounter);
		AchievementManager.Send(Achieve.EVENT.TITANIUM_HELM, clickCounter);
		
		AchievementManager.Send(Achieve.EVENT.METEORISM, pookCounter);
		AchievementManager.Send(Achieve.EVENT.GRAND_METEORISM, pookCounter);
		
		// Flight time is truncated to whole seconds, so 12.9 seconds counts as 12, and maxSpeed is
		// truncated the same way.
		int flySeconds	= (int)(Time.time - fireTime);
		AchievementManager.Send(Achieve.EVENT.DELTOPLAN, flySeconds);
		AchievementManager.Send(Achieve.EVENT.PLANE, flySeconds);
		AchievementManager.Send(Achieve.EVENT.ROCKET, flySeconds);
		
		AchievementManager.Send(Achieve.EVENT.SUPERSONIC, (int)maxSpeed);
		AchievementManager.Send(Achieve.EVENT.SUPERLIGHT, (int)maxSpeed);
		
		AchievementManager.Send(Achieve.EVENT.KULBITS1, kulbit);
		AchievementManager.Send(Achieve.EVENT.KULBITS2, kulbit);
		AchievementManager.Send(Achieve.EVENT.KULBITS3, kulbit);
		AchievementManager.Send(Achieve.EVENT.KULBITS4, kulbit);
	}
}
