using UnityEngine;

/// <summary>
/// Eases the projectile toward end_position at a fixed height of 0.5, moving a share of the
/// remaining distance each frame, so it slows as it nears.
/// </summary>
public class RandomDropParticle : MonoBehaviour {

	public static Vector3 end_position;

	// Update is called once per frame
	void Update () {
		transform.position = Vector3.Lerp (new Vector3 (transform.position.x, 0.5f, transform.position.z), new Vector3 (end_position.x, 0.5f, end_position.z), Time.deltaTime * 2.5f);

		// The hit shows once the projectile is over the target's column and row (x and z).
		if (Mathf.RoundToInt (transform.position.x) == Mathf.RoundToInt (end_position.x)) {
			if (Mathf.RoundToInt (transform.position.z) == Mathf.RoundToInt (end_position.z)) {
				transform.GetChild (0).gameObject.SetActive (false);
				transform.GetChild (1).gameObject.SetActive (true);
			}
		}
	}
}
