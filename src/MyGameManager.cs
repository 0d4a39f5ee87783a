/*
 * Drives the game through menu, boat driving, shovel digging and game over. EnterState runs the
 * setup for the requested state, which switches canvases, player control and cameras through
 * CameraManager, and only afterward records it as current. Update polls the current state each
 * frame. Islands call EnterState when they finish sinking. The game-over path sinks the player
 * and, once it has sunk, shows the victory or defeat canvas.
 */
using UnityEngine;
using Cinemachine;
using UnityEngine.UI;

public class MyGameManager : Singleton<MyGameManager> {
	public Canvas victoryCanvas;//If you win
	public Canvas defeatCanvas; //if you get destroyed by a pirate
	public Canvas gamingCanvas;
	public Canvas titleCanvas;

	public Player thePlayer;

	public float minTimeBetweenKeyPresses = 0.25f;
	float timeBetweenKeyPresses = 0f;

	public GameObject menuBarrels;

	public enum GameState{
		Invalid = -1,
		MenuSelection = 0,
		DrivingBoat = 1,
		ShovelPhase = 2, 
		GameOver = 3,
		Count = 4
	}

	GameState currState = GameState.Invalid;
	public GameState CurrState{get{return currState;}}
	bool gameOver = false;
	int currMenuOptionSelected = 0; //0 == game start selected 1 == quit selected
	bool playerWon;

	// Use this for initialization
	void Start () {
		Cursor.visible = false;
		EnterState(GameState.MenuSelection, null, false);
	}
	
	// Update is called once per frame
	void Update () {
		float dt = Time.deltaTime;
		
		UpdateState(dt);
	}

	public void EnterState(GameState newState, IslandGoal goal, bool won = false){
		if (newState == currState) {
			return;
		}

		switch(newState){
		case GameState.MenuSelection:
			EnterMenuSelectionState();
			break;
		case GameState.DrivingBoat:
			EnterDrivingBoatState();
			break;
		case GameState.ShovelPhase:
			EnterShovelPhaseState(goal);
			break;
		case GameState.GameOver:
			EnterGameOver(won);
			break;
		default:
			Debug.Log("Theres no such state in the game maanger " + newState);
			break;
		}

		// The state is recorded after the enter action, so during that action CurrState still
		// reports the old state. A repeated request for the current state returns early above.
		currState = newState;
	}

	void EnterMenuSelectionState(){
		gamingCanvas.gameObject.SetActive(false);
		titleCanvas.gameObject.SetActive(true);
		menuBarrels.SetActive(true);
		ActivateCorrectBarrelCamAccordingToOption();
		SetPlayerControl(false);
	}
	void EnterDrivingBoatState(){
		menuBarrels.SetActive(false);
		gamingCanvas.gameObject.SetActive(true);
		titleCanvas.gameObject.SetActive(false);
		thePlayer.rumScript.enabled = true;
		thePlayer.ForceDecelerating(false);
		SetPlayerControl(true);
		Singleton<CameraManager>.Instance.SwitchCam(CameraManager.GameCameras.PlayerCam);
	}
	void EnterShovelPhaseState(IslandGoal goal){
		// Disabling the island's collider stops it from raising further contact events during the
		// dig.
		goal.BoxCol.enabled = false;

		thePlayer.ForceDecelerating(true);
		Singleton<CameraManager>.Instance.SwitchToIslandCam(goal);

		goal.playerShovel.gameObject.SetActive(true);
	}
	void EnterGameOver(bool won){
		// The gameOver flag below keeps the rest of this setup to a single run.
		playerWon = won;
		if(gameOver){
			return;
		}
		gamingCanvas.gameObject.SetActive(false);
		gameOver = true;

		//debo de rotar rapidamente mi padre, luego desactivarme
		//entonces hago esto para asegurarme de que siempre pasara a este estado (de hundido)

		if(thePlayer.CurrState == Player.PlayerState.Driving){
			thePlayer.ForceDecelerating(true);
		}

		thePlayer.EnterState(Player.PlayerState.Sinking, null);

		CinemachineVirtualCamera cam = Singleton<CameraManager>.Instance.GetCam(CameraManager.GameCameras.PlayerCam);

		// Clearing the follow target leaves the player camera in place while the boat sinks.
		cam.m_Follow = null;
	}

	void UpdateState(float dt){
		switch(currState){
		case GameState.MenuSelection:
			UpdateMenuSelectionState(dt);
			break;
		case GameState.DrivingBoat:
			UpdateDrivingBoatState();
			break;
		case GameState.ShovelPhase:
			UpdateShovelPhaseState();
			break;
		case GameState.GameOver:
			UpdateGameOver();
			// Escape quits only from the game-over state.
			if(Input.GetKeyDown(KeyCode.Escape)){
				Application.Quit();
			}
			break;
		default:
			Debug.Log("Theres no such state in the game maanger " + currState);
			break;
		}
	}

	void UpdateMenuSelectionState(float dt){
		timeBetweenKeyPresses += dt;
		// The timer is capped at minTimeBetweenKeyPresses, so after a pause of any length the next
		// move is allowed at once. With 0.25 and frames of 0.1 s, a held axis moves the selection
		// every third frame.
		timeBetweenKeyPresses = Mathf.Clamp(timeBetweenKeyPresses,0f, minTimeBetweenKeyPresses);
		bool userPressedEnter = Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space);
		float horizontalAxis = Input.GetAxisRaw("Horizontal");
		// Only full readings of exactly 1 or -1 count as a direction.
		bool horizontalAxisRight = horizontalAxis == 1f && timeBetweenKeyPresses >= minTimeBetweenKeyPresses;
		bool horizontalAxisLeft = horizontalAxis == -1f && timeBetweenKeyPresses >= minTimeBetweenKeyPresses;


		if(!horizontalAxisRight && !horizontalAxisLeft && !userPressedEnter){
			return;
		}
		// Enter or Space is checked before the axis, so it wins when both happen in the same
		// frame.
		if(userPressedEnter && currMenuOptionSelected == 0){
			EnterState(GameState.DrivingBoat,null, false);
		}
		else if(userPressedEnter && currMenuOptionSelected == 1){
			Application.Quit();
		}
		else if(horizontalAxisRight){
			//Change the active cam to the cam pointing to the quit barrel
			timeBetweenKeyPresses = 0f;
			// With two options, (1 + 1) % 2 wraps a right move from quit back to start.
			currMenuOptionSelected = (currMenuOptionSelected + 1) % 2;
			ActivateCorrectBarrelCamAccordingToOption();
			

		}else if(horizontalAxisLeft){
			//Change the active cam to the cam pointing to the play game barrel
			timeBetweenKeyPresses = 0f;
			currMenuOptionSelected = currMenuOptionSelected - 1;
			// A left move from start gives -1, which wraps to quit.
			if(currMenuOptionSelected < 0){
				currMenuOptionSelected = 1;
			}
			ActivateCorrectBarrelCamAccordingToOption();
		}
	}

	void UpdateDrivingBoatState(){

	}

	void UpdateShovelPhaseState(){

	}

	void UpdateGameOver(){
		// Once the boat has sunk, the outcome picks the end canvas.
		if(thePlayer.FinishedSinking){
			victoryCanvas.gameObject.SetActive(playerWon);
			defeatCanvas.gameObject.SetActive(!playerWon);
		}
	}

	void ActivateCorrectBarrelCamAccordingToOption(){
		// Option 0 shows the start barrel camera, and any other value shows the exit barrel
		// camera.
		if(currMenuOptionSelected == 0){
			Singleton<CameraManager>.Instance.SwitchCam(CameraManager.GameCameras.BarrelStartCam);
		}else{
			Singleton<CameraManager>.Instance.SwitchCam(CameraManager.GameCameras.BarrelExitCam);
		}
		
	}

	void SetPlayerControl(bool state){
		// Turning the Player component off stops Unity from calling its Update and other per-frame
		// messages.
		thePlayer.enabled = state;
	}


}
