// Stands in for the Unity engine's objects: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform and the inspector's attributes. Engine.cs runs their frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>As in the engine, a destroyed object equals null.</summary>
		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o && this == o; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		/// <summary>Clones the object with its components and children into the scene; the clone wakes at once.</summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null) {
			GameObject clone = original.Clone(parent);
			clone.name = original.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (Component c in clone.GetComponentsInChildren<Component>()) {
				c.Wake();
			}
			return clone;
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { Engine.destroyed.Add(obj); }

		public static T FindObjectOfType<T>() where T : Component { return FindObjectsOfType<T>().FirstOrDefault(); }

		/// <summary>The scene's components of type T on active objects; prefabs are not in the scene.</summary>
		public static T[] FindObjectsOfType<T>() where T : Component {
			return Engine.Live<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		bool active = true;

		/// <summary>A prefab lies outside the scene: it takes no part in the frame loop, only its clones do.</summary>
		public bool isPrefab;

		public Transform transform { get; private set; }

		public GameObject(string name, params Type[] components) {
			this.name = name;
			transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (Type type in components.Where(t => t != typeof(RectTransform))) {
				AddComponent(type);
			}
			all.Add(this);
		}

		internal bool inScene { get { return !destroyed && (transform.parent == null ? !isPrefab : transform.parent.gameObject.inScene); } }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>Sends OnEnable or OnDisable to the awake, enabled behaviours whose activeInHierarchy changes.</summary>
		public void SetActive(bool value) {
			// Only behaviours that are already awake get OnEnable here; one that was never awake
			// gets Awake and OnEnable at the next Tick, unlike Unity, which calls them inside
			// SetActive.
			Behaviour[] changing = GetComponentsInChildren<Behaviour>(true).Where(b => b.gameObject.activeInHierarchy != value).ToArray();
			active = value;
			foreach (Behaviour b in changing.Where(b => b.gameObject.activeInHierarchy == value && b.awake && b.enabled)) {
				b.Send(value ? "OnEnable" : "OnDisable");
			}
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			if (!includeInactive && !activeInHierarchy) {
				return new T[0];
			}
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			// No Awake or OnEnable is sent until the next Tick's wake pass, unlike Unity, which
			// calls Awake during AddComponent on an active object.
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		internal GameObject Clone(Transform parent) {
			GameObject copy = new GameObject(name) { active = active };
			copy.components.Clear();
			foreach (Component c in components) {
				Component cc = c.Copy();
				cc.gameObject = copy;
				copy.components.Add(cc);
			}
			copy.transform = copy.GetComponent<Transform>();
			copy.transform.children = new List<Transform>();
			copy.transform.parent = parent;
			foreach (Transform child in transform.children) {
				child.gameObject.Clone(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object {
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal bool awake, started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

		internal Component Copy() {
			// This is a shallow copy: a script field that points at an object in the original's
			// hierarchy still points there in the clone, and reference-type fields such as lists
			// are shared. Unity instead remaps such references to the clone's own objects.
			Component c = (Component)MemberwiseClone();
			c.awake = c.started = false;
			return c;
		}

		/// <summary>Awake, then OnEnable if enabled: once, when the component first comes to life in the scene.</summary>
		internal void Wake() {
			if (awake || !gameObject.inScene || !gameObject.activeInHierarchy) {
				return;
			}
			awake = true;
			Send("Awake");
			if (this is Behaviour b && b.enabled) {
				Send("OnEnable");
			}
		}

		/// <summary>Calls the script's message method of that name, public or private, where it has one.</summary>
		internal void Send(string message, params object[] args) {
			if (!messages.TryGetValue((GetType(), message), out MethodInfo method)) {
				method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[(GetType(), message)] = method;
			}
			method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
		}
	}

	public class Behaviour : Component {
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) {
					return;
				}
				isEnabled = value;
				if (awake && gameObject.activeInHierarchy) {
					Send(value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour {
	}

	/// <summary>Position, rotation and scale relative to the parent: children move with it.</summary>
	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Keeps the local values, so the child moves to its place under the new parent.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove(this);
				// Unity's parent setter keeps the world position instead and changes the local
				// values to match.
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		internal Vector3 TransformPoint(Vector3 point) {
			Vector3 local = localPosition + localRotation * (Vector3)((System.Numerics.Vector3)localScale * point);
			return parent == null ? local : parent.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 local = parent == null ? point : parent.InverseTransformPoint(point);
			return (System.Numerics.Vector3)(Quaternion.Inverse(localRotation) * (local - localPosition)) / localScale;
		}
	}

	public class RectTransform : Transform {
	}

	public class SerializeField : Attribute {
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	public class SpaceAttribute : Attribute {
		public SpaceAttribute(float height) { }
	}

	public class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) { }
	}

	/// <summary>
	/// This attribute does nothing here: AddComponent adds no required component, unlike Unity,
	/// which adds it.
	/// </summary>
	public class RequireComponent : Attribute {
		public RequireComponent(Type type) { }
	}
}
