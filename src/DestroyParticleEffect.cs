using UnityEngine;

/// <summary>
/// Removes its own object once the particle system's main duration has elapsed; with no
/// ParticleSystem it is never removed.
/// </summary>
public class DestroyParticleEffect : MonoBehaviour {
	float timer;
	ParticleSystem MyParticle;

	// Use this for initialization
	void Start () {
		if (GetComponent<ParticleSystem> () != null) {
			MyParticle = GetComponent<ParticleSystem>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		float dt = Time.deltaTime;
		timer += dt;
		if (MyParticle != null) {
			if (timer >= MyParticle.main.duration) {
				Destroy (this.gameObject);
			}
		}
	}
}
