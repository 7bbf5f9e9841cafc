using UnityEngine;

public class SelectedOfflineUser : MonoBehaviour {


	public GameObject[] players;
	/// <summary>
	/// Fighter index 1 to 4; players index 0 is never used as a fighter here.
	/// </summary>
	public static int selected_user = 1;

	// Use this for initialization
	void Start () {

		// Int Random.Range excludes 5, giving 1 to 4.
		selected_user = Random.Range (1, 5);
		// Each fighter's Start picks again, so the markers are dimmed first and only the last
		// pick is lit.
		for (int i = 1; i < 5; i++) {
			players [i].transform.GetChild (1).GetComponent<SpriteRenderer> ().color = new Color32 (255, 255, 255, 25);
		}
		players [selected_user].transform.GetChild (1).GetComponent<SpriteRenderer> ().color = new Color32 (255, 255, 255, 255);
	}

	/// <summary>
	/// Dims all four fighters' markers, highlights the clicked one, and maps its object name to its
	/// index.
	/// </summary>
	void OnMouseDown () {
		for (int i = 1; i < 5; i++) {
			players [i].transform.GetChild (1).GetComponent<SpriteRenderer> ().color = new Color32 (255, 255, 255, 25);
		}

		this.gameObject.transform.GetChild (1).GetComponent<SpriteRenderer> ().color = new Color32 (255, 255, 255, 255);

		if (this.gameObject.name == "Red") {
			selected_user = 1;
		}
		if (this.gameObject.name == "Blue") {
			selected_user = 2;
		}
		if (this.gameObject.name == "Green") {
			selected_user = 3;
		}
		if (this.gameObject.name == "Yellow") {
			selected_user = 4;
		}
	}
}
