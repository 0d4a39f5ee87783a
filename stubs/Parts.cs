// Stands in for the Unity engine's parts that only hold state here, since no renderer, sound card or
// cloth solver is rebuilt: ParticleSystem, MeshRenderer, Material, Texture, Cloth, AudioSource and Canvas.
using System.Collections.Generic;

namespace UnityEngine {
	public class ParticleSystem : Component {
		float duration = 5f;

		public MainModule main { get { return new MainModule(this); } }

		public struct MainModule {
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) { this.system = system; }

			public float duration { get { return system.duration; } set { system.duration = value; } }
		}
	}

	public class MeshRenderer : Component {
		public Material material = new Material();
	}

	public class Material : Object {
		readonly Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();
		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		public void SetTextureScale(string name, Vector2 scale) { textureScales[name] = scale; }
	}

	public class Texture : Object {
	}

	public class Cloth : Component {
		public Vector3 externalAcceleration;
		public Vector3 randomAcceleration;
	}

	public class AudioSource : Behaviour {
		public float pitch = 1f;
		public bool isPlaying;

		public void Play() { isPlaying = true; }
	}

	public class Canvas : Behaviour {
	}
}
