/*
 * Pickup holding an amount of rum. When destroyed, a barrel marked as a mine also spawns its
 * explosion effect.
 */
using UnityEngine;
public class RumBarrel : MonoBehaviour {
    public float rumQuantity = 25f;

    public GameObject explosionParticle;

    public bool isMine = false;

    private void Start() {
	
	}

    private void Update() {

    }

    public void DestroyBarrel()
    {
        if (isMine)
        {
            Instantiate(explosionParticle, transform.position, transform.rotation);
            Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
