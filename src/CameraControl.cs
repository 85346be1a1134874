/*
 * Singleton camera, reached through the static current, that follows a target transform within the
 * level bounds. It adds look-up and look-down offsets while the stick is held, smooths vertical
 * following, caps horizontal speed to the character's maximum speed, applies optional screen
 * shake, and then updates the parallax background. Update only reads input, and the position is
 * recalculated only when UpdatePosition is called. The static setters write into current, so an
 * instance must have run Awake first. While blocked is set, SetTarget is ignored, and loading a
 * level clears blocked.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
	public const float MIN_X = 640;
	public const float MIN_Y = 352;
	private const float MAX_Y = 9999;
	public const float MAX_OFFSET = 250;
	public ParallaxBackground background;
	public static CameraControl current;
	private Vector2 boundary;
	public bool tileVertically;
	private float minY;
	public static bool blocked;
	private float maxX;
	private float z;
	public bool applyMinY = true;
	[HideInInspector]
	public Transform target;
	public Vector2 shift = new Vector2();
	public float lerpYSpeed = 0.05f;
	private float maxXSpeed = 1;

	private float duration = 0.0f;
	private float intensity = 0.0f;
	private float decayRate;
	private float lastGroundedY;

	public int lookOffset = 360;
	public float lookHoldTime = 0.5f;
	private bool lookUp;
	private bool lookDown;
	private float lookUpTimer;
	private float lookDownTimer;

	public float MaxX { get { return maxX; } }
	/// <summary>
	/// Top and Bottom treat the view as reaching 360 units above and below the camera centre.
	/// </summary>
	public static float Top { get { return current.transform.position.y + 360; } }
	public static float Bottom { get { return current.transform.position.y - 360; } }

	// Use this for initialization
	void Awake() {
		if (current == null) { 
			current = this;
		}
		else {
			Debug.LogWarning("Attempted to instantiate a second cameracontrol");
		}
		background.Init(1280, transform);
		z = transform.position.z;
	}

	void Start() {
		SetTarget(PartyManager.GetCurrentChar().transform);
		current.lastGroundedY = current.target.position.y;
	}
	
	// Update is called once per frame
	void Update() {
		// Holding vertical input past 0.9 for lookHoldTime seconds sets the matching look flag.
		// Pushing the other way resets the opposite timer, and releasing resets both timers and
		// both flags.
		if(Input.GetAxis("Vertical") > 0.9f) {
			lookUpTimer += Time.deltaTime;
			if(lookUpTimer >= lookHoldTime) {
				lookUp = true;
			}
			else {
				lookUp = false;
			}
			lookDownTimer = 0;
		}
		else if(Input.GetAxis("Vertical") < -0.9f) {
			lookDownTimer += Time.deltaTime;
			if(lookDownTimer >= lookHoldTime) {
				lookDown = true;
			}
			else {
				lookDown = false;
			}
			lookUpTimer = 0;
		}
		else {
			lookUpTimer = 0;
			lookDownTimer = 0;
			lookUp = false;
			lookDown = false;
		}
	}

	public static void SetBounds(Vector2 _boundary) {
		current.boundary = _boundary;
		// maxX is the right edge minus MIN_X, so the camera centre stays MIN_X away from both
		// horizontal edges. For example, a boundary x of 3000 gives a maxX of 2360.
		current.maxX = current.boundary.x - MIN_X;
		current.minY = MIN_Y;
	}

	public static void SetBounds(Vector2 _boundary, float _minY) {
		current.boundary = _boundary;
		current.maxX = current.boundary.x - MIN_X;
		current.minY = _minY;
	}

	public static void SetMinY(float _minY) {
		// Unlike the two-argument SetBounds, this adds MIN_Y to the value it is given.
		current.minY = _minY + MIN_Y;
	}

	public static void SetTarget(Transform _target) {
		if(!blocked) {
			if(current == null) {
				Debug.LogWarning("Attempted to set target for CameraControl without an instance in the scene");
			}
			current.target = _target;
		}
	}

	public static void CameraShake(float _intensity, float _duration, float _decayRate) {
		if(GameStatsManager.getScreenShake()) {
			current.intensity = _intensity;
			current.duration = _duration;
			current.decayRate = _decayRate;
		}
	}

	public static void UpdatePosition() {
		current.CalculatePosition();
	}

	private void CalculatePosition() {
		Vector3 calculatedPos = target.position + (Vector3)shift;
		if(current.lookUp) {
			calculatedPos += new Vector3(0, lookOffset, 0);
		}
		if(current.lookDown) {
			calculatedPos += new Vector3(0, -lookOffset, 0);
		}

		// Calculate desired position
		calculatedPos.x = Mathf.Clamp(calculatedPos.x, MIN_X, maxX);
		if(current.applyMinY) {
			calculatedPos.y = Mathf.Clamp(calculatedPos.y, minY, MAX_Y);
		}

		// While the character is airborne, the desired y stays at the last grounded value, so
		// jumps do not pull the camera up and down.
		if(PartyManager.GetCurrentChar().IsGrounded)
			lastGroundedY = calculatedPos.y;
		else
			calculatedPos.y = lastGroundedY;

		// Lerp Y-Axis movement for a smoother following
		Vector3 lastPos = current.transform.position;
		// Each call closes lerpYSpeed of the remaining vertical gap: at 0.05, a 100-unit gap
		// shrinks by 5. The result is then kept within MAX_OFFSET of the target, so a long fall
		// cannot leave the target off screen.
		calculatedPos.y = Mathf.Lerp(lastPos.y, calculatedPos.y, current.lerpYSpeed);
		calculatedPos.y = Mathf.Clamp(calculatedPos.y, target.position.y - MAX_OFFSET, target.position.y + MAX_OFFSET);

		// Clamp X-Axis movement for a smoother following
		maxXSpeed = PartyManager.GetCurrentChar().MaxSpeed.x * Time.deltaTime * Movement.SCALE_JUMPSPEED;
		// From its current x, the camera moves at most the character's max speed times deltaTime
		// times the jump scale per call.
		calculatedPos.x = Mathf.Clamp(calculatedPos.x, current.transform.position.x - maxXSpeed, current.transform.position.x + maxXSpeed);

		if(duration > 0.0f) {
			// Shake adds a random offset inside a circle of radius intensity, and a larger
			// decayRate makes duration run out faster. Going through Vector2 drops z, which is
			// restored below.
			calculatedPos = new Vector2(calculatedPos.x, calculatedPos.y) + Random.insideUnitCircle * intensity;
			duration -= Time.deltaTime * decayRate;
		}
		else
			duration = 0.0f;

		// Reapply z value
		calculatedPos.z = z;

		// Set position
		transform.position = calculatedPos;
		// tileVertically chooses between the one-axis and two-axis parallax update.
		if(!tileVertically)
			background.Update1DBackground();
		else
			background.Update2DBackground();
	}

	public static Transform GetCameraPosition() {
		return current.transform;
	}

	void OnLevelWasLoaded(int level) {
		blocked = false;
	}
}
