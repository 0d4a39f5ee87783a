using UnityEngine;

/// <summary>
/// A pirate's shot: the rum it costs when it reaches the boat.
/// </summary>
public class CannonBall : MonoBehaviour {
	public float damage = 10f;

	public GameObject explosion;

	/// <summary>
	/// Removes the ball, leaving an explosion where asked.
	/// </summary>
	public void destroyBall(bool explode){
		if(explode){
			Instantiate(explosion, transform.position, transform.rotation);
		}
		Destroy(gameObject);
	}
}
