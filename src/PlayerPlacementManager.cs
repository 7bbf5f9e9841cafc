/*
 * Resolves fights between players who share a tile on a 15 by 5 grid. FightLogic marks the tiles
 * of living players and rolls a score for each living player who shares a tile with another.
 * BattleResult splits those players into at most two tile groups, each led by its highest score.
 * Every unshielded non-leader loses 10 health. FightOver and AfterFightPlacement then move each
 * loser to a free neighbouring tile before BattleFieldManager.PositionsChecked runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerPlacementManager : MonoBehaviour {

	/// <summary>
	/// Indexed [x, z] with x from 0 to 14 and z from 0 to 4; 1 means taken and 0 means free.
	/// </summary>
	public static int[,] player_locations;
	public GameObject[] players;
	public GameObject fight_effect;
	List<GameObject> battle_result = new List<GameObject> ();
	List<GameObject> winner_list = new List<GameObject> ();
	List<GameObject> winner_list2 = new List<GameObject> ();
	public static bool battle_score_checked;
	public static bool in_same_position;
	float wait_time;
	
	void Start () {
		player_locations = new int[15, 5];
	}

	public void FightLogic() {

		wait_time = 0.5f;
		battle_result.Clear ();
		winner_list.Clear ();
		winner_list2.Clear ();

		ResetPlayerArray ();
		// The living players' tiles are taken, so ChooseValidTile pushes no loser onto one.
		foreach (GameObject player in players) {
			if (player.GetComponent<Health> ().health > 0)
				player_locations [Mathf.RoundToInt (player.transform.position.x), Mathf.RoundToInt (player.transform.position.z)] = 1;
		}

		// Both loops assume players holds at least four entries. The break stops at the first
		// match, so a player is added to battle_result only once however many others share its
		// tile. Random.Range(1, 11) on ints gives a score from 1 to 10.
		for (int x = 0; x < 4; x++) {

			for (int i = 0; i < 4; i++) {

				if (x != i) {
					if (Mathf.RoundToInt (players [x].transform.position.x) == Mathf.RoundToInt (players [i].transform.position.x)) {
						if (Mathf.RoundToInt (players [x].transform.position.z) == Mathf.RoundToInt (players [i].transform.position.z) && players [x].GetComponent<Health> ().health > 0 && players [i].GetComponent<Health> ().health > 0) {

							players[x].transform.GetChild(0).GetComponent<Animation>().Play("Battle score");
							players [x].transform.GetChild (0).GetComponent<FightNumber> ().score = Random.Range (1, 11);

							battle_result.Add (players[x]);
							wait_time++;
							break;
						}	
					}
				}
			}

			// Because this is the last pass, it runs once, after all four players have been
			// checked.
			if (x == 3) {
				BattleResult ();
			}
		}
	}

	/// <summary>
	/// Entries on battle_result[0]'s tile go to winner_list and the rest go to winner_list2. Four
	/// players fill at most two shared tiles. A score above the current front is inserted at index
	/// 0 and any other is appended, so the front holds the highest score and ties keep the earlier
	/// player: scores 4, 7, 7 give 7, 4, 7.
	/// </summary>
	void BattleResult () {
		for (int i = 0; i < battle_result.Count; i++) {
			if (Mathf.RoundToInt (battle_result [i].transform.position.x) == Mathf.RoundToInt (battle_result [0].transform.position.x)) {
				if (Mathf.RoundToInt (battle_result [i].transform.position.z) == Mathf.RoundToInt (battle_result [0].transform.position.z)) {
					if (i == 0) {
						winner_list.Add (battle_result [i]);
					} else {

						if (battle_result [i].transform.GetChild (0).GetComponent<FightNumber> ().score > winner_list [0].transform.GetChild (0).GetComponent<FightNumber> ().score) {
							winner_list.Insert (0, battle_result [i]);
						} else {
							winner_list.Add (battle_result [i]);
						}
					}
					continue;
				}
			}

			if (winner_list2.Count == 0) {
				winner_list2.Add (battle_result [i]);
			} else {
				if (battle_result [i].transform.GetChild (0).GetComponent<FightNumber> ().score > winner_list2 [0].transform.GetChild (0).GetComponent<FightNumber> ().score) {
					winner_list2.Insert (0, battle_result [i]);
				} else {
					winner_list2.Add (battle_result [i]);
				}
			}
		}

		// Every entry after index 0 is a loser, and a shield above zero blocks both the damage and
		// its text.
		if (winner_list.Count > 1) {

			for (int i = 1; i < winner_list.Count; i++) {
				if (winner_list [i].GetComponent<PerkManager> ().shield <= 0) {
					winner_list [i].transform.GetChild (0).GetComponent<FightNumber> ().info = "-10";
					winner_list [i].GetComponent<Health> ().health = winner_list [i].GetComponent<Health> ().health - 10;
				}
			}	
		}

		if (winner_list2.Count > 1) {

			for (int i = 1; i < winner_list2.Count; i++) {
				if (winner_list2 [i].GetComponent<PerkManager> ().shield <= 0) {
					winner_list2 [i].transform.GetChild (0).GetComponent<FightNumber> ().info = "-10";
					winner_list2 [i].GetComponent<Health> ().health = winner_list2 [i].GetComponent<Health> ().health - 10;
				}
			}
		}

		StartCoroutine (FightOver());
	}

	/// <summary>
	/// Each group's winner is snapped to its rounded tile at height 0. AfterFightPlacement is
	/// started rather than awaited, so PositionsChecked runs after the fixed waits; with no fights
	/// the coroutine only waits one second.
	/// </summary>
	IEnumerator FightOver() {
		if (winner_list.Count > 1) {

			winner_list [0].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play("Hit");
			winner_list [0].transform.GetChild (0).GetComponent<FightNumber> ().info = string.Empty;
			winner_list [0].transform.position = new Vector3 (Mathf.RoundToInt(winner_list [0].transform.position.x), 0, Mathf.RoundToInt (winner_list [0].transform.position.z));

			yield return new WaitForSeconds (0.5f);

			StartCoroutine (AfterFightPlacement(winner_list));
		}

		if (winner_list2.Count > 1) {

			winner_list2 [0].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play("Hit");
			winner_list2 [0].transform.GetChild (0).GetComponent<FightNumber> ().info = string.Empty;
			winner_list2 [0].transform.position = new Vector3 (Mathf.RoundToInt(winner_list2 [0].transform.position.x), 0, Mathf.RoundToInt (winner_list2 [0].transform.position.z));

			yield return new WaitForSeconds (0.5f);

			StartCoroutine (AfterFightPlacement(winner_list2));
		}

		yield return new WaitForSeconds (1);

		gameObject.GetComponent<BattleFieldManager>().PositionsChecked();	
	}

	IEnumerator AfterFightPlacement (List<GameObject> placement) {

		if (placement.Count > 1) {

			for (int i = 1; i < placement.Count; i++) {

				ChooseValidTile (placement[i], placement[0]);

				yield return new WaitForSeconds (0);
			}
		}
	}

	/// <summary>
	/// Random.Range(-1, 2) on ints gives -1, 0 or 1 per axis. The loser's own tile was marked in
	/// FightLogic, so the zero offset is rejected, as are off-grid and taken tiles, and a rejected
	/// offset makes the method call itself with a new one.
	/// </summary>
	void ChooseValidTile(GameObject obj, GameObject winner) {
		int x = Random.Range (-1, 2);
		int z = Random.Range (-1, 2);

		if (obj.transform.position.x+x > 14 || obj.transform.position.x+x < 0 || obj.transform.position.z+z > 4 || obj.transform.position.z+z < 0 || player_locations[Mathf.RoundToInt(obj.transform.position.x+x),Mathf.RoundToInt(obj.transform.position.z+z)] == 1) {
			ChooseValidTile (obj, winner);
		} else {
			obj.transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play ("Lost fight");
			obj.transform.position = new Vector3 (Mathf.RoundToInt (obj.transform.position.x + x), 0, Mathf.RoundToInt (obj.transform.position.z + z));
			// Marking the new tile stops a later loser from landing on the same one.
			player_locations[(int)obj.transform.position.x,(int)obj.transform.position.z] = 1;
			// The loser faces the winner of its own fight.
			Vector3 relativePos = winner.transform.position - obj.transform.position;
			if (relativePos != Vector3.zero) {
				obj.transform.GetChild (1).transform.GetChild (3).transform.rotation = Quaternion.LookRotation (relativePos);
			}
		}
	}

	/// <summary>
	/// Relies on Start having allocated the array, and clears all 75 cells.
	/// </summary>
	public static void ResetPlayerArray () {
		for (int i = 0; i < 5; i++) {
			for (int x = 0; x < 15; x++) {
				player_locations [x, i] = 0;
			}
		}
	}
}
