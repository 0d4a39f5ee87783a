using UnityEngine;

public class MoveBubblesBackground : MonoBehaviour {
	public Material bubbles;
	public float scrollSpeed = .5f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Grows without limit; the sine gives a small vertical wobble of 0.1.
		float offset = Time.time * scrollSpeed;
		bubbles.mainTextureOffset = new Vector2 (offset, 0.1f * Mathf.Sin(offset * 2));
	}
}
