/*
 * Moves a player toward a target tile on a whole-number x/z grid and marks that tile in
 * PlayerPlacementManager.player_locations. Movement only runs while the player lives and is not
 * frozen. Turning and lerping also need BattleFieldManager.wait_position_change to be set. When
 * health runs out with more than one player left, the player dies and
 * BattleFieldManager.players_left drops. The last player standing plays the winner pose. Both the
 * death and the win path start ShowGameOver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour {

	/// <summary>
	/// These fields are static, so every PlayerManager instance shares one set of positions and one
	/// alive flag.
	/// </summary>
	public static float x_position;
	public static float z_position;
	public static float new_x_position;
	public static float new_z_position;
	Vector3 next_position;
	public static bool alive;
	public Canvas hud;
	public Canvas settings;
	public Canvas game_over;

	void Start () {
		this.transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().StopPlayback();
		alive = true;
		new_x_position = Mathf.RoundToInt(transform.position.x);
		new_z_position = Mathf.RoundToInt (transform.position.z);
	}
	
	void Update () {
		this.transform.GetChild(1).transform.GetChild(3).transform.localPosition = new Vector3 (0, 0, 0);

		if (this.transform.GetComponent<Health> ().health > 0 && alive) {
			if (this.transform.GetComponent<PerkManager> ().freeze <= 0) {
				// Here x_position still holds last frame's rounded tile, so a pending powerup
				// sends the target back to that tile before x_position is refreshed.
				if (BattleFieldManager.wait_powerup_execution == true) {
					new_x_position = x_position;
					new_z_position = z_position;
				}

				x_position = Mathf.RoundToInt (transform.position.x);
				z_position = Mathf.RoundToInt (transform.position.z);

				next_position = new Vector3 (new_x_position, transform.position.y, new_z_position);

				if (BattleFieldManager.wait_position_change == true) {

					// LookRotation with a zero vector gives no usable rotation, so a target equal
					// to the current position skips turning.
					Vector3 relativePos = next_position - transform.position;
					if (relativePos != Vector3.zero) {
						this.transform.GetChild(1).transform.GetChild(3).transform.rotation = Quaternion.LookRotation (relativePos);
					}

					// At 60 fps the factor is about 0.083, so each frame covers roughly a twelfth
					// of the remaining distance. The run animation replays until both rounded
					// coordinates match the target.
					transform.position = Vector3.Lerp (transform.position, next_position, 5.0f*Time.deltaTime);

					if ((Mathf.RoundToInt (transform.position.x)) != Mathf.RoundToInt(next_position.x) || (Mathf.RoundToInt (transform.position.z)) != Mathf.RoundToInt(next_position.z)) {

						this.transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Run_TwoHanded");
					}
				}

				// The tile is marked every frame, and the casts index the 15 by 5 grid directly,
				// so the target has to lie inside it.
				PlayerPlacementManager.player_locations [(int)new_x_position, (int)new_z_position] = 1;
			}
		} else {
			if (alive) {

				if (BattleFieldManager.players_left > 1) {
					alive = false;
					CharacterDies ();
				}
			}

		}

		if (alive && BattleFieldManager.players_left == 1) {
			alive = false;
			TheTimer.winner = gameObject.name;
			this.transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Winner pose");
			StartCoroutine(ShowGameOver(BattleFieldManager.players_left));
		}
	}

	void CharacterDies () {
		this.transform.GetComponent<PerkManager> ().TakeAwayPerks ();
		// The coroutine gets players_left before the decrement. Dying with three left passes 3 and
		// shows game_over child 1, while dying with two left passes 2 and shows child 3, the same
		// as the winner.
		StartCoroutine(ShowGameOver(BattleFieldManager.players_left));
		BattleFieldManager.players_left--;
		this.transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().StopPlayback();
		this.transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Die");
		this.GetComponent<Animation> ().Play ("SinkInGround");
	}

	IEnumerator ShowGameOver(int place) {
		Everyplay.StopRecording ();

		yield return new WaitForSeconds(2);

		game_over.gameObject.SetActive (true);

		yield return new WaitForSeconds(3);

		hud.gameObject.SetActive (false);
		settings.gameObject.SetActive (false);

		if (place == 2 || place == 1) {
			game_over.transform.GetChild (3).gameObject.SetActive (true);
			game_over.transform.GetChild (1).gameObject.SetActive (false);
		} else {
			game_over.transform.GetChild (1).gameObject.SetActive (true);
			game_over.transform.GetChild (3).gameObject.SetActive (false);
		}
	}
}
