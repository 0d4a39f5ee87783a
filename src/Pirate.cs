using UnityEngine;

/// <summary>
/// Turns toward the player when in range and shoots on a timer; idle outside driving.
/// </summary>
public class Pirate : MonoBehaviour {
	public GameObject player; //our target
	public GameObject cannonBall; //our bullet
	public Transform shootOffset; //from where we are shooting the projectiles
	public float turnSmoothness = 160;
	public float turnSpeed = 10; //how fast we move towards our target
	public float detectPlayerRange = 10; //the range in which we are going to interact with the player

	public float shootForce = 10;
	public float shootRate = 1f; // how fast we are going to shoot

	float shootTimer = 0;

	Vector3 playerPosition;
	Vector3 myPosition;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Singleton<MyGameManager>.Instance.CurrState != MyGameManager.GameState.DrivingBoat){
			return;
		}

		float dt = Time.deltaTime;

		trackPlayer(dt);
	}

	void trackPlayer(float dt){
		Quaternion myRotation = transform.rotation;

		//LO QUE me interesa es tienenr las mismas alturas
		playerPosition = player.transform.position;
		// Heights are zeroed so distance and aim stay flat.
		playerPosition.y = 0;
		myPosition = transform.position;
		myPosition.y = 0;

		float playerDistance = (playerPosition - myPosition).magnitude;
		if (playerDistance <= detectPlayerRange) {
			// Timer grows only while in range; leaving range resets it, so the first shot waits a
			// full shootRate.
			shootTimer += dt;
			Quaternion targetRotation = Quaternion.LookRotation ((playerPosition - myPosition).normalized, Vector3.up);
			// dt * 160 is far above 1 per frame, so turning is nearly instant.
			Quaternion newRotation = Quaternion.Slerp (myRotation, targetRotation, dt * turnSmoothness);
			transform.rotation = newRotation;
			if (shootTimer >= shootRate) {
				shootBall ();
				shootTimer = 0;
			}
		} else {
			shootTimer = 0;
		}
	}

	void shootBall(){
		GameObject newBall = Instantiate (cannonBall, shootOffset.position, shootOffset.rotation);
		// VelocityChange ignores mass, so shootForce is the ball's start speed.
		newBall.GetComponent<Rigidbody> ().AddForce (newBall.transform.forward * shootForce, ForceMode.VelocityChange);
	}
}
