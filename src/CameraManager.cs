/*
 * Enables one Cinemachine virtual camera at a time and tracks it in currActiveCam, so each switch
 * disables the previous camera before enabling the next, whether the next comes from the cameras
 * array or from an island or whirlwind.
 */
using UnityEngine;
using Cinemachine;

public class CameraManager : Singleton<CameraManager> {
	public CinemachineVirtualCamera[] cameras;
	CinemachineVirtualCamera currActiveCam;

	/// <summary>
	/// Each value is an index into cameras, e.g. BarrelExitCam reads slot 2.
	/// </summary>
	public enum GameCameras{
		Invalid = -1,
		PlayerCam = 0,
		BarrelStartCam = 1,
		BarrelExitCam = 2,
		Count = 3
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public CinemachineVirtualCamera GetCam(GameCameras cam){

		int camIndex = (int)cam;

		CinemachineVirtualCamera desiredCamera = null;

		if(cameras[camIndex] != null){
			desiredCamera = cameras[camIndex];
		}

		return desiredCamera;
	}

	public void SwitchToWhirlCam(Whirlwind whirl){
		currActiveCam.enabled = false;
		whirl.Cam.enabled = true;
		currActiveCam = whirl.Cam;
	}

	public void SwitchToIslandCam(IslandGoal goal){
		currActiveCam.enabled = false;
		goal.Cam.enabled = true;
		currActiveCam = goal.Cam;
	}

	public void SwitchCam(GameCameras newCam){
		CinemachineVirtualCamera chosenCam = cameras[(int)newCam];
		// Reselecting the current camera does nothing, and on the first switch currActiveCam is
		// still null, so nothing is disabled.
		if(chosenCam == currActiveCam){
			return;
		}

		if(currActiveCam != null){
			currActiveCam.enabled = false;
		}
		chosenCam.enabled = true;
		currActiveCam = chosenCam;
	}
}
