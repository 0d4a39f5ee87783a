/*
 * Builds the playable scene in code and drives it frame by frame. Build clears the engine, then
 * creates each object through the small helpers below. It sets public fields directly and private
 * serialized ones by reflection, and keeps references in the Scene's fields so the console view
 * can read them. Wait, Hold and Press move time forward by calling Engine.Tick at the fixed frame
 * time and setting keys through Input. They stop early once the quit flag, raised from
 * Application.quitting, is set.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Cinemachine;

/// <summary>
/// The game's one scene, built in code from the real classes, with the fields set as the inspector would.
/// The boat starts at the origin heading +z (north); the frame loop runs at a fixed 60 frames a second.
/// </summary>
public class Scene {
	/// <summary>
	/// Every Tick gets this same delta, so N frames add N/60 s to Time.time: 30 frames are 0.5 s.
	/// </summary>
	public const float FrameTime = 1f / 60f;

	public MyGameManager manager;
	public CinemachineVirtualCamera[] cameras;
	public Player player;
	public RumScript rum;
	public Text coins;
	public RawImage compass;
	public IslandGoal[] islands;
	public Pirate pirate;
	public Whirlwind whirlwind;
	public RumBarrel barrel, mine;
	public Floating floating;
	public FloatingShip ship;
	public Material bubbles;
	public Cloth sail;
	public AudioSource sound;
	public bool quit;

	/// <summary>
	/// Reads the private currentRum by reflection; if the field were renamed, GetField would give
	/// null and this getter would throw a NullReferenceException.
	/// </summary>
	public float RumLeft { get { return (float)typeof(RumScript).GetField("currentRum", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rum); } }

	public static Scene Build() {
		// Clearing first removes the objects, the clock and the held keys left by an earlier
		// Build, since they live in static state.
		Engine.Reset();
		Scene s = new Scene();
		// The handler captures s, so quitting sets quit on this Scene and Wait then stops ticking.
		Application.quitting += () => s.quit = true;
		MyGameManager manager = s.manager = Make<MyGameManager>("GameManager", Vector3.zero);
		manager.titleCanvas = Make<Canvas>("TitleCanvas", Vector3.zero);
		manager.gamingCanvas = Make<Canvas>("GamingCanvas", Vector3.zero);
		s.coins = Make<Text>("Coins", Vector3.zero, manager.gamingCanvas.transform);
		s.coins.text = "0";
		manager.victoryCanvas = EndCanvas("VictoryCanvas", s.coins);
		manager.defeatCanvas = EndCanvas("DefeatCanvas", s.coins);
		manager.menuBarrels = new GameObject("MenuBarrels");

		CameraManager cameraManager = Make<CameraManager>("CameraManager", Vector3.zero);
		// Index 0 is the player camera that follows the boat; each camera starts disabled.
		s.cameras = cameraManager.cameras = new[] { Camera("PlayerCam", null), Camera("BarrelStartCam", null), Camera("BarrelExitCam", null) };

		IslandManager islandManager = Make<IslandManager>("IslandManager", Vector3.zero);
		islandManager.arrowPrefab = Prefab("Arrow");
		islandManager.arrowPrefab.AddComponent<IslandArrow>();
		islandManager.distArrowsFromIslandCenter = 8f;
		islandManager.arrowHeight = 3f;
		s.islands = islandManager.islands = new[] { Island("IslandA", new Vector3(0f, 0f, 25f)), Island("IslandB", new Vector3(-25f, 0f, 18f)) };

		Player player = s.player = Make<Player>("Boat", Vector3.zero);
		GameObject boat = player.gameObject;
		boat.AddComponent<CharacterController>();
		s.cameras[0].m_Follow = boat.transform;
		manager.thePlayer = player;
		player.playerVisuals = new GameObject("Visuals").transform;
		player.playerVisuals.parent = boat.transform;
		player.turnSpeed = 45f;
		player.maxDistFromWorldCenter = 60f;
		s.sail = Make<Cloth>("Sail", new Vector3(0f, 1f, 0f), player.playerVisuals);
		s.sail.gameObject.AddComponent<Sail>();
		RumScript rum = s.rum = player.rumScript = boat.AddComponent<RumScript>();
		rum.startingRum = 100f;
		rum.rumBar = UI("RumBar", manager.gamingCanvas);
		rum.rumBarMiddle = UI("RumBarMiddle", manager.gamingCanvas);
		rum.barreParticle = Prefab("BarrelProp");
		rum.barreParticle.AddComponent<Rigidbody>();
		boat.AddComponent<Coins>().coinsText = s.coins;
		s.compass = UI("Compass", manager.gamingCanvas).gameObject.AddComponent<RawImage>();
		boat.AddComponent<PlayerCompass>().compass = s.compass;

		// The explosion that mines and cannonballs leave.
		GameObject explosion = Prefab("Explosion");
		ParticleSystem.MainModule main = explosion.AddComponent<ParticleSystem>().main;
		main.duration = 1f;
		explosion.AddComponent<DestroyParticleEffect>();

		Pirate pirate = s.pirate = Make<Pirate>("Pirate", new Vector3(14f, 0f, 0f));
		pirate.player = boat;
		pirate.shootForce = 20f;
		pirate.shootOffset = new GameObject("ShootOffset").transform;
		pirate.shootOffset.parent = pirate.transform;
		pirate.shootOffset.localPosition = new Vector3(0f, 1f, 1.5f);
		pirate.cannonBall = Prefab("CannonBall");
		pirate.cannonBall.AddComponent<Rigidbody>();
		Trigger(pirate.cannonBall, Vector3.one * 0.5f);
		pirate.cannonBall.AddComponent<CannonBall>().explosion = explosion;

		Whirlwind whirlwind = s.whirlwind = Make<Whirlwind>("Whirlwind", new Vector3(-12f, 0f, 0f));
		Trigger(whirlwind.gameObject, new Vector3(2f, 4f, 2f));
		// The whirlwind's camera is a private serialized field, so it goes in through Serialize;
		// the camera is parented to the whirlwind.
		Serialize(whirlwind, "cam", Camera("WhirlwindCam", whirlwind.transform));

		s.barrel = Make<RumBarrel>("RumBarrel", new Vector3(0f, 0f, 6f));
		Trigger(s.barrel.gameObject, Vector3.one);
		s.mine = Make<RumBarrel>("Mine", new Vector3(0f, 0f, -4f));
		Trigger(s.mine.gameObject, Vector3.one);
		s.mine.isMine = true;
		s.mine.rumQuantity = -20f;
		s.mine.explosionParticle = explosion;

		s.floating = Make<Floating>("FloatingBarrel", new Vector3(-6f, 0f, 10f));
		s.ship = Make<FloatingShip>("Ship", new Vector3(20f, 0f, 30f));
		s.bubbles = Make<MoveBubblesBackground>("Bubbles", Vector3.zero).bubbles = new Material { name = "Bubbles" };
		s.sound = Make<Sound>("Sound", Vector3.zero).gameObject.AddComponent<AudioSource>();
		return s;
	}

	/// <summary>Runs frames until the game quits.</summary>
	public void Wait(int frames) {
		// A count of zero or less runs no frame, and a quit part way through drops the frames
		// left.
		for (int i = 0; i < frames && !quit; i++) {
			Engine.Tick(FrameTime);
		}
	}

	public void Hold(KeyCode key, int frames) {
		// Input turns the key's first press into GetKeyDown for the next Tick only, while
		// GetAxisRaw sees the key held for all the frames.
		Input.SetKey(key, true);
		Wait(frames);
		Input.SetKey(key, false);
	}

	/// <summary>
	/// One frame with the key down, so GetKeyDown fires exactly once.
	/// </summary>
	public void Press(KeyCode key) { Hold(key, 1); }

	/// <summary>An island: a trigger, four tiles 4 apart (the one north of the start holds the treasure), a shovel and a camera.</summary>
	static IslandGoal Island(string name, Vector3 position) {
		IslandGoal goal = Make<IslandGoal>(name, position);
		Trigger(goal.gameObject, new Vector3(12f, 4f, 12f));
		goal.centerPoint = goal.transform;
		CinemachineVirtualCamera cam = Camera(name + "Cam", goal.transform);
		cam.gameObject.AddComponent<CinemachineBasicMultiChannelPerlin>();
		Serialize(goal, "cam", cam);
		// With 4 by 4 colliders on a 4 unit spacing, the tiles touch edge to edge: for IslandA at
		// (0, 0, 25) the treasure tile sits at (0, 1, 29).
		Tile[] tiles = { Tile("Tile", goal, Vector3.zero, "TileDigged"), Tile("TreasureTile", goal, new Vector3(0f, 0f, 4f), "TileTreasurePlain"), Tile("EastTile", goal, new Vector3(4f, 0f, 0f), "TileDigged"),
			Tile("WestTile", goal, new Vector3(-4f, 0f, 0f), "TileDigged") };
		PlayerShovel shovel = goal.playerShovel = Make<PlayerShovel>("Shovel", position + new Vector3(0f, 3f, 0f), goal.transform);
		shovel.goal = goal;
		shovel.startingTile = tiles[0];
		shovel.tileRadius = 2f;
		shovel.chestPrefab = Prefab("Chest");
		return goal;
	}

	static Tile Tile(string name, IslandGoal island, Vector3 offset, string diggedTexture) {
		Tile tile = Make<Tile>(name, island.transform.position + offset + Vector3.up, island.transform);
		tile.gameObject.AddComponent<BoxCollider>().size = new Vector3(4f, 0.5f, 4f);
		// Each tile gets its own Material, so changing one tile's texture leaves the others on
		// TilePlain.
		tile.gameObject.AddComponent<MeshRenderer>().material = new Material { name = "Tile", mainTexture = new Texture { name = "TilePlain" } };
		tile.alreadydiggedTexture = new Texture { name = diggedTexture };
		return tile;
	}

	static Canvas EndCanvas(string name, Text coins) {
		Canvas canvas = Make<Canvas>(name, Vector3.zero);
		Make<Text>("Text", Vector3.zero, canvas.transform).gameObject.AddComponent<EndCanvasText>().gamingText = coins;
		// End canvases start inactive, so View lists neither until a script activates it.
		canvas.gameObject.SetActive(false);
		return canvas;
	}

	static CinemachineVirtualCamera Camera(string name, Transform parent) {
		CinemachineVirtualCamera cam = Make<CinemachineVirtualCamera>(name, Vector3.zero, parent);
		// The camera stays disabled until a script enables it; View lists only enabled cameras.
		cam.enabled = false;
		return cam;
	}

	static RectTransform UI(string name, Canvas canvas) {
		// Passing RectTransform makes the GameObject constructor use it as the transform in place
		// of a plain Transform, so the cast holds.
		RectTransform rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
		rect.parent = canvas.transform;
		return rect;
	}

	static void Trigger(GameObject go, Vector3 size) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
	}

	/// <summary>
	/// isPrefab keeps the object and its children out of the frame loop and out of
	/// FindObjectsOfType; Instantiate makes live copies.
	/// </summary>
	static GameObject Prefab(string name) { return new GameObject(name) { isPrefab = true }; }

	static T Make<T>(string name, Vector3 position, Transform parent = null) where T : Component {
		GameObject go = new GameObject(name);
		// The parent is set before the position so that the world position given is turned into
		// the right local one: a tile asked for at (0, 1, 29) under IslandA at (0, 0, 25) stores
		// (0, 1, 4).
		go.transform.parent = parent;
		go.transform.position = position;
		return go.AddComponent<T>();
	}

	/// <summary>Sets a [SerializeField] private field, as the inspector does.</summary>
	static void Serialize(object script, string field, object value) {
		// GetField gives null for an unknown name, so a wrong field name throws a
		// NullReferenceException here.
		script.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(script, value);
	}
}
