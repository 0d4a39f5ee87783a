/*
 * Runs one island through three states: waiting to be dug, sinking with a shaking camera, and
 * sunk. Update runs the per-frame step of the current state, and EnterState runs each state's
 * setup once when the state changes. Sinking shows the island's arrows and lowers it by
 * yOffsetToSink. On reaching the bottom, the island asks IslandManager whether every island has
 * sunk, then sends the game manager either to game over as a win or back to boat driving.
 */
using UnityEngine;
using Cinemachine;

[RequireComponent(typeof(BoxCollider))]
public class IslandGoal : MonoBehaviour {
	
	public Transform centerPoint;

	public PlayerShovel playerShovel;

	[SerializeField]
	CinemachineVirtualCamera cam;
	public CinemachineVirtualCamera Cam{get{return cam;}}

	float sunkenY;
	public float sinkingSmoothness = 3f;
	public float yOffsetToSink = 5;
	Vector3 sinkingVel = Vector3.zero;


	//*********STATES*************

	public enum IslandState{
		Invalid = -1,
		PreparedToDig = 0,
		Sinking = 1,
		Sunken = 2,
		Count = 3
	};

	IslandState currState = IslandState.Invalid;
	public IslandState CurrState{get{return currState;} }

	BoxCollider boxCol;
	public BoxCollider BoxCol{get{return boxCol;}}

	IslandArrow[] arrows;

	// Use this for initialization
	void Start () {
		boxCol = GetComponent<BoxCollider>();

		// The target height is fixed once from the starting height, e.g. y 2 with an offset of 5
		// gives -3.
		sunkenY = transform.position.y - yOffsetToSink;

		// The shovel stays hidden until the game manager's shovel phase turns it on.
		playerShovel.gameObject.SetActive(false);

		EnterState(IslandState.PreparedToDig);
	}

	// Update is called once per frame
	void Update () {
		float dt = Time.deltaTime;

		UpdateState(dt);
	}

	public void EnterState(IslandState newState){
		if (currState == newState) {
			return;
		}

		// Set before the enter action, so EnterSunken's AllIslandsSunken sees this island as sunken.
		currState = newState;

		switch(newState){
		case IslandState.PreparedToDig:
			EnterPrepareToDig();
			break;
		case IslandState.Sinking:
			EnterSinking();
			break;
		case IslandState.Sunken:
			EnterSunken();
			break;
		default:
			Debug.Log("No such state " + newState);
			break;
		}
	}

	void EnterPrepareToDig(){
		CinemachineBasicMultiChannelPerlin camPerlin = cam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
		camPerlin.m_AmplitudeGain = 0;
		camPerlin.m_FrequencyGain = 0;
	}

	void EnterSinking(){
		ActivateArrows();

		CinemachineBasicMultiChannelPerlin camPerlin = cam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
		playerShovel.gameObject.SetActive(false);
		// Gains of 1 start the camera noise that shakes the view while sinking, and preparing to
		// dig sets them back to 0.
		camPerlin.m_AmplitudeGain = 1;
		camPerlin.m_FrequencyGain = 1;
	}

	void EnterSunken(){
		Singleton<IslandManager>.Instance.DeleteUneededArrowsPointingToIsland(this);

		if(Singleton<IslandManager>.Instance.AllIslandsSunken()){
			Singleton<MyGameManager>.Instance.EnterState(MyGameManager.GameState.GameOver, null, true);
		}
		else{
			Singleton<MyGameManager>.Instance.EnterState(MyGameManager.GameState.DrivingBoat, null, false);
		}
	}

	void UpdateState(float dt){
		switch(currState){
		case IslandState.PreparedToDig:
			UpdatePrepareToDig();
			break;
		case IslandState.Sinking:
			UpdateSinking(dt);
			break;
		case IslandState.Sunken:
			UpdateSunken(dt);
			break;
		default:
			Debug.Log("No such state " + currState);
			break;
		}
	}

	void UpdatePrepareToDig(){

	}

	void UpdateSinking(float dt){
		Vector3 destinyPos= new Vector3(transform.position.x, sunkenY, transform.position.z);
		transform.position = Vector3.SmoothDamp(transform.position, destinyPos, ref sinkingVel, sinkingSmoothness);
		// SmoothDamp only approaches the target, so a distance of 0.01 counts as arrival.
		if ((destinyPos - transform.position).magnitude <= 0.01f) {
			EnterState(IslandState.Sunken);
		}
	}
	void UpdateSunken(float dt){

	}

	public void InitArrows(){
		// Passing true includes the arrows IslandManager creates inactive. This must run before
		// the island enters Sinking, since ActivateArrows reads this array.
		arrows = GetComponentsInChildren<IslandArrow>(true);
	}

	void ActivateArrows(){
		for(int i=0; i<arrows.Length; i++){
			// Arrows destroyed by IslandManager compare equal to null here and are skipped.
			if(arrows[i] == null){
				continue;
			}
			arrows[i].gameObject.SetActive(true);
		}
	}
}
