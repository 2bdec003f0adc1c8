/*
 * A state machine for a bug's stunt animations. Init caches clips by name substring and takes the
 * Tarakan's Rigidbody, and Fire starts flight. OnCollided records the speed, position and vertical
 * angle of a hit. Update reads that data in the same frame to switch to bump, napope, salto or
 * spiral, and SetState plays the matching clip and orients the sprite. lastCollision is cleared at
 * the end of every Update, so a hit is seen for one frame only.
 */
using UnityEngine;
using System.Collections.Generic;

public class StuntController : MonoBehaviour 
{
	public enum STATE
	{
		STAY,
		LOOK,
		STUNT1_FLIGHT,
		STUNT2_SALTO,
		STUNT3_SPIRAL,
		STUNT4_BUMP,
        STUNT5_NAPOPE,
		DEAD,
        CRUSH,
	}

    public float stayAnimStartSpread;
    /// <summary>
    /// Computed as speed² × mass / 1000. Speed 10 and mass 2 give 0.2.
    /// </summary>
    public float lastCollisionForce = 0.0f;
    /// <summary>
    /// The angle in degrees between the velocity at impact and straight up: 0 is up, 90 horizontal,
    /// 180 down. ResetLastCollideAngle sets 1000, which is above 360, so StartSpirall rejects it.
    /// </summary>
    public float lastCollVertAngle = 0.0f;

    protected exSpriteAnimClip stayAnim = null;

	protected exSpriteAnimClip lookAnim = null;
	
	protected exSpriteAnimClip stunt1Anim = null;
	
	protected exSpriteAnimClip[] stunt2Anims = null;

	protected exSpriteAnimClip stunt3Anim = null;

	protected exSpriteAnimClip stunt4Anim = null;

    protected exSpriteAnimClip stunt5Anim = null;

	protected exSpriteAnimClip stuntFlap = null;

	STATE state = STATE.STAY;
	exSpriteAnimation spriteAnimation;
    exSprite sprite;
	
	[HideInInspector] public Rigidbody rigid;

	Collision lastCollision;
    Vector3 lastCollisionPos;
    Vector3 lastCollVelocity;

	Tarakan parent = null;

	GamePrefs.BugDynamics bugDynamics;


	public STATE GetState()
	{
		return state;
	}

	public void Init( Tarakan t )
	{
        bugDynamics = GamePrefs.instance.bugDynamics;

		// cache references
		spriteAnimation = GetComponent< exSpriteAnimation >();
		sprite = GetComponent<exSprite>();

		parent = t;

		rigid = t.GetComponent< Rigidbody >();
		
		// load clips
		stayAnim = FindAnim("Stay");
		lookAnim = FindAnim("Look");
		stunt1Anim = FindAnim("Stunt1");
		stunt2Anims = FindAnimArray("Stunt2");
		stunt3Anim = FindAnim("Stunt3");
		stunt4Anim = FindAnim("Stunt4");
        stunt5Anim = FindAnim("Stunt5");
		stuntFlap = FindAnim("Flap");
	}

	/// <summary>
	/// Collects every clip whose name contains subName. With no match it logs an error and returns
	/// an empty array.
	/// </summary>
	public exSpriteAnimClip[] FindAnimArray(string subName)
	{
        List<exSpriteAnimClip> list = new List<exSpriteAnimClip>();

		for( int i = 0; i < spriteAnimation.animations.Count; ++i)
		{
			exSpriteAnimClip clip = spriteAnimation.animations[ i ];
			if(clip.name.IndexOf(subName) != -1)
                list.Add(clip);
		}
        if(list.Count == 0)
        {
            Debug.LogError("Not found Animation " + subName, gameObject);
        }

        return list.ToArray();
	}

    /// <summary>
    /// Returns the first clip whose name contains subName. Otherwise it logs an error and returns
    /// null.
    /// </summary>
    public exSpriteAnimClip  FindAnim(string subName)
    {
        for (int i = 0; i < spriteAnimation.animations.Count; ++i)
        {
            exSpriteAnimClip clip = spriteAnimation.animations[i];
            if (clip.name.IndexOf(subName) != -1)
                return clip;
        }
        Debug.LogError("Not found Animation " + subName, gameObject);

        return null;
    }

	void Update () 
	{
		switch( state )
		{
			case STATE.STAY:
			case STATE.LOOK:
			case STATE.DEAD:
            case STATE.CRUSH:
			break;
			
			case STATE.STUNT2_SALTO:
			case STATE.STUNT3_SPIRAL:
			case STATE.STUNT4_BUMP:
			UpdateState_PlayAnimToEnd();
			break;

            case STATE.STUNT5_NAPOPE:
            UpdateState_NaPope();
            break;

			case STATE.STUNT1_FLIGHT:
			UpdateState_Flight();
			break;
			
			default:
				Debug.LogWarning("Not handled: " + state);
			break;
		}

		// Cleared after handling, so a collision reported by OnCollided drives at most one Update.
		lastCollision = null;
	}

   

    /// <summary>
    /// After a new hit, the bump or napope choice is made again. Otherwise the sprite keeps facing
    /// its horizontal direction and returns to flight once speed exceeds tuneFlightMinSpeed.
    /// </summary>
    void UpdateState_NaPope()
    {
        if (StartBumpJump())
            return;

        OrientFlip();

        if (rigid.velocity.magnitude > bugDynamics.tuneFlightMinSpeed)
            SetState(STATE.STUNT1_FLIGHT);        
    }

	/// <summary>
	/// Salto, spiral and bump states end only on a new hit or an outside SetState, such as
	/// OnAnimEndToFlight. The spiral keeps turning toward its velocity.
	/// </summary>
	void UpdateState_PlayAnimToEnd()
	{
        if(state == STATE.STUNT3_SPIRAL)
            OrientByVelocity();

		if(StartBumpJump())
			return;
	}

    /// <summary>
    /// Order matters: a fresh collision wins first, then salto, then spiral. Only if none starts
    /// does the sprite turn to face its velocity.
    /// </summary>
    void UpdateState_Flight()
    {
        if (StartBumpJump())
            return;

        if (StartSalto())
            return;

        if (StartSpirall())
            return;

        OrientByVelocity();
    }

	void OrientByVelocity()
	{
        Vector3 dir = rigid.velocity;
        // Zero velocity is skipped because its normalized vector is zero and would give no
        // direction to point up along.
        if (dir.sqrMagnitude == 0)
            return;

		transform.up = dir.normalized;
	}

	bool StartBumpJump()
	{
		if(lastCollision != null)
		{
			// Hard hits bump and soft ones go to napope. A force of 0.2 against a
			// tuneBumpOrJumpRange of 0.5 picks STUNT5_NAPOPE.
			if(lastCollisionForce > bugDynamics.tuneBumpOrJumpRange)
                SetState(STATE.STUNT4_BUMP);
            else
                SetState(STATE.STUNT5_NAPOPE);
			return true;
		}
		return false;
	}

	bool StartSalto()
	{
		// A salto needs three things: an impact angle no steeper than the maximum, enough distance
		// from the last hit, and a speed no higher than the maximum. It then counts a kulbit and
		// notifies the level.
		if(lastCollVertAngle > bugDynamics.tuneSaltoMaxVertAngle)
			return false;
			
		float dist = ( lastCollisionPos - transform.position ).magnitude;
		if(dist < bugDynamics.tuneSaltoMinDistToStart)
			return false;
			
		float speed = rigid.velocity.magnitude;
		if(speed > bugDynamics.tuneSaltoMaxSpeedToStart)
			return false;

		SetState(STATE.STUNT2_SALTO);
		parent.kulbit++;

        Level.instance.OnSalto(parent);

		return true;
	}

	bool StartSpirall()
    {
        // Accepts impact angles from tuneSpirallMinVertAngle up to 360. Because of the 1000 reset,
        // there is no spiral after Fire or a spiral until a new hit sets the angle.
        if (lastCollVertAngle > 360 || lastCollVertAngle < bugDynamics.tuneSpirallMinVertAngle)
            return false;
			
		float dist = ( lastCollisionPos - transform.position ).magnitude;
		if(dist < bugDynamics.tuneSpirallMinDistToStart)
			return false;

		SetState(STATE.STUNT3_SPIRAL);
		return true;
	}

	public void Fire()
	{
		ResetLastCollideAngle();
		SetState(STATE.STUNT1_FLIGHT);
	}

    public void OnEndStayAnim(bool isEnd)
    {
        // When the clip has not ended, it restarts with a 50% chance. The random start time, from
        // 0 up to stayAnimStartSpread, keeps bugs out of step.
        if(!isEnd )
            if( Random.value > 0.5f)
                return;

		spriteAnimation.PlayDefault();
        exSpriteAnimState state = spriteAnimation.GetCurrentAnimation();
        state.time = stayAnimStartSpread * Random.value;
    }

	public void SetState( STATE newState )
	{
		state = newState;

		switch( state )
		{
			case STATE.STAY:
				spriteAnimation.Play(stayAnim.name);
			break;
			
			case STATE.LOOK:
				spriteAnimation.Play(lookAnim.name);
			break;
			
			case STATE.STUNT1_FLIGHT:
				spriteAnimation.Play(stunt1Anim.name);
			break;
			
			case STATE.STUNT2_SALTO:
                // Rotation is reset first because flight and spiral leave the transform turned
                // toward the velocity.
                transform.localRotation = Quaternion.identity;

                ResetLastCollideAngle();
                OrientFlip();
                PlayRandomSaltoAnim();
			break;

			case STATE.STUNT3_SPIRAL:
                ResetLastCollideAngle();
				spriteAnimation.Play(stunt3Anim.name);
			break;

			case STATE.STUNT4_BUMP:
                transform.localRotation = Quaternion.identity;

				OrientFlip();
				spriteAnimation.Play(stunt4Anim.name);
			break;

            case STATE.STUNT5_NAPOPE:
                transform.localRotation = Quaternion.identity;

                OrientFlip();
                spriteAnimation.Play(stunt5Anim.name);
            break;

			case STATE.DEAD:
                transform.localRotation = Quaternion.identity;

				OrientFlip();
				spriteAnimation.Play(stuntFlap.name);
			break;

			default:
				Debug.LogWarning("Not handled: " + state);
			break;
		}
	}

    void ResetLastCollideAngle()
    {
        lastCollVertAngle = 1000;
    }

	void OrientFlip()
	{
        // The sprite should face left when moving left. HFlip runs only when the current scale
        // sign disagrees, so repeated calls do not toggle it back and forth.
        bool needFlip = rigid.velocity.x < 0;
        if (needFlip != (sprite.scale.x < 0))
        {
            sprite.HFlip();
        }	
	}

	public void PlayRandomSaltoAnim()
	{
		spriteAnimation.Play(stunt2Anims.RandomElement().name);
	}

	public void OnDead()
	{
		SetState(STATE.DEAD);
	}

	public void OnCollided(Collision collision)
	{
		// Collisions with Border-tagged objects are ignored entirely.
		if(collision.gameObject.tag == "Border")
		{	
			return;
		}

		// This runs before lastCollisionPos is overwritten. If the new hit is within
		// minCollisionDistToZalip of the previous one, the velocity gets an extra push along the
		// direction of horizontal travel.
		CheckZalip();
		
		lastCollision = collision;

        Vector3 velocity = rigid.velocity;
        lastCollisionForce = ( velocity.magnitude * velocity.magnitude * rigid.mass ) / 1000;
        lastCollisionPos = transform.position;

        lastCollVelocity = velocity;

        // Acos of the normalized y. Moving level gives y 0 and 90°; moving straight down gives y
        // -1 and 180°.
        lastCollVertAngle = Mathf.Acos(lastCollVelocity.normalized.y) * Mathf.Rad2Deg;        
	}

    void CheckZalip()
    {
        float dist = ( lastCollisionPos - transform.position ).magnitude;
		if(dist < bugDynamics.minCollisionDistToZalip)
        {
            Vector3 force = new Vector3(bugDynamics.forceToPushZalipX, bugDynamics.forceToPushZalipY);
            if (rigid.velocity.x < 0)
                force.x *= -1;
            rigid.velocity += force;
        }
    }

	public void OnAnimEndToFlight()
	{
		SetState(STATE.STUNT1_FLIGHT);
	}
	
	public void OnAnimScore()
	{
        Level.instance.AddScore(GamePrefs.instance.stuntScore, transform.position);
	}

	void DrawGizmoParams( Vector3 center, Color color, float angle, float radius )
	{
		Gizmos.color = color;
		
		// Draws two mirrored rays at the given angle from vertical, each 2 × radius long, plus a
		// wire sphere around the centre.
		Vector3 dir = 2 * radius * new Vector3(
		                         Mathf.Cos( ( 90 - angle) * Mathf.Deg2Rad ),
		                         Mathf.Sin( ( 90 - angle) * Mathf.Deg2Rad ),
		                         center.z );
		
		Gizmos.DrawRay( center, dir );
		dir.x *= -1;
		Gizmos.DrawRay( center, dir );
		
		Gizmos.DrawWireSphere( center, radius );
	}

	void PlayAnimSound(Object snd)
	{
		// Anything that is not an AudioClip is ignored.
		AudioClip clip = snd as AudioClip;
		if(clip != null)
		{
			parent.PlaySound(clip, false);
		}
	}

    public void OnCrush()
    {
        // The state is set directly, bypassing SetState. CRUSH does nothing in Update, so the bug
        // stays stopped.
        state = STATE.CRUSH;
        spriteAnimation.Stop();
    }
}
