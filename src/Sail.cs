/*
 * Each frame, pushes the cloth along the sail's negative up axis with steady and random
 * acceleration, so the push turns with the sail.
 */
using UnityEngine;
public class Sail : MonoBehaviour {
    private Cloth cloth;
    public float externalAcceleration = 100f;
    public float randomAcceleration = 50f;

    private void Start() {
        cloth = GetComponent<Cloth>();
    }

    private void Update() {
        cloth.externalAcceleration = -transform.up * externalAcceleration;
        cloth.randomAcceleration = -transform.up * randomAcceleration;
    }
}
