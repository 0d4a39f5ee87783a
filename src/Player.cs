/*
 * Drives the player's boat as a state machine. Each frame UpdateState pins the root to its
 * starting height and runs the current state's update, while EnterState runs a one-time entry step
 * and then records the new state. Driving reads the input axes to move and turn the root inside a
 * disc around the world origin, and eases a separate visuals transform after it. Touching a
 * whirlwind trigger spins the visuals and pulls the boat inward for the whirlwind's trapped time.
 * A recovery period that scrambles the compass follows, and then driving resumes. Sinking lowers
 * and pitches the boat over timeToSink seconds.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public enum PlayerState { Invalid = -1, Driving, InWhirlwind, RecoveringControl, Sinking, Count }

    [Header("Movement")]
    [Space(10)]
    public float maxFwdSpeed = 5f; 
	public float fwdAcceleration = 5f;
	public float fwdDecceleration = 10f; 
	public float brakeDeccelerationFactor = 2f;
	public float turnSmoothness = 160f;
	public float turnSpeed = 10f; 
	public float snapRotationToFwdSmoothness = 0.4f; 
	public float maxDistFromWorldCenter = 10f; 
	public float sinkBoatHeight = 1f;
	public float joinWhirlwindDeccelerationFactor = 4f;
    public float waterTrailFactor = 2f;
    public float sinkPitchOffset = 40f;
    public float timeToSink = 3f;
    public Transform playerVisuals;
    public RumScript rumScript;
    private CharacterController charControl;
	private float currLocalFwdSpeed = 0f;

	/// <summary>
	/// Yaw target built up by steering input. The root is slerped toward it, so turning comes from
	/// this value rather than from the current rotation.
	/// </summary>
	private Vector3 targetEulerAngles = Vector3.zero;

	/// <summary>
	/// Starts as Invalid, so the first EnterState(Driving) from Init is not skipped as a repeat.
	/// </summary>
	private PlayerState currState = PlayerState.Invalid;

	private Whirlwind currWhirlWindIn = null;
	
	private bool forcedToDecelerate = false;

	private bool startBoatSpinning = false;
	private float timeTrappedInWhirl = 0f;

    /// <summary>
    /// Height recorded in Init. Every frame the root is put back to this height before the state
    /// update runs.
    /// </summary>
    private float startingY = 0f;

    public bool FinishedSinking
    {
        get { return finishedSinking; }
    }


    public Transform PlayerVisuals
    {
        get { return playerVisuals; }
    }

    public Coins CoinScript
    {
        get { return coinsScript; }
    }

    public PlayerState CurrState
    {
        get { return currState; }
    }

    /// <summary>
    /// RumScript only drains or refills while the player is enabled.
    /// </summary>
    private void OnEnable() {
        rumScript.enabled = true;
    }

    private void OnDisable() {
        rumScript.enabled = false;
    }

    // Start is called before the first frame update
    void Start() {
        Init();
    }

	// Update is called once per frame
	private void Update () {

        // The smoothed delta is used rather than the raw one, so a single slow frame doesn't make
        // speed or turning jump.
        float dt = Time.smoothDeltaTime;

		UpdateState(dt);	
	}

	/// <summary>
	/// One trigger can start a whirlwind and the shovel phase at once, if it carries both
	/// components.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		Whirlwind w = other.gameObject.GetComponent<Whirlwind>();
		if (w != null)
		{
			EnterState(PlayerState.InWhirlwind, w);
        }

        IslandGoal ig = other.gameObject.GetComponent<IslandGoal>();
        if (ig != null)
        {
            Singleton<MyGameManager>.Instance.EnterState(MyGameManager.GameState.ShovelPhase, ig);
        }
	}

    /// <summary>
    /// Init runs from Start and caches the sibling components. Seeding targetEulerAngles from the
    /// current rotation keeps the first Turn from snapping the boat.
    /// </summary>
    private void Init() {
        theCompass = GetComponent<PlayerCompass>();
        coinsScript = GetComponent<Coins>();
        startingY = transform.position.y;
        rumScript = GetComponent<RumScript>();
        charControl = GetComponent<CharacterController>();
        targetEulerAngles = transform.rotation.eulerAngles;
        EnterState(PlayerState.Driving, null);
    }

	/// <summary>
	/// Re-entering the current state is ignored, so entry steps such as resetting timers run once
	/// per change. A value with no case, such as Invalid or Count, is logged and still recorded.
	/// </summary>
	public void EnterState(PlayerState newState, Whirlwind whirlwind)
	{
		if (newState == currState)
		{
			return;
		}

		switch (newState)
		{
			case PlayerState.Driving:
			{
				EnterDrivingState();
                break;
			}

			case PlayerState.InWhirlwind:
				{
					EnterInWhirlWindState(whirlwind);
					break;
				}

            case PlayerState.Sinking:
                {
                    EnterSinkingState();
                    break;
                }

            case PlayerState.RecoveringControl:
                {
                    EnterInRecoveringControlState();
                    break;
                }

			default:
				{
					Debug.Log("There's no such state in the player" + currState);
					break;
				}
		}
		currState = newState;
	}

    private void EnterSinkingState()
    {
        startingHeightToSinkFrom = transform.position.y;
        // The starting height and rotation are captured once here. UpdateSinking lerps away from
        // them every frame.
        initEulers = transform.rotation.eulerAngles;
    }

    private void EnterInRecoveringControlState()
    {
        timeRecoveringControl = 0f;
        // Clearing the flag lets UpdateDriving steer again during recovery.
        forcedToDecelerate = false;
    }

    private void EnterDrivingState()
    {
        forcedToDecelerate = false;
    }

    private void EnterInWhirlWindState(Whirlwind whirlwind)
    {
        Singleton<CameraManager>.Instance.SwitchToWhirlCam(whirlwind);
        currWhirlWindIn = whirlwind;
        timeTrappedInWhirl = 0f;
        // While the flag is set, any UpdateDriving call only slows the boat.
        ForceDecelerating(true);
        StartBoatSpinning();
    }

	private void UpdateState(float dt)
	{
        // The sinking update writes its own height after this pin and recomputes it from the
        // stored start height each frame, so the pin does not undo the sink.
        Vector3 pinnedPos = new Vector3(transform.position.x, startingY, transform.position.z);
        transform.position = pinnedPos;
        switch (currState)
		{
			case PlayerState.Driving:
			{
				UpdateDriving(dt);
				break;
			}
		
			case PlayerState.InWhirlwind:
			{
				UpdateInWhirlWind(dt);
				break;
			} 

            case PlayerState.Sinking:
            {
                UpdateSinking(dt);
                break;
            }

            case PlayerState.RecoveringControl:
            {
                UpdateRecoveringControl(dt);
                break;
            }

				
			default:
			{
				Debug.Log("There's no such state in the player" + currState);
				break;
			}
		}
	}

    private void UpdateSinking(float dt)
    {
        // Once the sink ends, the final height is written each frame to override the pin.
        if (stop)
        {
            float finalHeight = startingHeightToSinkFrom - sinkBoatHeight;
            transform.position = new Vector3(transform.position.x, finalHeight, transform.position.z);
            return;
        }

        sinkingTimer += dt;

        // With a start height of 0, sinkBoatHeight 1, timeToSink 3 and sinkPitchOffset 40, the
        // value at 1.5 s is 0.5. That puts y at -0.5 and lowers the pitch angle by 20 degrees.
        float amount = sinkingTimer / timeToSink;

        amount = Mathf.Clamp(amount, 0f, 1f);

        float targetSinkHeight = startingHeightToSinkFrom - sinkBoatHeight;

        Vector3 playerOrigPos = new Vector3(transform.position.x, startingHeightToSinkFrom, transform.position.z);

        Vector3 playerTargetPos = new Vector3(transform.position.x, targetSinkHeight, transform.position.z);

        Vector3 sinkPos = Vector3.Lerp(playerOrigPos, playerTargetPos, amount);

        transform.position = sinkPos;

        Quaternion origRot = Quaternion.Euler(initEulers);
        Quaternion targetRot = Quaternion.Euler(new Vector3(initEulers.x - sinkPitchOffset, initEulers.y, initEulers.z));
        Quaternion newRot = Quaternion.Slerp(origRot, targetRot, amount);

        transform.rotation = newRot;

        if (sinkingTimer >= timeToSink)
        {
            stop = true;
            finishedSinking = true;
            sinkingTimer = timeToSink;
        }    
    }

    private float timeRecoveringControl = 0f;
    
    private void UpdateRecoveringControl(float dt)
    {
        // The boat is steerable during recovery, while the compass below is given a random angle
        // every frame.
        UpdateDriving(dt);
        timeRecoveringControl += dt;

        // Random.Range with int arguments returns an integer from -180 to 179. The angle is the
        // yaw of that random vector around the up axis.
        float x = Random.Range(-180, 180);
        float y = Random.Range(-180, 180);
        float z = Random.Range(-180, 180);
        float newAngle =  Vector3.SignedAngle(Vector3.forward, new Vector3(x, y, z), Vector3.up);
        theCompass.compass.rectTransform.eulerAngles = new Vector3(0f, 0f, -newAngle);

        if (timeRecoveringControl >= Whirlwind.timeUncontrolled)
        {
            EnterState(PlayerState.Driving, null);
        }
    }

    private void UpdateIslandIdleState(float dt)
    {

    }

	private void UpdateDriving(float dt)
	{
		// Set while trapped in a whirlwind, so driving input is ignored until a state entry clears
		// it.
		if (forcedToDecelerate)
		{
			DecelerateFwdSpeed(dt);
			return;
		}

		MoveFwd(dt);
		Turn(dt);
		RotateVisualsTowardsFwd(dt);
		
	}

	private void UpdateInWhirlWind(float dt)
	{
		timeTrappedInWhirl += dt;
		// The clamp stops the timer at timeTrapped, which makes the exit check below fire exactly
		// once.
		timeTrappedInWhirl = Mathf.Clamp(timeTrappedInWhirl, 0f, currWhirlWindIn.timeTrapped);

		float halfTimeTrapped = currWhirlWindIn.timeTrapped / 2f;

        float lerpAmount = timeTrappedInWhirl / halfTimeTrapped;

        // The spin speed rises over the first half of the trapped time and falls over the second.
        // With timeTrapped 4, the speed is half of spinMaxSpeed at both 1 s and 3 s, full at 2 s
        // and zero at 4 s.
        bool spinningUp = lerpAmount < 1f;

        float speedToAddToBoat = 0f;

        if (spinningUp)
        {
            speedToAddToBoat =  Mathf.Lerp(0f, currWhirlWindIn.spinMaxSpeed, lerpAmount);
        }
        else
        {
            float newLerpAmount = ( currWhirlWindIn.timeTrapped - timeTrappedInWhirl) / halfTimeTrapped;
            speedToAddToBoat = Mathf.Lerp(currWhirlWindIn.spinMaxSpeed, 0f, 1f - newLerpAmount);
        }

        // Only the visuals spin; the root's rotation is left alone.
        float desiredYRot = playerVisuals.eulerAngles.y + speedToAddToBoat;
		desiredYRot = Maths.NormalizeAnglePositive360Degs(desiredYRot);
 		playerVisuals.eulerAngles = new Vector3(playerVisuals.eulerAngles.x, desiredYRot, playerVisuals.eulerAngles.z);

		Vector3 centerPosToAddForce = currWhirlWindIn.transform.position;
		// Both points are flattened, so the pull stays horizontal.
		centerPosToAddForce.y = 0;
		Vector3 boatWorldPositionNoY = transform.position;
		boatWorldPositionNoY.y = 0;

        Vector3 boatToCenter = centerPosToAddForce - boatWorldPositionNoY;

        Vector3 dirToCenter = boatToCenter.normalized;

        Vector3 forceToAdd = dirToCenter * currWhirlWindIn.forceAttraction;

        // The pull is capped at the remaining distance, so it grows no larger once the boat is
        // close to the center.
        forceToAdd = Vector3.ClampMagnitude(forceToAdd, boatToCenter.magnitude);

		DecelerateFwdSpeed(dt);

        float lerpPercentFromFwdSpeed = currLocalFwdSpeed / maxFwdSpeed;

        // The clamped pull is scaled by its own magnitude times a factor from minForceWhirl to
        // maxForceWhirl, chosen by the forward-speed fraction. A pull of 2 at half speed with the
        // defaults gives a factor of 70 and a final magnitude of 140.
        float finalForce = Mathf.Lerp(forceToAdd.magnitude * minForceWhirl, forceToAdd.magnitude * maxForceWhirl, lerpPercentFromFwdSpeed);

        forceToAdd = forceToAdd * finalForce;

        Vector3 velocity = new Vector3(0f, 0f, currLocalFwdSpeed);

		// Forward speed keeps decaying through DecelerateFwdSpeed while the pull is added. The sum
		// is scaled by dt because Move takes a displacement.
		charControl.Move((transform.TransformDirection(velocity) + forceToAdd) * dt );

        // When the trapped time ends, the whirlwind object is destroyed and the reference is
        // cleared before the state changes.
        if (timeTrappedInWhirl >= currWhirlWindIn.timeTrapped)
        {
            Singleton<CameraManager>.Instance.SwitchCam(CameraManager.GameCameras.PlayerCam);
            Destroy(currWhirlWindIn.gameObject);
            currWhirlWindIn = null;
            EnterState(PlayerState.RecoveringControl, null);
        }
    }

	private void MoveFwd(float dt)
	{
		float axisY = Input.GetAxisRaw("Vertical");

		// Input holds the target acceleration: pressing forward gives +fwdAcceleration, and a full
		// back press is replaced below by the brake rate.
		float targetVelocity = axisY * fwdAcceleration;

		// With no input the speed coasts toward zero from either direction. Anything within ±0.001
		// counts as stopped.
		// The last step stops at zero rather than passing it.
		if (targetVelocity == 0)
		{
			if (currLocalFwdSpeed >= 0.001f)
			{
				targetVelocity = -Mathf.Clamp(currLocalFwdSpeed / dt, 0f, fwdDecceleration);
			}
			else if (currLocalFwdSpeed <= -0.001f)
			{
				targetVelocity = Mathf.Clamp(-currLocalFwdSpeed / dt, 0f, fwdAcceleration);
			}
			else
			{
				targetVelocity = 0f;
			}
		}
		else if (axisY == -1)
		{
			// A full back press brakes at fwdDecceleration × brakeDeccelerationFactor, which is 20
			// per second with the defaults. A partial back press keeps its scaled acceleration.
			targetVelocity = -fwdDecceleration * brakeDeccelerationFactor;
		}

		currLocalFwdSpeed += targetVelocity * dt;

		// Reverse is capped at a quarter of the top speed: -1.25 when maxFwdSpeed is 5.
		currLocalFwdSpeed = Mathf.Clamp(currLocalFwdSpeed, -maxFwdSpeed / 4f, maxFwdSpeed);

		Vector3 fwdVel = Vector3.forward * currLocalFwdSpeed;

		fwdVel = transform.TransformDirection(fwdVel);

		// The next position is clamped to the disc. The displacement is then taken from the
		// clamped point, so the boat cannot leave the disc and its height does not change.
		Vector3 nextWorldPos = ClampMovementFromWorldCenter(transform.position + (fwdVel * dt), maxDistFromWorldCenter);
		nextWorldPos.y = transform.position.y;

		fwdVel = nextWorldPos - transform.position;

		charControl.Move(fwdVel);
	}

	private void Turn(float dt)
	{
        float axis = Input.GetAxisRaw("Horizontal");

		targetEulerAngles.y += turnSpeed * dt * axis;

		Quaternion origRot = transform.rotation;

		Quaternion targetRot = Quaternion.Euler(targetEulerAngles);

		// Slerp clamps its factor to 1. With turnSmoothness 160, any frame longer than about 6 ms
		// reaches the target yaw at once.
		Quaternion newRot = Quaternion.Slerp(origRot, targetRot, dt * turnSmoothness);

		transform.rotation = newRot;
	}

	private void RotateVisualsTowardsFwd(float dt)
	{
		Quaternion startRot = playerVisuals.rotation;
		Quaternion endRot = transform.rotation;

		// The visuals close only dt×0.4 of the gap each frame by default, so they lag behind the
		// root's turns.
		Quaternion newRot = Quaternion.Slerp(startRot, endRot, dt * snapRotationToFwdSmoothness);

		playerVisuals.rotation = newRot;
	}

	public void ForceDecelerating(bool state)
	{
		forcedToDecelerate = state;
	}

	private void StartBoatSpinning()
	{
		startBoatSpinning = true;
	}

	private Vector3 ClampMovementFromWorldCenter(Vector3 nextworldPos, float distFromWorldCenter)
	{
		var compareVec = nextworldPos;
		// Only the copy used for the distance test gets y = 1. With a radius of 10, the point (8,
		// y, 8) measures about 11.36 and is pulled back to about (7.04, 0.88, 7.04). The caller
		// replaces y afterwards.
		nextworldPos.y = 1;
		if (nextworldPos.magnitude > maxDistFromWorldCenter)
		{
			compareVec = nextworldPos.normalized;
			compareVec *= maxDistFromWorldCenter;
		}
		// Draws the returned point as a red arrow from one unit above the origin, for the scene
		// view.
		Debugs.DebugArrow(Vector3.up, compareVec, 0.2f, Color.red);
		return compareVec;
	}

	private void DecelerateFwdSpeed(float dt)
	{
		if (forcedToDecelerate)
		{
			// The cut is proportional to maxFwdSpeed. With the defaults, 10×4×5 = 200 per second,
			// so full speed is gone within a frame or two.
			currLocalFwdSpeed -= fwdDecceleration * joinWhirlwindDeccelerationFactor * dt * maxFwdSpeed;
		}
		// The clamp also removes any reverse speed, even when the flag is not set.
		currLocalFwdSpeed = Mathf.Clamp(currLocalFwdSpeed, 0f, maxFwdSpeed);
	}

    #region sinkingVariables
    /// <summary>
    /// These two scale the whirlwind's pull; the forward-speed fraction picks a value between them.
    /// </summary>
    public float minForceWhirl = 20f;

    public float maxForceWhirl = 50f;

    private ParticleSystem waterTrail;

    private Coins coinsScript;

    private PlayerCompass theCompass;

    private bool finishedSinking = false;

    private float sinkingTimer = 0f;

    private float startingHeightToSinkFrom = 0f;

    private Vector3 initEulers = Vector3.zero;

    /// <summary>
    /// Set once the sink completes, after which UpdateSinking only holds the final height.
    /// </summary>
    private bool stop = false;
    #endregion
}
