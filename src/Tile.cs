/*
 * Holds one diggable tile's type and a treasure amount rolled once at start, and swaps its
 * material to the dug texture when AlreadyDigged is set.
 */
using UnityEngine;


public class Tile : MonoBehaviour {
	public enum TileTypes{
		Invalid = -1,
		NoReward = 0,
		LowReward = 1,
		MidReward = 2,
		Reward = 3,
		Count = 4
	}
	public TileTypes tileType = TileTypes.LowReward;

	public Texture alreadydiggedTexture;

	MeshRenderer rend;
	bool alreadyDigged;

	public int superRewardAmount = 500;


	[Range(0f, 1f)]
	public float chanceLowTreasure = .3f;

	[Range(0f, 1f)]
	public float chanceMediumTreasure = .2f;
	

	int treasureAmount; //la cantidad que me voy a dar
	public int TreasureAmount{
		get{
			return treasureAmount;
		}
	}
	public bool AlreadyDigged{
		get{
			return alreadyDigged;
		}
		set{
			alreadyDigged = value;

			// A scale of -1,-1 flips the dug texture on both axes. This uses rend, so Start must
			// have run before the setter is used.
			rend.material.SetTextureScale("_MainTex", new Vector2(-1,-1));
			
			rend.material.mainTexture = alreadydiggedTexture;
		}
	}
	// Use this for initialization
	void Start () {
		Initialize();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void Initialize(){
		rend = GetComponent<MeshRenderer>();

		InitializeTreasureAmount();
	}

	void InitializeTreasureAmount(){

		float treasureMinRange = 200f;

		float treasureMaxRange = 1000f;

		// The float roll is truncated, e.g. 537.8 gives 537, so amounts fall from 200 up to 1000.
		treasureAmount = (int)Random.Range(treasureMinRange, treasureMaxRange);
	}
}
