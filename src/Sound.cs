/*
 * On start, plays any attached AudioSource at a random pitch from 0.75 to 1.25.
 */
using UnityEngine;
public class Sound : Singleton<Sound> {
    private AudioSource myAudio;

    private void Start() {
		if (GetComponent<AudioSource>() != null)
		{
			myAudio = GetComponent<AudioSource>();
			myAudio.pitch = Random.Range(0.75f, 1.25f);
			myAudio.Play();
		}
    }

	private void Update() {
		
	}
}
