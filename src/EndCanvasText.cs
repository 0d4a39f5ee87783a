using UnityEngine;
using UnityEngine.UI;

public class EndCanvasText : MonoBehaviour {
	public Text gamingText;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Copies the gaming text every frame, so this label always mirrors gamingText.
		GetComponent<Text> ().text = gamingText.text;
	}
}
