using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectedPlayer : MonoBehaviour {

	public GameObject[] players;

	// Use this for initialization
	void Start () {
		// The fighter chosen in the menu, 1 to 4, gets player control while the other three run on AI.
		for (int i = 1; i < 5; i++) {
			if (i == SelectedOfflineUser.selected_user) {
				players [i].GetComponent<EnemyAI> ().enabled = false;
				players [i].GetComponent<PlayerManager> ().enabled = true;
			} else {
				players [i].GetComponent<EnemyAI> ().enabled = true;
				players [i].GetComponent<PlayerManager> ().enabled = false;
			}
		}
	}
}
