/*
 * Runs the game as a console loop: after one opening frame, each typed line becomes a key held for
 * some frames, a single-frame press or a plain wait. Every accepted command is echoed and followed
 * by a text snapshot of the scene. The loop ends when the input runs out or when the scene's quit
 * flag is raised, which Scene.Build ties to Application.quitting.
 */
using System;
using System.Linq;
using UnityEngine;
using Cinemachine;

/// <summary>
/// Does the engine's part: builds the scene, runs the frame loop on commands typed one a line, and prints
/// what the screen would show after each. Commands: up|down|left|right [frames], enter, space, escape, wait [frames].
/// </summary>
public static class Program {
	public static void Main() {
		Scene scene = Scene.Build();
		// One frame runs first, so every script has had Awake and Start before the first snapshot.
		scene.Wait(1);
		Console.WriteLine(View(scene));
		string line;
		while (!scene.quit && (line = Console.ReadLine()) != null) {
			string[] words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			// A count is taken only from a second word that parses as an integer: "up 30" holds
			// the up arrow for 30 frames, while "up" or "up x" gives 1.
			int frames = words.Length > 1 && int.TryParse(words[1], out int n) ? n : 1;
			switch (words[0]) {
			case "up": scene.Hold(KeyCode.UpArrow, frames); break;
			case "down": scene.Hold(KeyCode.DownArrow, frames); break;
			case "left": scene.Hold(KeyCode.LeftArrow, frames); break;
			case "right": scene.Hold(KeyCode.RightArrow, frames); break;
			case "enter": scene.Press(KeyCode.Return); break;
			case "space": scene.Press(KeyCode.Space); break;
			case "escape": scene.Press(KeyCode.Escape); break;
			case "wait": scene.Wait(frames); break;
			// For an unknown word, continue skips both the echo and the snapshot.
			default: Console.WriteLine("? up|down|left|right [frames], enter, space, escape, wait [frames]"); continue;
			}
			Console.WriteLine("> " + line.Trim());
			Console.WriteLine(View(scene));
		}
		if (scene.quit) {
			Console.WriteLine("The game quit.");
		}
	}

	static string View(Scene s) {
		Transform boat = s.player.transform;
		string canvases = string.Join(", ", new[] { s.manager.titleCanvas, s.manager.gamingCanvas, s.manager.victoryCanvas, s.manager.defeatCanvas }
			.Where(c => c.gameObject.activeInHierarchy).Select(c => c.gameObject.name));
		// Lists the virtual cameras that are enabled, which are the ones the scene treats as live.
		string cameras = string.Join(", ", UnityEngine.Object.FindObjectsOfType<CinemachineVirtualCamera>().Where(c => c.enabled).Select(c => c.gameObject.name));
		string islands = string.Join("\n", s.islands.Select(i => "island " + i.gameObject.name + ": " + i.CurrState + ", arrows shown to: "
			+ string.Join(", ", i.GetComponentsInChildren<IslandArrow>().Select(a => a.Goal.gameObject.name))));
		// Balls at or below y = -1 are left out of the count.
		int balls = UnityEngine.Object.FindObjectsOfType<CannonBall>().Count(b => b.transform.position.y > -1f);
		return $"time {Time.time:0.00}s  game {s.manager.CurrState}\n"
			+ $"boat {s.player.CurrState} at {boat.position} heading {boat.eulerAngles.y:0}\n"
			+ $"rum {s.RumLeft:0.0} of {s.rum.startingRum:0}, bar {s.rum.rumBar.localScale.x:0.00}  coins {s.coins.text}\n"
			+ $"camera {cameras}  canvas {canvases}\n"
			+ islands + "\n"
			+ $"cannonballs in flight {balls}  compass {s.compass.rectTransform.eulerAngles.z:0}\n"
			+ $"scenery: floating y {s.floating.transform.position.y:0.00} yaw {s.floating.transform.eulerAngles.y:0}, ship y {s.ship.transform.localPosition.y:0.00}, "
			+ $"bubbles {s.bubbles.mainTextureOffset.x:0.00}, sail wind {s.sail.externalAcceleration}, sound pitch {s.sound.pitch:0.00}";
	}
}
