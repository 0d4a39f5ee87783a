using UnityEngine;
using Cinemachine;

/// <summary>
/// Holds the whirlwind camera and tuning values; timeUncontrolled is shared by all whirlwinds.
/// </summary>
public class Whirlwind : MonoBehaviour {
	[SerializeField]
	CinemachineVirtualCamera cam;
	public CinemachineVirtualCamera Cam{get{return cam;}}
	public float spinMaxSpeed = 360;
	public static float timeUncontrolled = 4;
	public float forceAttraction = 1;

	public float timeTrapped = 3;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
