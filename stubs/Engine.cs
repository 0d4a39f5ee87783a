// Stands in for the Unity engine's player loop: the frame loop, Time, Input, Application, Cursor and Debug.
// Engine.Tick runs one frame; the start and the tests press keys with Input.SetKey.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Engine {
		internal static List<Object> destroyed = new List<Object>();

		/// <summary>One frame: wake, Start, physics and triggers, Update, then the frame's Destroy calls.</summary>
		public static void Tick(float dt) {
			Time.deltaTime = Time.smoothDeltaTime = dt;
			Time.time += dt;
			Input.NextFrame();
			foreach (Component c in Live<Component>()) {
				c.Wake();
			}
			foreach (Behaviour b in Live<Behaviour>().Where(b => !b.started)) {
				if (Running(b)) {
					b.started = true;
					b.Send("Start");
				}
			}
			Physics.Step(dt);
			foreach (Behaviour b in Live<Behaviour>().Where(b => b.started)) {
				if (Running(b)) {
					b.Send("Update");
				}
			}
			foreach (Object obj in destroyed.ToArray()) {
				Remove(obj);
			}
			destroyed.Clear();
		}

		/// <summary>Clears the scene, the clock and the keys, for a new scene.</summary>
		public static void Reset() {
			foreach (GameObject g in GameObject.all.ToArray()) {
				Remove(g);
			}
			destroyed.Clear();
			Time.time = 0f;
			Input.Reset();
		}

		internal static List<T> Live<T>() where T : Component {
			return GameObject.all.Where(g => g.inScene).SelectMany(g => g.components.OfType<T>()).ToList();
		}

		static bool Running(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		static void Remove(Object obj) {
			obj.destroyed = true;
			if (obj is GameObject g) {
				foreach (Transform child in g.transform.children.ToArray()) {
					Remove(child.gameObject);
				}
				g.components.ForEach(c => c.destroyed = true);
				g.transform.parent = null;
				GameObject.all.Remove(g);
			}
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public enum KeyCode { Return, Space, Escape, UpArrow, DownArrow, LeftArrow, RightArrow }

	public static class Input {
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();

		/// <summary>Holds a key down or lets it go; a press counts in the next frame, even if let go before it.</summary>
		public static void SetKey(KeyCode key, bool isDown) {
			if (isDown && held.Add(key)) {
				pressed.Add(key);
			} else if (!isDown) {
				held.Remove(key);
			}
		}

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		/// <summary>Horizontal: the right and left arrows; Vertical: the up and down arrows.</summary>
		public static float GetAxisRaw(string axisName) {
			bool horizontal = axisName == "Horizontal";
			return (held.Contains(horizontal ? KeyCode.RightArrow : KeyCode.UpArrow) ? 1f : 0f)
				- (held.Contains(horizontal ? KeyCode.LeftArrow : KeyCode.DownArrow) ? 1f : 0f);
		}

		internal static void NextFrame() {
			down = pressed;
			pressed = new HashSet<KeyCode>();
		}

		internal static void Reset() {
			held.Clear();
			pressed.Clear();
			down.Clear();
		}
	}

	public static class Application {
		public static event Action quitting;

		public static void Quit() { quitting?.Invoke(); }
	}

	public static class Cursor {
		public static bool visible = true;
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }

		/// <summary>Nothing is rendered, so nothing is drawn.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
