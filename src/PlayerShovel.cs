/*
 * Moves a shovel across island tiles and digs them. After an initial wait, each frame in
 * ReadyToMove checks for a dig key, then casts a ray ahead of the current tile in the pressed
 * direction. When that ray finds a tile, the shovel slides there in MovingToTile and returns to
 * ReadyToMove on arrival. Digging marks tiles, counts them against a limit, pays out treasure and
 * sinks the island goal once the limit is reached.
 */
using UnityEngine;

public class PlayerShovel : MonoBehaviour {
	public enum ShovelState { Invalid = -1, ReadyToMove, MovingToTile, Count }

    public GameObject chestPrefab;

    public IslandGoal goal;

	public float timeToBeReady = 5f;

    public float moveBetweenTilesSmoothness = 0.5f;

    public float tileRadius = 5f;

    public int maxDiggedTiles = 3;

    public Tile startingTile;

    private Tile currTile;

    /// <summary>
    /// The height above the start tile is kept while moving, so the shovel rides at the same height
    /// over every tile.
    /// </summary>
    private float startingHeightOffsetFromTile = 0f;

    private int currDiggedTiles = 0;

	private ShovelState currState = ShovelState.Invalid;

	private float timer = 0f;

    private Vector3 shovelVel = Vector3.zero;

    private void Start() {
        Init();
    }

    private void Init()
    {
        EnterState(ShovelState.ReadyToMove);
        currTile = startingTile;
        // startingTile must be assigned, or this line has no tile to measure from.
        startingHeightOffsetFromTile = transform.position.y - currTile.transform.position.y;
    }

	private void Update () {

        float dt = Time.deltaTime;

		UpdateState(dt);

	}

    private void CheckStartingTile()
    {
    }

	/// <summary>
	/// Both entry steps are empty, so a state change only updates currState.
	/// </summary>
	private void EnterState(ShovelState newState)
	{
		if (newState == currState)
		{
			return;
		}

		switch (newState)
		{
			case ShovelState.ReadyToMove:
				{
					EnterReadyToMove();
					break;
				}

			case ShovelState.MovingToTile:
				{
					EnterMovingToTile();
					break;
				}

			default:
				{
					Debug.Log("No such state in the player shovel " + currState);
					break;
				}
		}
		currState = newState;
	}

	private void EnterReadyToMove()
	{

	}

	private void EnterMovingToTile()
	{

	}

	private void UpdateState(float dt)
	{
		switch (currState)
		{
			case ShovelState.ReadyToMove:
				{
					UpdateReadyToMove(dt);
					break;
				}

			case ShovelState.MovingToTile:
				{
					UpdateMoveToTile(dt);
					break;
				}

			default:
				{
					Debug.Log("No such state in the player shovel " + currState);
					break;
				}

		}
	}

	private void UpdateReadyToMove(float dt)
	{
		// The timer is never reset, so the wait happens only once, at the start; after it, input
		// is read on every ReadyToMove frame.
		bool ready = timer >= timeToBeReady;

		if (!ready)
		{
			timer += dt;
			return;
		}

		// The dig check runs before the move check, so a dig and a move in the same frame dig the
		// tile being left.
		bool dig = Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space);

		if (dig)
		{
			Dig();
		}

		Tile nextTile = WantToMoveToTile();

		if (nextTile != null)
		{
            // currTile switches at the start of the slide, so a dig during the move is not
            // possible and any later dig targets the destination.
            currTile = nextTile;
			EnterState(ShovelState.MovingToTile);
		}
	}

    private void UpdateMoveToTile(float dt)
    {
        Vector3 targetPos = currTile.transform.position + new Vector3(0f, startingHeightOffsetFromTile, 0f);

        // SmoothDamp needs shovelVel kept between frames; it carries the velocity from one call to
        // the next.
        transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref shovelVel, moveBetweenTilesSmoothness);

        float dist = Vector3.Distance(transform.position, targetPos);

        // Arrival is counted within 0.1 units, since SmoothDamp only approaches the target.
        if (dist <= 0.1f) {
            EnterState(ShovelState.ReadyToMove); 
        }
    }

	private Tile WantToMoveToTile()
	{
        float axisY = Input.GetAxisRaw("Vertical");
        float axisX = Input.GetAxisRaw("Horizontal");

        Tile tile = null;

        if (axisY == 0 && axisX == 0)
        {
            return null;
        }

        Vector3 raycastSpawnPos = Vector3.zero;

        // Vertical input wins over horizontal. The probe starts 10 above a point two tile radii
        // along the tile's own axis, so a radius of 5 reaches 10 units. A hit without a Tile gives
        // null.
        // A partial tilt gives null too, as in the menu.
        if (axisY == 1) { //forward
            raycastSpawnPos = currTile.transform.position + Vector3.up * 10 + currTile.transform.forward * tileRadius * 2f;
        }
        else if (axisY == -1) {
            raycastSpawnPos = currTile.transform.position + Vector3.up * 10 - currTile.transform.forward * tileRadius * 2f;
        }
        else if (axisX == 1)
        {
            raycastSpawnPos = currTile.transform.position + Vector3.up * 10 + currTile.transform.right * tileRadius * 2f;
        }
        else if (axisX == -1)
        {
            raycastSpawnPos = currTile.transform.position + Vector3.up * 10 - currTile.transform.right * tileRadius * 2f;
        }
        else
        {
            return null;
        }

        Ray ray = new Ray(raycastSpawnPos, -Vector3.up);

        // The ray runs 100 units down from 10 above the probe point, so it reaches tiles up to 90
        // units below the current tile's height.
        if (Physics.Raycast(ray, out RaycastHit raycastHit, 100f))
        {
            tile = raycastHit.collider.GetComponent<Tile>();
        }

        return tile;
	}

    private void Dig()
    {
        // Each tile can be dug once. Every dig counts toward the limit, and a treasure adds the full
        // maximum, so the first treasure ends digging and sinks the island.
        if (currTile.AlreadyDigged || currDiggedTiles >= maxDiggedTiles)
        {
            return;
        }

        // A treasure dig counts 1 plus the full maximum. With the default of 3, the first treasure
        // makes the count 4 and the island sinks. Without treasure, the third plain dig sinks it.
        currTile.AlreadyDigged = true;
        currDiggedTiles++;

        if (currTile.alreadydiggedTexture.name.Equals("TileTreasurePlain"))
        {
            currDiggedTiles += maxDiggedTiles;
            // The chest spawns one unit above the tile, faces back along world forward and is
            // parented to the goal.
            Instantiate(chestPrefab, currTile.transform.position + Vector3.up * 1f, Quaternion.LookRotation(-Vector3.forward), goal.transform);
            Singleton<MyGameManager>.Instance.thePlayer.CoinScript.addCoins(currTile.TreasureAmount); 
        }

        if (currDiggedTiles >= maxDiggedTiles)
        {
            goal.EnterState(IslandGoal.IslandState.Sinking);
        }
    }
}
