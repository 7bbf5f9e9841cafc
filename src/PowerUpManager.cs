/*
 * Resolves, one fighter at a time, whatever each fighter's tile holds after a round of moves.
 * StartExecuting destroys leftover effect objects, shuffles the static sequence to set a random
 * order, and starts ExecutePwrup. ExecutePwrup calls PowerUp for the fighter at
 * sequence[random_player]. PowerUp then increments random_player and calls ExecutePwrup again, so
 * the chain covers all four fighters before BattleFieldManager.StartNextRound runs. Effects read
 * and write the shared BattleFieldManager.tile_values grid, and the larger ones are handed to the
 * Pin, Nuclear, Laser, Airstrike, Bomb and RandomDrop components on this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpManager : MonoBehaviour {

	public GameObject mine;
	public GameObject health;
	public GameObject nuclear;
	public GameObject laser;
	public GameObject bomb;
	public GameObject pin;
	public GameObject airstrike;
	public GameObject random_drop;
	public GameObject perk;
	/// <summary>
	/// Scratch list of the acting fighter's opponents, filled by the freeze branch and used by
	/// EnemyToFreeze when it picks again.
	/// </summary>
	List<GameObject> enemies = new List<GameObject>();
	public Sprite empty;

	public GameObject[] players;
	/// <summary>
	/// Player indices 0 to 3 in the order they resolve, shuffled once per StartExecuting. Static
	/// and passed to the effect components, so they look up the acting fighter the same way.
	/// </summary>
	public static int[] sequence;
	bool did_shuffle_sequence;

	/// <summary>
	/// Position in sequence, not a player index: 0 to 3 while fighters remain, 4 once all have
	/// resolved.
	/// </summary>
	int random_player;

	public static float power_up_execution_time;



	/// <summary>
	/// Indexed by fixed slots (2 teleport, 5 shield, 6 berserk, 7 rage, 8 invisibility, 9 clean
	/// slate, 10 freeze), so the array needs at least 11 entries.
	/// </summary>
	public AudioSource[] sound_fx;
	public GameObject effect_container;


	// Use this for initialization
	void Start () {
		// Starts from the identity order. StartExecuting shuffles this array in place, so Start
		// must have run first.
		sequence = new int[] {0,1,2,3};
	}

	public void StartExecuting () {

		// Destroy takes effect at the end of the frame, so removing children inside this loop does
		// not disturb the iteration.
		if (effect_container.transform.childCount > 0) {
			foreach (Transform child in effect_container.transform) {
				GameObject.Destroy (child.gameObject);
			}
		}

		// Example: a shuffle to {2,0,3,1} makes players[2] resolve first, then players[0],
		// players[3] and players[1].
		ArrayShuffler.Shuffle (sequence);
		StartCoroutine (ExecutePwrup());
	}

	IEnumerator ExecutePwrup () {
		// PowerUp increments random_player after each fighter. The fifth call, with random_player
		// at 4, takes the else branch, resets the counter and starts the next round.
		if (random_player < 4) {
			// The rounded x and z of the fighter's position are its tile indices in tiles and
			// tile_values, so fighters are expected to sit on whole grid cells.
			StartCoroutine (PowerUp(Mathf.RoundToInt(players[sequence[random_player]].transform.position.x), Mathf.RoundToInt(players[sequence[random_player]].transform.position.z)));
			if (random_player == 4) {
				this.gameObject.GetComponent<BattleFieldManager>().StartNextRound();
			}
		}
		else {
			random_player = 0;
			this.gameObject.GetComponent<BattleFieldManager>().StartNextRound();
		}


		yield return new WaitForSeconds (0.0f);
	}


	// Apply the power up's effects after the flash animation
	IEnumerator PowerUp (int x_position, int z_position) {

		// A frozen fighter skips its tile entirely: the box stays visible and the tile value is
		// kept, but the counter below still advances.
		if(players[sequence[random_player]].GetComponent<PerkManager>().freeze <= 0) {

			// Remove power box
			BattleFieldManager.tiles[x_position, z_position].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,20);
			BattleFieldManager.tiles[x_position, z_position].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = empty;


			// When the fighter is dead or only one fighter is left, the box is cleared but no
			// effect is applied and tile_values is left unchanged.
			if (players[sequence[random_player]].GetComponent<Health>().health > 0 && BattleFieldManager.players_left > 1) {

				if (BattleFieldManager.tile_values[x_position, z_position] != "teleport" && BattleFieldManager.tile_values[x_position, z_position] != "empty") {
					// Stop before Play restarts the score animation even if it is still running
					// from an earlier fighter.
					players[sequence[random_player]].transform.GetChild(0).GetComponent<Animation>().Stop("Battle score");
					players[sequence[random_player]].transform.GetChild(0).GetComponent<Animation>().Play("Battle score");
				}


				// For teleport, start after animation
				if (BattleFieldManager.tile_values[x_position, z_position] == "teleport") {
					// The tile is spent before the wait. yield break skips the increment below,
					// because the PowerUp that Teleportation starts on the new tile does it
					// instead.
					BattleFieldManager.tile_values[x_position, z_position] = "empty";
					players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = string.Empty;
					players[sequence[random_player]].GetComponent<Animation>().Play("Teleport");
					yield return new WaitForSeconds(0.5f);
					StartCoroutine (Teleportation(x_position, z_position));
					yield break;
				}
				// Instantaneous power ups
				else if (BattleFieldManager.tile_values[x_position, z_position] == "mine") {
					// A shielded fighter takes no damage and only jumps, and in that case the tile
					// keeps its "mine" value.
					if (players[sequence[random_player]].GetComponent<PerkManager>().shield <= 0) {
						players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play ("Hurt");
						BattleFieldManager.tile_values [x_position, z_position] = "empty";
						// Subtracts a flat 25 with no floor at zero here.
						players[sequence[random_player]].GetComponent<Health> ().health = players[sequence[random_player]].GetComponent<Health> ().health - 25;
						GameObject new_obj = Instantiate (mine, new Vector3(x_position,0,z_position), Quaternion.Euler (0.0f, 0f, 0.0f)) as GameObject;
						new_obj.transform.parent = effect_container.transform;
						players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "-25";
					}
					else {
						players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play ("Jump");
					}
					yield return new WaitForSeconds(2.0f);
				}
				else if (BattleFieldManager.tile_values[x_position, z_position] == "health") {
					// The integer Random.Range excludes its maximum, so the heal is 25 to 49.
					int health_regain = Random.Range (25, 50);
					players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play ("Jump");

					BattleFieldManager.tile_values [x_position, z_position] = "empty";
					players[sequence[random_player]].GetComponent<Health> ().health = players[sequence[random_player]].GetComponent<Health> ().health + health_regain;
					GameObject new_obj = Instantiate (health, new Vector3(x_position,0,z_position), Quaternion.Euler (0.0f, 0f, 0.0f)) as GameObject;
					new_obj.transform.parent = effect_container.transform;
					players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "+" + health_regain.ToString();
					yield return new WaitForSeconds(2.0f);
				}
				else if (BattleFieldManager.tile_values[x_position, z_position] == "bag") {
					players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "SLAP";
					// This branch and the other component-driven branches below do not reset
					// tile_values themselves.
					this.transform.GetComponent<Pin>().Execute(pin,players,sequence,random_player,x_position,z_position);
					yield return new WaitForSeconds(2.0f);
				}
				else if (BattleFieldManager.tile_values[x_position, z_position] == "nuclear") {
					players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "DOOMSDAY";
					this.transform.GetComponent<Nuclear>().Execute(nuclear,players,sequence,random_player,x_position,z_position);
					// The larger area effects wait 4 seconds instead of 2, to let their animations
					// play out before the next fighter.
					yield return new WaitForSeconds(4f);
				}
				else if (BattleFieldManager.tile_values[x_position, z_position] == "laser") {
					players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "COMBUSTION";
					this.transform.GetComponent<Laser>().Execute(laser,players,sequence,random_player,x_position,z_position);
					yield return new WaitForSeconds(4f);
				}
				else if (BattleFieldManager.tile_values[x_position, z_position] == "airstrike") {
					players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "RAIN OF DOOM";
					this.transform.GetComponent<Airstrike>().Execute(airstrike,players,sequence,random_player,x_position,z_position);
					yield return new WaitForSeconds(4f);
				}
				else if (BattleFieldManager.tile_values[x_position, z_position] == "bomb") {
					players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "HEATWAVE";
					this.transform.GetComponent<Bomb>().Execute(bomb,players,sequence,random_player,x_position,z_position);
					yield return new WaitForSeconds(4f);
				}
				else if (BattleFieldManager.tile_values[x_position, z_position] == "randomdrop") {
					players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "HADOUKEN";
					this.transform.GetComponent<RandomDrop>().Execute(random_drop,players,sequence,random_player,x_position,z_position);
					yield return new WaitForSeconds(4f);
				}
				else if (BattleFieldManager.tile_values[x_position, z_position] == "invisibility") {
					GameObject new_obj = Instantiate (perk, new Vector3(x_position,0,z_position), Quaternion.Euler (0.0f, 0f, 0.0f)) as GameObject;
					new_obj.transform.parent = effect_container.transform;
					PlaySFX (8);
					players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "INVISIBILITY";
					// Sets the counter to 2 whatever its previous value, so a second pickup
					// refreshes the perk rather than stacking it.
					players[sequence[random_player]].GetComponent<PerkManager>().invisibility = 2;
					players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play ("Jump");
					BattleFieldManager.tile_values [x_position, z_position] = "empty";
					yield return new WaitForSeconds(2.0f);
				}
				else if (BattleFieldManager.tile_values[x_position, z_position] == "debonus") {
					GameObject new_obj = Instantiate (perk, new Vector3(x_position,0,z_position), Quaternion.Euler (0.0f, 0f, 0.0f)) as GameObject;
					new_obj.transform.parent = effect_container.transform;
					PlaySFX (9);
					players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "CLEAN SLATE";
					// Compares GameObject references, so only the acting fighter is skipped. Each
					// other fighter loses its perks and has child 5 of its child 1 hidden.
					foreach(GameObject obj in players) {
						if(obj != players[sequence[random_player]]) {
							obj.transform.GetChild(1).transform.GetChild(5).gameObject.SetActive(false);
							obj.GetComponent<PerkManager>().TakeAwayPerks();
						}
					}
					players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play ("Jump");
					BattleFieldManager.tile_values [x_position, z_position] = "empty";
					yield return new WaitForSeconds(2.0f);
				}
				else if (BattleFieldManager.tile_values[x_position, z_position] == "shield") {
					GameObject new_obj = Instantiate (perk, new Vector3(x_position,0,z_position), Quaternion.Euler (0.0f, 0f, 0.0f)) as GameObject;
					new_obj.transform.parent = effect_container.transform;
					PlaySFX (5);
					players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "DIVINE PROTECTION";
					players[sequence[random_player]].GetComponent<PerkManager>().shield = 2;
					players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play ("Jump");
					BattleFieldManager.tile_values [x_position, z_position] = "empty";
					yield return new WaitForSeconds(2.0f);
				}
				else if (BattleFieldManager.tile_values[x_position, z_position] == "freeze") {
					GameObject new_obj = Instantiate (perk, new Vector3(x_position,0,z_position), Quaternion.Euler (0.0f, 0f, 0.0f)) as GameObject;
					new_obj.transform.parent = effect_container.transform;
					PlaySFX (10);
					// Random.Range(0, 2) returns 0 or 1. On 0, all other fighters are frozen; on
					// 1, a single opponent is frozen.
					if (Random.Range (0, 2) == 0) {
						players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "FROSTBITE";
						foreach(GameObject obj in players) {
							if(obj != players[sequence[random_player]]) {
								obj.GetComponent<PerkManager>().freeze = 2;
							}
						}
					} else {
						players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "FROSTBITE";
						// enemies is a field, so it is cleared before this fighter's three
						// opponents are added.
						enemies.Clear();
						foreach(GameObject obj in players) {
							if(obj != players[sequence[random_player]]) {
								enemies.Add(obj);
							}
						}

						// Count is the exclusive upper bound, so the index is always within the
						// list.
						EnemyToFreeze (enemies[Random.Range(0, enemies.Count)]);
					}
					players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play ("Jump");
					BattleFieldManager.tile_values [x_position, z_position] = "empty";
					yield return new WaitForSeconds(2.0f);
				}
				else if (BattleFieldManager.tile_values[x_position, z_position] == "rage") {
					GameObject new_obj = Instantiate (perk, new Vector3(x_position,0,z_position), Quaternion.Euler (0.0f, 0f, 0.0f)) as GameObject;
					new_obj.transform.parent = effect_container.transform;
					PlaySFX (7);
					players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "DOUBLE POWER";
					players[sequence[random_player]].GetComponent<PerkManager>().rage = 2;
					players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play ("Jump");
					BattleFieldManager.tile_values [x_position, z_position] = "empty";
					yield return new WaitForSeconds(2.0f);
				}
				else if (BattleFieldManager.tile_values[x_position, z_position] == "tripple") {
					GameObject new_obj = Instantiate (perk, new Vector3(x_position,0,z_position), Quaternion.Euler (0.0f, 0f, 0.0f)) as GameObject;
					new_obj.transform.parent = effect_container.transform;
					PlaySFX (6);
					players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = "BERSERK";
					players[sequence[random_player]].GetComponent<PerkManager>().triple_jump = 2;
					players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play ("Jump");
					BattleFieldManager.tile_values [x_position, z_position] = "empty";
					yield return new WaitForSeconds(2.0f);
				}
				else {
					// Covers "empty" and any value not matched above: the fighter just jumps, and
					// the tile is set to "empty".
					players[sequence[random_player]].transform.GetChild(0).GetComponent<FightNumber>().info = string.Empty;
					players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play ("Jump");
					BattleFieldManager.tile_values [x_position, z_position] = "empty";
					yield return new WaitForSeconds(2.0f);
				}
			}
		}

		// Each PowerUp run ends by advancing to the next fighter, which keeps the coroutine chain
		// going until ExecutePwrup sees 4.
		random_player ++;
		StartCoroutine (ExecutePwrup());
	}


	void EnemyToFreeze (GameObject player_to_freeze) {
		// A dead pick is replaced by a new random pick from enemies until a living fighter is
		// found, so only a living fighter gets frozen.
		if (player_to_freeze.GetComponent<Health>().health > 0) {
			player_to_freeze.GetComponent<PerkManager> ().freeze = 2;
		} else {
			EnemyToFreeze (enemies [Random.Range (0, enemies.Count)]);
		}
	}

	void PlaySFX (int effect) {
		// PlayerPrefs.GetInt returns 0 for a missing key, so sound effects play unless the setting
		// has been stored as nonzero.
		if (PlayerPrefs.GetInt ("Sound fx state") == 0) {
			sound_fx [effect].Play ();
		}
	}

	// Teleportation！
	IEnumerator Teleportation (int x_position, int z_position) {
		// The integer ranges give x from 0 to 14 and z from 0 to 4. A nonzero player_locations
		// cell counts as occupied, and then a fresh coroutine draws a new cell.
		int x_pos = Random.Range (0, 15);
		int y_pos = Random.Range (0, 5);
		if (PlayerPlacementManager.player_locations[x_pos, y_pos] != 0) {
			StartCoroutine (Teleportation(x_position, z_position));
		} else {
			// This sound is played directly, without the PlaySFX setting check.
			sound_fx[2].Play();
			// y_pos is used as the z coordinate, matching the x/z tile indexing used in PowerUp.
			players[sequence[random_player]].transform.position = new Vector3(x_pos, 0, y_pos);
			yield return new WaitForSeconds(2.0f);
			// The new tile's effect is resolved as if the fighter had landed there, and that
			// PowerUp call advances random_player.
			StartCoroutine (PowerUp(x_pos, y_pos));
		}
	}
	
}
