/*
 * Counts the static targetTime down every frame and shows it on the TextMesh rounded to two
 * decimals (for example 3.14159 shows as 3.14). Once it goes negative it shows "Attack!", and when
 * one fighter is left it shows winner instead.
 */
using UnityEngine;

public class TheTimer : MonoBehaviour {
 
	public static float targetTime = 5.0f;
	public static string winner;

	// Update is called once per frame
	void Update () {
		targetTime -= Time.deltaTime;

		if (BattleFieldManager.players_left == 1) {
			GetComponent<TextMesh> ().fontSize = 100;
			GetComponent<TextMesh> ().text = winner;
		} else {
			if (targetTime >= 0f) {
				GetComponent<TextMesh> ().fontSize = 200;
				GetComponent<TextMesh> ().text = (Mathf.Round(targetTime * 100.0f)/100.0f).ToString();
			} else {
				GetComponent<TextMesh> ().fontSize = 100;
				GetComponent<TextMesh> ().text = "Attack!";
			}
		}
	}
}
