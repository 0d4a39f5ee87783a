using UnityEngine;

/// <summary>
/// Bobs the object around its start position and rocks it about z, with optional spin about y.
/// </summary>
public class Floating : MonoBehaviour {

	Vector3 startingPos;
	Vector3 temporalPos;
	public float yAmplitude = .5f; //cuanto sube y baja

	public float zAmplitude = 10; // cuanto rota mi angulo hacia los lados

	public float yFrequency = .5f; // que tan rapido se mueve por sin/cos

	public float zFrequency = .5f; // rapidez con la que cambia mi angulo
	
	public float rotationSpeed = 10f;

	public float turnSmoothness = 5;

	public bool doFloatMovement = true;
	public bool doFloatRotate = true;

	public bool doFloatRotateY = true;

	Vector3 targetEulerAngles = Vector3.zero;

	float timerForRandomSpeed = 0;
	float auxRotationSpeed;
	float auxYFrequency;

	// Use this for initialization
	void Start () {
		// Height is measured from the start position, so the object must not be moved by anything
		// else while floating.
		startingPos = transform.position;//my current position
		auxRotationSpeed = rotationSpeed;
		// Up to 0.075 added so several floating objects drift out of step.
		auxYFrequency =  yFrequency + Random.Range (0f, 0.075f);
	}
	
	// Update is called once per frame
	void Update () {
		float dt = Time.deltaTime;


		// For roughly the first 0.1 seconds the stored speed is multiplied by a random 100 to 9999, so
		// the spin starts fast; after that it returns to the stored value.
		if (timerForRandomSpeed <= .1f) {
			timerForRandomSpeed += dt;
			rotationSpeed = auxRotationSpeed * Random.Range (100, 10000);
			yFrequency = auxYFrequency;
		} else {
			rotationSpeed = auxRotationSpeed;
			yFrequency = auxYFrequency;
		}

		if (doFloatMovement) {
			
			
			verticalFloat (dt);
			if (doFloatRotate) {
				floatingZRotation (dt);
				
			}
			
			
		}
	}

	void verticalFloat(float dt){
		temporalPos = startingPos;
		// Sine of Time.time: with frequency 0.5 a full bob takes 4 seconds, moving yAmplitude
		// above and below.
		temporalPos.y += yAmplitude * Mathf.Sin (yFrequency * Mathf.PI * Time.time);
		transform.position = temporalPos;
		
	}

	bool zAngleUp = true;
	void floatingZRotation(float dt){
		
		// The z angle ping-pongs between -zAmplitude and +zAmplitude; with 10 and 0.5 it climbs 5
		// degrees per second.
		float deltaAngle = zAmplitude * dt * zFrequency;
		
		if (zAngleUp) {
			targetEulerAngles.z += deltaAngle;
			if (targetEulerAngles.z >= zAmplitude) {
				zAngleUp = false;
			}
		} else {
			targetEulerAngles.z -= deltaAngle;
			if (targetEulerAngles.z <= -zAmplitude) {
				zAngleUp = true;
			}
		}
		
		if (doFloatRotateY) {
			targetEulerAngles.y += rotationSpeed * dt;
		}
		
		Quaternion myRotation = transform.rotation;
		Quaternion targetRotation = Quaternion.Euler(targetEulerAngles);
		// Slerp factor dt * turnSmoothness eases toward the target rather than snapping; above 1
		// it overshoots to the target.
		Quaternion newRotation = Quaternion.Slerp (myRotation, targetRotation, dt * turnSmoothness);
		transform.rotation = newRotation;
		
	}
}
