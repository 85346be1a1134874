/*
 * Moves a GameObject with a BoxCollider2D through a 2D platformer world, stopping it at
 * ground-layer colliders found by fans of raycasts on each side of its box. Each frame Move (or
 * Fly) re-centres the box on the transform, turns input into speed through HorizontalMovement and
 * the jump or gravity step, lets ClampSpeeds cut that speed to the free distance the GetLimit rays
 * report and to maxSpeed, then Translate moves the transform. KnockBack and OverrideMove take over
 * that path: the first for a timed arc, the second for a displacement given from outside while
 * isOverriding is set. Init must run before any of these, since they all use parent and
 * boxCollider.
 */
using UnityEngine;

//the movement class uses simple raycasts in 4 directions to stop it from moving through walls
[System.Serializable]
public class Movement
{    
    /// <summary>
    /// Reach of every probe ray, and also the value reported for a miss, so each GetLimit result is
    /// at most 50.
    /// </summary>
    private const float RAY_DISTANCE = 50;
    /// <summary>
    /// Multiplier applied together with Time.deltaTime when speeds become per-frame displacement in
    /// ClampSpeeds and Translate, and to jump deceleration and gravity.
    /// </summary>
    public const float SCALE_JUMPSPEED = 65;
	/// <summary>
	/// Setting a value whose sign differs from the facing flips the object; e.g. facing right (1)
	/// and set to -1 gives -1 &lt; 0, so Flip runs. Zero or a same-sign value changes nothing, and
	/// only the sign matters.
	/// </summary>
	public float Direction
	{
		get
		{
			 return facingRight ? 1 : -1; 
		}
		set
		{
			if( Direction * value < 0)
            {
                Flip();
            }
		}
	}
	public bool FacingRight
    {
        get
        {
            return facingRight;
        }
    }

	
    /// <summary>
    /// Layers the probe rays test; colliders on other layers do not block movement.
    /// </summary>
    public LayerMask ground;
    
    public float gravity = 1;
    public float initJumpSpeed = 13;
    public float jumpDecel = .35f;
    public float deceleration = 100.0f;
    public float acceleration = 160.0f;

    /// <summary>
    /// When true, the speed-based flips in Move and Fly are skipped; Flip, Direction and Sync still
    /// turn the object.
    /// </summary>
    public bool lockDirection = false;
    /// <summary>
    /// Counts as grounded regardless of the rays, so StartJump can succeed in mid-air while this is
    /// set.
    /// </summary>
    public bool submerged = false;

    /// <summary>
    /// Velocity in per-second units between frames; ClampSpeeds converts it to per-frame distance
    /// only for the length of its own call.
    /// </summary>
    Vector2 speed;

    public Vector2 Speed
    {
      get
      {
       return speed; 
      } 
      set
      {
        speed = value; 
      }
    }
    
    /// <summary>
    /// Set by Init; every method that moves or probes uses these.
    /// </summary>
    GameObject parent;
    BoxCollider2D boxCollider;
    /// <summary>
    /// World-space collision box; its size comes from Init and its centre is refreshed at the start
    /// of Move, Fly and OverrideMove, so the probe points below reflect the latest of those calls.
    /// </summary>
    Rect box;

    bool facingRight = true;
    public bool isGrounded
    {
        get
        {
            // Grounded when the nearest of the three downward rays hits within half a unit, or
            // while submerged.
            return GetLimitBottom() < 0.5f || submerged;
        }
    }

    //poi to check for collisions
    public Vector2 BottomLeftPoint
    {
        get
        {
            return new Vector2(box.xMin, box.yMin);
        }
    }
    public Vector2 BottomCenterPoint
    {
        get
        {
            return new Vector2(box.xMin + box.width * .5f, box.yMin);
        }
    }
    public Vector2 CenterLeftPoint
    {
        get
        {
            return new Vector2(box.xMin, box.yMin + 0.5f * box.height);
        }
    }
    public Vector2 BottomRightPoint
    {
        get
        {
            return new Vector2(box.xMax, box.yMin);
        }
    }
    public Vector2 CenterRightPoint
    {
        get
        {
            return new Vector2(box.xMax, box.yMin + 0.5f * box.height);
        }
    }
    public Vector2 TopLeftPoint
    {
        get
        {
            return new Vector2(box.xMin, box.yMax);
        }
    }
    public Vector2 TopCenterPoint
    {
        get
        {
            return new Vector2(box.xMin + box.width * .5f, box.yMax);
        }
    }
    public Vector2 TopRightPoint
    {
        get
        {
            return new Vector2(box.xMax, box.yMax);
        }
    }
    
    public void Init(GameObject _gameObject)
    {
        parent = _gameObject;
        boxCollider = parent.GetComponent<BoxCollider2D>();
        // The size uses the collider's unscaled size; only the offset is later multiplied by
        // localScale when the box is re-centred.
        box = new Rect(0.0f, 0.0f, boxCollider.size.x, boxCollider.size.y);

        speed = new Vector2();
    }
    
    public AudioClip jumpSound;
    public AudioClip groundedSound;
    public Vector2 maxSpeed;
    /// <summary>
    /// While true, Move and Fly do nothing and KnockBack is ignored unless forced; only
    /// OverrideMove moves the object.
    /// </summary>
    public bool isOverriding = false;

    /// <summary>
    /// Set by ApplySlow; multiplies the displacement in Move, Fly and knockback, but not in
    /// OverrideMove.
    /// </summary>
    float scaleSpeed = 1.0f;
    /// <summary>
    /// Set by ApplySlipperiness; scales horizontal deceleration and acceleration.
    /// </summary>
    float scaleAccel = 1.0f;

	//handles player input.
    public void Move(float xIn)
    {
        if (isOverriding == false)
        {
            // The box must follow the transform before any ray is cast, or the limits would be
            // measured from the previous position. The offset is multiplied by the scale so a
            // flipped object (negative x scale) mirrors it.
            box.center = (Vector2)parent.transform.position + new Vector2(boxCollider.offset.x * parent.transform.localScale.x, boxCollider.offset.y * parent.transform.localScale.y);

            // During knockback, input, jumping and facing updates are all skipped until the
            // duration runs out.
            if (knockingBack)
            {
                DoKnockback();
            }
            else
            {
                //player input
                HorizontalMovement(xIn);

                // A jump in progress replaces gravity until DoJumping ends it; both write speed.y
                // from jumpSpeed.
                if (jumping)
                {
                    DoJumping();
                }
                else
                {
                    ApplyGravity();
                }

                // Must come after all speed changes and before Translate, so that the distance
                // moved this frame is the clamped one.
                ClampSpeeds();

                Translate(speed * scaleSpeed);
                
                // The 0.1 margin keeps tiny leftover speeds from flipping the sprite back and
                // forth.
                if (!facingRight && !lockDirection && speed.x > 0.1f)
                {                   
                    Flip();
                }
                if (facingRight && !lockDirection && speed.x < -0.1f)
                {
                    Flip();
                }
            }
        }
    }

    public void Fly(float xIn, float yIn)
    {
        if (isOverriding == false)
        {
            box.center = (Vector2)parent.transform.position + new Vector2(boxCollider.offset.x * parent.transform.localScale.x, boxCollider.offset.y * parent.transform.localScale.y);

            if (knockingBack)
            {
                DoKnockback(false);
            }
            else
            {
                //player input
                HorizontalMovement(xIn);
                VerticalMovement(yIn);

                // Passing false skips the wall rays, so flying is limited only by maxSpeed and can
                // pass through ground colliders.
                ClampSpeeds(false);

                Translate(speed * scaleSpeed);

                if (!facingRight && !lockDirection && speed.x > 0.1f)
                {
                    Flip();
                }
                if (facingRight && !lockDirection && speed.x < -0.1f)
                {
                    Flip();
                }
            }
        }
    }

    /// <summary>
    /// Eases speed.y toward zero by deceleration without letting it cross zero, then adds yIn times
    /// acceleration; the vertical twin of HorizontalMovement, without scaleAccel.
    /// </summary>
    void VerticalMovement(float yIn)
    {
        if (speed.y > 0)
        {
            speed.y = Mathf.Clamp(speed.y - deceleration * Time.deltaTime, 0, speed.y);
        }
        if (speed.y < 0)
        {
            speed.y = Mathf.Clamp(speed.y + deceleration * Time.deltaTime, speed.y, 0);
        }

        speed.y += acceleration * yIn * Time.deltaTime;
    }
	
	public void OverrideMove(Vector2 displace)
	{
		// locks player movment can be used to implement knockback or cutscenes.
		if (isOverriding)
		{
		
            box.center = (Vector2)parent.transform.position + new Vector2(boxCollider.offset.x * parent.transform.localScale.x, boxCollider.offset.y * parent.transform.localScale.y);

			// The clamps below compare the limits with displace times 65 times deltaTime, and
			// Translate multiplies by that factor again, so the distance actually moved is the
			// clamped value scaled once more.
			speed = displace*SCALE_JUMPSPEED*Time.deltaTime;

            speed.y = Mathf.Clamp(speed.y, -GetLimitBottom(), GetLimitTop());
            speed.x = Mathf.Clamp(speed.x, -GetLimitLeft(), GetLimitRight());

			Translate(speed);
		}
	}
    /// <summary>
    /// All movement ends here; a per-second speed vector becomes a per-frame distance through
    /// SCALE_JUMPSPEED and deltaTime.
    /// </summary>
    void Translate(Vector2 vector)
    {
		//load speed into parent
        parent.transform.Translate(vector * SCALE_JUMPSPEED * Time.deltaTime);
    }
    float jumpSpeed;

    /// <summary>
    /// Knockback state: start time and length in seconds, compared with Time.time in DoKnockback.
    /// </summary>
    bool knockingBack = false;
    float knockBackDuration = 0;
    float knockBackTime = 0;

    public void KnockBack(float direction, float duration, float scale = 1.0f, bool ignoreOverride = false)
    {
        if (!isOverriding || ignoreOverride)
        {
            knockBackTime = Time.time;
            knockBackDuration = duration;
            knockingBack = true;
            speed.y = maxSpeed.y * scale;
            // direction picks the side; e.g. maxSpeed.x 10, direction -1 and scale 0.5 give
            // speed.x -5.
            speed.x = maxSpeed.x * direction * scale;

            // ApplyGravity in DoKnockback writes jumpSpeed into speed.y each frame, so the
            // vertical arc starts from initJumpSpeed rather than the maxSpeed.y value set above.
            jumping = true;
            jumpSpeed = initJumpSpeed;
        }
    }

    void DoKnockback(bool collides = true)
    {
        if (Time.time - knockBackTime > knockBackDuration)
        {
            // On expiry horizontal speed is dropped but vertical speed kept, and nothing moves
            // this frame.
            speed = new Vector2(0,speed.y);
            knockingBack = false;
        }
        else
        {
            ApplyGravity();

            ClampSpeeds(collides);

            Translate(speed * scaleSpeed);
        }
    }

    bool jumping = false;
    public bool StartJump()
    {
        // Only from the ground and only once per jump; the return tells callers whether a jump
        // began.
        if (isGrounded && !jumping)
        {
            jumping = true;
            jumpSpeed = initJumpSpeed;
            
            if(jumpSound)
            {
                SoundManager.Play3DSound(jumpSound, parent.transform);
            }

            return true;
        }
        return false;
    }

    public bool EndJump(bool stopper = false)
	{
        // stopper cuts the rise at once; without it jumpSpeed keeps its value and ApplyGravity
        // continues from it.
        if (stopper)
        {
            speed.y = 0;
            jumpSpeed = 0;
        }

        // Returns true only when a jump was actually in progress.
        if (jumping)
        {
            jumping = false;
            return true;
        }

        return false;
    }
    void DoJumping()
    {
        // Example: initJumpSpeed 13, jumpDecel 0.35 and deltaTime 0.02 remove 0.455 per frame, so
        // after about 27 frames jumpSpeed reaches 1 or below and jumping ends.
        jumpSpeed -= jumpDecel* SCALE_JUMPSPEED * Time.deltaTime;
        // The ray limits cap the value so a rise stops at a ceiling and a fall stops at the
        // ground.
        jumpSpeed = Mathf.Clamp(jumpSpeed, -GetLimitBottom(), GetLimitTop());
        
        if (jumpSpeed <= 1)
        {
            jumping = false;
        }

        speed.y = jumpSpeed;       
    }
    void ApplyGravity()
    {
        // Bounded as in DoJumping, so standing on ground builds up no fall speed.
        jumpSpeed -= gravity * SCALE_JUMPSPEED * Time.deltaTime;
        jumpSpeed = Mathf.Clamp(jumpSpeed, -GetLimitBottom(), GetLimitTop());
        
        speed.y = jumpSpeed;
    }

    void HorizontalMovement(float xIn)
    {
        if(speed.x > 0)
        {
            speed.x = Mathf.Clamp(speed.x - deceleration * scaleAccel * Time.deltaTime, 0 , speed.x);
        }
        if (speed.x < 0)
        {
            speed.x = Mathf.Clamp(speed.x + deceleration * scaleAccel * Time.deltaTime, speed.x, 0);
        }

        // Acceleration is damped less than braking: scaleAccel 0.25 keeps 25% of deceleration but
        // (0.25+2)/3 = 75% of acceleration.
        speed.x += acceleration * ((scaleAccel+2)/3) * xIn * Time.deltaTime;
    }

    public void ClampSpeeds(bool collides = true)
    {
        // Converts speed to this frame's displacement so it can be compared with ray distances;
        // e.g. speed.x 10 with deltaTime 0.02 becomes 10 × 0.02 × 65 = 13.
        speed = speed * Time.deltaTime * SCALE_JUMPSPEED;

        if (collides)
        {
            // A right limit of 5 cuts that 13 to 5, so the object stops at the wall instead of
            // passing it.
            speed.y = Mathf.Clamp(speed.y, -GetLimitBottom(), GetLimitTop());
            speed.x = Mathf.Clamp(speed.x, -GetLimitLeft(), GetLimitRight());
        }

        speed.y = Mathf.Clamp(speed.y, -maxSpeed.y * Time.deltaTime * SCALE_JUMPSPEED, maxSpeed.y * Time.deltaTime * SCALE_JUMPSPEED);
        speed.x = Mathf.Clamp(speed.x, -maxSpeed.x * Time.deltaTime * SCALE_JUMPSPEED, maxSpeed.x * Time.deltaTime * SCALE_JUMPSPEED);

        // Converts back to per-second speed: 5 / 1.3 ≈ 3.85, which Translate turns into 5 again at
        // scaleSpeed 1. With deltaTime 0 the division is skipped and speed stays zero.
        if (Time.deltaTime != 0)
        {
            speed /= Time.deltaTime * SCALE_JUMPSPEED;
        }
    }

    /// <summary>
    /// Negating the x scale mirrors the sprite and, through the scaled offset used when
    /// re-centring, the collision box.
    /// </summary>
    public void Flip()
    {       
        facingRight = !facingRight;

        Vector3 theScale = parent.transform.localScale;
        theScale.x *= -1;
        parent.transform.localScale = theScale;
    }

    public float GetLimitBottom()
    {
        // Three rays, inset 0.2 from each corner plus the centre, so ground under either edge
        // counts; the nearest hit wins and a miss counts as RAY_DISTANCE.
        float[] collides = new float[3];

        RaycastHit2D origin = Physics2D.Raycast(BottomLeftPoint + new Vector2(.2f, 0), new Vector2(0, -1), RAY_DISTANCE, (int)ground);
        RaycastHit2D center = Physics2D.Raycast(BottomCenterPoint, new Vector2(0, -1), RAY_DISTANCE, (int)ground);
        RaycastHit2D end = Physics2D.Raycast(BottomRightPoint + new Vector2(-.2f, 0), new Vector2(0, -1), RAY_DISTANCE, (int)ground);

        collides[0] = origin.collider == null ? RAY_DISTANCE : origin.distance;
        collides[1] = end.collider == null ? RAY_DISTANCE : end.distance;
        collides[2] = center.collider == null ? RAY_DISTANCE : center.distance;

        return Mathf.Min(collides);
    }

    public float GetLimitRight()
    {
        float[] collides = new float[3];

        // Side rays run from 0.2 below the top corner, from the middle and from 0.5 above the
        // bottom corner; the smallest distance is the free space to the right.
        RaycastHit2D origin = Physics2D.Raycast(TopRightPoint + new Vector2(0, -.2f), new Vector2(1, 0), RAY_DISTANCE, (int)ground);
        RaycastHit2D center = Physics2D.Raycast(CenterRightPoint, new Vector2(1, 0), RAY_DISTANCE, (int)ground);
        RaycastHit2D end = Physics2D.Raycast(BottomRightPoint + new Vector2(0, .5f), new Vector2(1, 0), RAY_DISTANCE, (int)ground);

        collides[0] = end.collider == null ? RAY_DISTANCE : end.distance;
        collides[1] = center.collider == null ? RAY_DISTANCE : center.distance;
        collides[2] = origin.collider == null ? RAY_DISTANCE : origin.distance;

        return Mathf.Min(collides);
    }

    public float GetLimitTop()
    {
        float[] collides = new float[3];

        RaycastHit2D origin = Physics2D.Raycast(TopLeftPoint + new Vector2(.2f, 0), new Vector2(0, 1), RAY_DISTANCE, (int)ground);
        RaycastHit2D end = Physics2D.Raycast(TopRightPoint + new Vector2(-.2f, 0), new Vector2(0, 1), RAY_DISTANCE, (int)ground);
        RaycastHit2D center = Physics2D.Raycast(TopCenterPoint, new Vector2(0, 1), RAY_DISTANCE, (int)ground);

        collides[0] = origin.collider == null ? RAY_DISTANCE : origin.distance;
        collides[1] = end.collider == null ? RAY_DISTANCE : end.distance;
        collides[2] = center.collider == null ? RAY_DISTANCE : center.distance;

        return Mathf.Min(collides);
    }

    public float GetLimitLeft()
    {
        float[] collides = new float[3];

        RaycastHit2D origin = Physics2D.Raycast(TopLeftPoint + new Vector2(0, -.2f), new Vector2(-1, 0), RAY_DISTANCE, (int)ground);
        RaycastHit2D center = Physics2D.Raycast(CenterLeftPoint, new Vector2(-1, 0), RAY_DISTANCE, (int)ground);
        RaycastHit2D end = Physics2D.Raycast(BottomLeftPoint + new Vector2(0, .5f), new Vector2(-1, 0), RAY_DISTANCE, (int)ground);

        collides[0] = end.collider == null ? RAY_DISTANCE : end.distance;
        collides[1] = center.collider == null ? RAY_DISTANCE : center.distance;
        collides[2] = origin.collider == null ? RAY_DISTANCE : origin.distance;

        return Mathf.Min(collides);
    }

    /*checks the position below the player to give the extra allowable area to applied to the direction the player is looking acting as an aid for jumping problems
     * helps platforming head on issues
     */
    public float GetEdgeLeft() 
	{
		// The ray starts 200 units left of and 5 below the bottom-right corner and travels right,
		// so 200 minus the hit distance is how far left of that corner the first ground hit lies;
		// a miss returns 200.
		RaycastHit2D collide = Physics2D.Raycast(BottomRightPoint + new Vector2(-200, -5), new Vector2(1, 0), 200, (int)ground);
		
		return collide.collider == null ? 200 : 200 - collide.distance;
	}

    public float GetEdgeRight()
    {
        // Mirror of GetEdgeLeft: measured from 200 units right of the bottom-left corner,
        // travelling left.
        RaycastHit2D collide = Physics2D.Raycast(BottomLeftPoint + new Vector2(200, -5), new Vector2(-1, 0), 200, (int)ground);

        return collide.collider == null ? 200 : 200 - collide.distance;
    }

    public void Stop()
    {
		speed = new Vector2();
    }

    public void Sync(Movement other)
    {
        jumping = other.jumping;
        speed = other.speed;
        jumpSpeed = other.jumpSpeed;
        // Goes through the Direction setter, so this object's scale is flipped when its facing
        // differs.
        Direction = other.Direction;
        scaleSpeed = other.scaleSpeed;
        scaleAccel = other.scaleAccel;
    }

    public void ApplySlow(float scale)
    {
        scaleSpeed = scale;
    }
    public void RemoveSlow()
    {
        scaleSpeed = 1;
    }

    public void ApplySlipperiness(float sliperinessScale)
    {
        // e.g. 0.75 gives scaleAccel 0.25; 1 gives 0, which removes horizontal braking entirely.
        scaleAccel = 1.0f - sliperinessScale;
    }
    public void RemoveSlipperiness()
    {
        scaleAccel = 1.0f;
    }




    /// <summary>
    /// Shows the eight probe points at the box's last computed position.
    /// </summary>
    public void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawCube(BottomLeftPoint, new Vector3(5, 5, 5));
        Gizmos.DrawCube(BottomRightPoint, new Vector3(5, 5, 5));
        Gizmos.DrawCube(TopLeftPoint, new Vector3(5, 5, 5));
        Gizmos.DrawCube(TopRightPoint, new Vector3(5, 5, 5));
        Gizmos.DrawCube(CenterLeftPoint, new Vector3(5, 5, 5));
        Gizmos.DrawCube(CenterRightPoint, new Vector3(5, 5, 5));
        Gizmos.DrawCube(TopCenterPoint, new Vector3(5, 5, 5));
        Gizmos.DrawCube(BottomCenterPoint, new Vector3(5, 5, 5));
    }
}
