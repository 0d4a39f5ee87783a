/*
 * Plays the game end to end. Each test builds a fresh scene and advances it with Wait, Press and
 * Hold, whose counts the tests treat as sixtieths of a second, as the seconds-times-60 conversions
 * show. Each then asserts on the manager, player, rum, cameras and UI the scene exposes. Driving
 * and DigTreasure are shared openings, so the tests rest on this scene's layout, such as the first
 * island lying straight ahead of the start along +z.
 */
using System;
using System.Linq;
using UnityEngine;
using Cinemachine;
using Xunit;

// The engine's state is static, so one scene runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each thing the game does, played on the example's scene with keys pressed as a player presses them.
/// </summary>
public class GameTests {
	/// <summary>The scene past the title menu, driving.</summary>
	static Scene Driving() {
		Scene s = Scene.Build();
		s.Wait(1);
		s.Press(KeyCode.Return);
		s.Wait(1);
		return s;
	}

	/// <summary>At an island: waits until the shovel is ready, moves it north to the treasure and digs.</summary>
	static void DigTreasure(Scene s) {
		// The 300 frames outlast the shovel's timeToBeReady in this scene; the island test finds
		// the shovel still unmoved about 90 frames after arrival. Each 150-frame wait lets a
		// shovel step finish before the next key, as the other digging test also waits.
		s.Wait(300);
		s.Hold(KeyCode.UpArrow, 1);
		s.Wait(150);
		s.Press(KeyCode.Return);
	}

	static float Heading(Transform t) { return t.eulerAngles.y; }

	[Fact]
	public void TitleMenuSwitchesBarrelsAndStartsDriving() {
		Scene s = Scene.Build();
		s.Wait(30);
		Assert.True(s.cameras[1].enabled);
		s.Hold(KeyCode.RightArrow, 1);
		Assert.True(s.cameras[2].enabled);
		Assert.False(s.cameras[1].enabled);
		// A second press within minTimeBetweenKeyPresses is ignored.
		s.Hold(KeyCode.LeftArrow, 1);
		Assert.True(s.cameras[2].enabled);
		// Twenty frames outlast minTimeBetweenKeyPresses here, so this press moves the selection
		// back to the first barrel.
		s.Wait(20);
		s.Hold(KeyCode.LeftArrow, 1);
		Assert.True(s.cameras[1].enabled);
		s.Press(KeyCode.Return);
		Assert.Equal(MyGameManager.GameState.DrivingBoat, s.manager.CurrState);
		Assert.True(s.manager.gamingCanvas.gameObject.activeSelf);
		Assert.False(s.manager.titleCanvas.gameObject.activeSelf);
		Assert.True(s.cameras[0].enabled);
		Assert.False(s.cameras[1].enabled);
		Assert.False(s.quit);
	}

	[Fact]
	public void EnterOnTheQuitBarrelQuits() {
		Scene s = Scene.Build();
		s.Wait(30);
		s.Hold(KeyCode.RightArrow, 1);
		s.Press(KeyCode.Return);
		Assert.True(s.quit);
		Assert.Equal(MyGameManager.GameState.MenuSelection, s.manager.CurrState);
	}

	[Fact]
	public void DrivingFollowsTheHeadingWithinTheWorldAndTheCompassFollows() {
		Scene s = Driving();
		Transform boat = s.player.transform;
		s.Hold(KeyCode.UpArrow, 60);
		// Sixty frames of throttle from rest cover only 2 to 3 units along +z, and with heading 0
		// the boat keeps x at 0.
		Assert.InRange(boat.position.z, 2f, 3f);
		Assert.Equal(0f, boat.position.x, 3);
		s.Hold(KeyCode.RightArrow, 60);
		Assert.InRange(Heading(boat), 44f, 46f);
		// Sixty frames of turning give about 45 degrees, and the compass turns the other way: a
		// visual heading of 45 means a z angle of 315.
		Assert.Equal(360f - Heading(s.player.playerVisuals), s.compass.rectTransform.eulerAngles.z, 1);
		s.Hold(KeyCode.UpArrow, 1500);
		Vector3 flat = new Vector3(boat.position.x, 0f, boat.position.z);
		Assert.InRange(flat.magnitude, s.player.maxDistFromWorldCenter - 0.5f, s.player.maxDistFromWorldCenter);
		// Both coordinates past 30 show the boat went out along its 45-degree heading, so the
		// radius it is held at must exceed about 42.4 (30 times the square root of 2).
		Assert.True(boat.position.x > 30f && boat.position.z > 30f);
	}

	[Fact]
	public void HoldingBackBrakesHarderThanLettingGo() {
		float[] stopping = new float[2];
		for (int i = 0; i < 2; i++) {
			Scene s = Driving();
			s.Hold(KeyCode.UpArrow, 90);
			float z = s.player.transform.position.z;
			if (i == 0) {
				s.Wait(15);
			} else {
				s.Hold(KeyCode.DownArrow, 15);
			}
			// Both runs measure how far z still grows in the 15 frames after throttle ends; index
			// 0 coasts, index 1 holds DownArrow.
			stopping[i] = s.player.transform.position.z - z;
		}
		Assert.True(stopping[1] < stopping[0] - 0.2f);
	}

	[Fact]
	public void RumDrainsWhileDrivingAndABarrelRefillsIt() {
		Scene s = Scene.Build();
		s.Wait(120);
		s.Press(KeyCode.Return);
		s.Wait(1);
		Assert.InRange(s.RumLeft, s.rum.startingRum - 0.05f, s.rum.startingRum);
		s.Wait(60);
		// Sixty frames cost about one unit, so rum drains near one unit per second, and the
		// earlier two seconds on the menu cost none.
		Assert.InRange(s.RumLeft, s.rum.startingRum - 1.1f, s.rum.startingRum - 0.9f);
		Assert.True(s.rum.rumBar.localScale.x > 0f);
		s.Hold(KeyCode.UpArrow, 120);
		Assert.True(s.barrel == null);
		// Two more seconds would otherwise leave about startingRum - 3, so this range shows the
		// barrel gave back at least two units.
		Assert.InRange(s.RumLeft, s.rum.startingRum - 1f, s.rum.startingRum);
	}

	[Fact]
	public void AMineCostsRumThrowsABarrelAndItsExplosionGoes() {
		Scene s = Driving();
		// Read before the collision, since s.mine is null once the mine is gone.
		float rumAfterMine = s.rum.startingRum + s.mine.rumQuantity;
		s.Hold(KeyCode.DownArrow, 160);
		Assert.True(s.mine == null);
		// 160 frames of driving drain about 2.7 units, hence the window of 2 to 3 below
		// rumAfterMine.
		Assert.InRange(s.RumLeft, rumAfterMine - 3f, rumAfterMine - 2f);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Rigidbody>());
		Assert.Single(UnityEngine.Object.FindObjectsOfType<DestroyParticleEffect>());
		s.Wait(60);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<DestroyParticleEffect>());
	}

	[Fact]
	public void NoRumLeftSinksTheBoatToDefeat() {
		Scene s = Driving();
		// Waits out the whole supply at one unit per second plus ten frames; with startingRum of
		// 10 that is 610 frames.
		s.Wait((int)(s.rum.startingRum * 60f) + 10);
		Assert.Equal(MyGameManager.GameState.GameOver, s.manager.CurrState);
		Assert.Equal(Player.PlayerState.Sinking, s.player.CurrState);
		Assert.False(s.manager.gamingCanvas.gameObject.activeSelf);
		s.Wait(200);
		Assert.Equal(-s.player.sinkBoatHeight, s.player.transform.position.y, 3);
		Assert.True(s.manager.defeatCanvas.gameObject.activeSelf);
		Assert.False(s.manager.victoryCanvas.gameObject.activeSelf);
	}

	[Fact]
	public void APirateInRangeTurnsAndFiresOnlyWhileDriving() {
		Scene s = Scene.Build();
		s.pirate.transform.position = new Vector3(6f, 0f, 0f);
		// Two seconds in the menu with the pirate 6 units away: it neither turns nor fires before
		// driving starts.
		s.Wait(120);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<CannonBall>());
		Assert.Equal(0f, Heading(s.pirate.transform), 3);
		s.Press(KeyCode.Return);
		s.Wait(50);
		Assert.Equal(270f, Heading(s.pirate.transform), 1);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<CannonBall>());
		s.Wait(12);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<CannonBall>());
		s.Wait(15);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<CannonBall>());
		float damage = s.pirate.cannonBall.GetComponent<CannonBall>().damage;
		// Since Return, 50 + 12 + 15 = 77 frames of driving drained about 1.28 units, so the
		// window is 1 to 1.5 below startingRum - damage.
		Assert.InRange(s.RumLeft, s.rum.startingRum - damage - 1.5f, s.rum.startingRum - damage - 1f);
	}

	[Fact]
	public void AWhirlwindTrapsTheBoatThenGoes() {
		Scene s = Driving();
		Whirlwind whirlwind = s.whirlwind;
		Transform boat = s.player.transform;
		// About 90 degrees of left turn points the boat along -x before it drives into the
		// whirlwind.
		s.Hold(KeyCode.LeftArrow, 120);
		s.Hold(KeyCode.UpArrow, 170);
		Assert.Equal(Player.PlayerState.InWhirlwind, s.player.CurrState);
		Assert.True(whirlwind.Cam.enabled);
		Assert.False(s.cameras[0].enabled);
		float distance = Vector3.Distance(boat.position, whirlwind.transform.position);
		float spin = Heading(s.player.playerVisuals);
		s.Wait(30);
		Assert.True(Vector3.Distance(boat.position, whirlwind.transform.position) < distance);
		Assert.NotEqual(spin, Heading(s.player.playerVisuals), 0);
		s.Wait((int)(whirlwind.timeTrapped * 60f));
		Assert.True(whirlwind == null);
		Assert.True(s.cameras[0].enabled);
		Assert.Equal(Player.PlayerState.RecoveringControl, s.player.CurrState);
		s.Wait((int)(Whirlwind.timeUncontrolled * 60f) + 2);
		Assert.Equal(Player.PlayerState.Driving, s.player.CurrState);
		Vector3 before = boat.position;
		s.Hold(KeyCode.UpArrow, 30);
		Assert.True(Vector3.Distance(before, boat.position) > 0.5f);
	}

	[Fact]
	public void AnIslandIsDugForItsTreasureAndSinks() {
		Scene s = Driving();
		IslandGoal island = s.islands[0];
		PlayerShovel shovel = island.playerShovel;
		Transform boat = s.player.transform;
		s.Hold(KeyCode.UpArrow, 270);
		Assert.Equal(MyGameManager.GameState.ShovelPhase, s.manager.CurrState);
		Assert.True(island.Cam.enabled);
		Assert.True(shovel.gameObject.activeSelf);
		// The island's collider is off in the shovel phase, and the next check shows the boat
		// holding still.
		Assert.False(island.BoxCol.enabled);
		float z = boat.position.z;
		s.Wait(30);
		Assert.Equal(z, boat.position.z, 1);
		// Before timeToBeReady the shovel doesn't move.
		Vector3 start = shovel.transform.position;
		s.Hold(KeyCode.UpArrow, 1);
		s.Wait(60);
		Assert.Equal(start, shovel.transform.position);
		DigTreasure(s);
		Tile treasure = island.GetComponentsInChildren<Tile>().Single(t => t.gameObject.name == "TreasureTile");
		Assert.InRange(shovel.transform.position.z - treasure.transform.position.z, -0.2f, 0.2f);
		Assert.Equal("TileTreasurePlain", treasure.GetComponent<MeshRenderer>().material.mainTexture.name);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "Chest(Clone)");
		Assert.InRange(int.Parse(s.coins.text), 200, 999);
		Assert.Equal(IslandGoal.IslandState.Sinking, island.CurrState);
		Assert.Equal(1f, island.Cam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain);
		// The island being dug now holds exactly one arrow, aimed at islands[1].
		Assert.Equal(s.islands[1], Assert.Single(island.GetComponentsInChildren<IslandArrow>()).Goal);
		s.Wait(900);
		Assert.Equal(IslandGoal.IslandState.Sunken, island.CurrState);
		// Passing true includes inactive children, so not even a hidden arrow on islands[1] still
		// aims at the sunken island.
		Assert.DoesNotContain(s.islands[1].GetComponentsInChildren<IslandArrow>(true), a => a.Goal == island);
		Assert.Equal(MyGameManager.GameState.DrivingBoat, s.manager.CurrState);
		Assert.True(s.cameras[0].enabled);
		s.Hold(KeyCode.UpArrow, 30);
		Assert.True(boat.position.z > z + 0.5f);
	}

	[Fact]
	public void MaxDiggedTilesPlainDigsSinkTheIslandWithNoCoins() {
		Scene s = Driving();
		IslandGoal island = s.islands[0];
		s.Hold(KeyCode.UpArrow, 270);
		s.Wait(300);
		// Three plain digs follow: the start tile, one to its right, then one left of the start;
		// after two the island still waits to dig, and the third sinks it with no coins.
		s.Press(KeyCode.Return);
		s.Hold(KeyCode.RightArrow, 1);
		s.Wait(150);
		s.Press(KeyCode.Return);
		Assert.Equal(IslandGoal.IslandState.PreparedToDig, island.CurrState);
		s.Hold(KeyCode.LeftArrow, 1);
		s.Wait(150);
		s.Hold(KeyCode.LeftArrow, 1);
		s.Wait(150);
		s.Press(KeyCode.Return);
		Assert.Equal(IslandGoal.IslandState.Sinking, island.CurrState);
		Assert.Equal("0", s.coins.text);
	}

	[Fact]
	public void DiggingTheTreasureOfEveryIslandWins() {
		Scene s = Driving();
		s.Hold(KeyCode.UpArrow, 270);
		DigTreasure(s);
		s.Wait(900);
		// From the first island, about a quarter turn left and 270 frames of throttle reach
		// islands[1].
		s.Hold(KeyCode.LeftArrow, 120);
		s.Hold(KeyCode.UpArrow, 270);
		Assert.Equal(MyGameManager.GameState.ShovelPhase, s.manager.CurrState);
		DigTreasure(s);
		s.Wait(900);
		Assert.Equal(MyGameManager.GameState.GameOver, s.manager.CurrState);
		s.Wait(200);
		Assert.True(s.manager.victoryCanvas.gameObject.activeSelf);
		Assert.False(s.manager.defeatCanvas.gameObject.activeSelf);
		// The victory canvas holds exactly one Text, showing the same coin total as the driving
		// UI.
		Assert.Equal(s.coins.text, s.manager.victoryCanvas.GetComponentsInChildren<UnityEngine.UI.Text>().Single().text);
		s.Press(KeyCode.Escape);
		Assert.True(s.quit);
	}

	[Fact]
	public void TheSceneryFloatsScrollsAndPlays() {
		Scene s = Scene.Build();
		Transform floating = s.floating.transform, ship = s.ship.transform;
		s.Wait(60);
		float highest = float.MinValue, bob = 0f, yaw = floating.eulerAngles.y, offset = s.bubbles.mainTextureOffset.x;
		for (int i = 0; i < 70; i++) {
			s.Wait(1);
			highest = Math.Max(highest, ship.localPosition.y);
			bob = Math.Max(bob, Math.Abs(floating.position.y));
		}
		// Adding 360 before the modulo keeps the turn positive across the wrap: a yaw going from
		// 355 to 5 gives 10.
		Assert.InRange((floating.eulerAngles.y - yaw + 360f) % 360f, 5f, 20f);
		Assert.InRange(bob, 0.1f, s.floating.yAmplitude + 0.001f);
		// Over the 70 sampled frames the ship reaches yRange and then drops at least 0.1 below it.
		Assert.Equal(s.ship.yRange, highest, 2);
		Assert.True(ship.localPosition.y < highest - 0.1f);
		Assert.True(s.bubbles.mainTextureOffset.x > offset);
		Vector3 wind = -s.sail.transform.up * s.sail.GetComponent<Sail>().externalAcceleration;
		// The cloth's acceleration must equal the Sail script's strength along the sail's downward
		// axis.
		Assert.True(Vector3.Distance(wind, s.sail.externalAcceleration) < 0.001f);
		Assert.InRange(s.sound.pitch, 0.75f, 1.25f);
		Assert.True(s.sound.isPlaying);
	}
}
