using UnityEngine;

public class IslandManager : Singleton<IslandManager> {
	public IslandGoal[] islands;
	public GameObject arrowPrefab;
	int arrowIndex = 0;
	public float distArrowsFromIslandCenter = 50;
	public float arrowHeight = 90;
	/// <summary>
	/// Fixed room for 40 arrows; each island makes one per other island, so n*(n-1) must fit.
	/// </summary>
	IslandArrow[] arrows = new IslandArrow[10 * 4];
	// Use this for initialization
	void Start () {
		Init();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void Init(){
		InitializeArrows();
	}

	public bool AllIslandsSunken(){
		bool allIslandsSunken = true;
		for(int i=0; i < islands.Length; i++){
			// Stops at the first unsunk island; an empty list counts as all sunk.
			if(islands[i].CurrState != IslandGoal.IslandState.Sunken){
				allIslandsSunken = false;
				break;
			}
		}

		return allIslandsSunken;
	}

	void InitializeArrows(){
		for(int i = 0; i < islands.Length; i++){

			Vector3 initialArrowPos = islands[i].centerPoint.position;

			// Arrows are placed at a shared height so their direction stays flat.
			initialArrowPos.y = arrowHeight;

			for(int j = 0; j < islands.Length; j++){
				// No arrow from an island to itself.
				if(islands[i] == islands[j]){
					continue;
				}
				Vector3 destinyIslandPos = islands[j].centerPoint.position;
				//I set the arrow's height so it doesnt end up underwater
				destinyIslandPos.y = arrowHeight;

				//the direction I want to impulse my arrow
				Vector3 dirInitialToDestiny = (destinyIslandPos - initialArrowPos).normalized;

				//I set the arrows pos that it comes out from an island to other
				dirInitialToDestiny *= distArrowsFromIslandCenter;

				//How im going to orient the arrows (in this case makes them point directly at destiny)
				Quaternion arrowRotation = Quaternion.LookRotation(dirInitialToDestiny, Vector3.up);

				//now i create an arrow
				IslandArrow arrow = CreateArrow(initialArrowPos + dirInitialToDestiny, arrowRotation , islands[i].transform, Vector3.one * 100).GetComponent<IslandArrow>();

				arrow.gameObject.SetActive(false);

				arrow.Goal = islands[j];

				arrows[arrowIndex] = arrow;
				arrowIndex++;
			}
		}

		//init the arrowsvar for each islands
		for(int i=0; i< islands.Length; i++){
			// Run after all arrows are parented, so each island collects its own.
			islands[i].InitArrows();
		}
	}

	GameObject CreateArrow(Vector3 pos, Quaternion rot, Transform parent, Vector3 localScale){
		GameObject arrow = Instantiate(arrowPrefab, pos, rot, parent);
		arrow.transform.localScale = localScale;
		return arrow;
	}

	public void DeleteUneededArrowsPointingToIsland(IslandGoal goal){
		for(int i = 0; i < arrows.Length; i++){
			if(arrows[i] == null){
				continue;
			}
			// Removes every arrow whose goal is this island, across all islands.
			if (arrows[i].Goal == goal) {
				Destroy (arrows[i].gameObject);
				arrows[i] = null;
			}
		}
	}
}
