using UnityEngine;

/// <summary>
/// Marks which island an arrow points to, so it can be removed once that island sinks.
/// </summary>
public class IslandArrow : MonoBehaviour {

	private IslandGoal goal;

	public IslandGoal Goal {
		get {
			return goal;
		}
		set {
			goal = value;
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
