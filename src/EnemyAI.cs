/*
 * Controls a computer fighter from BattleFieldManager's static phase flags on each physics step.
 * During the choice window it picks a random tile within jump range; during the move phase it
 * eases toward that tile, faces it and plays a run animation. While alive and not frozen it marks
 * its rounded cell in PlayerPlacementManager.player_locations. At zero health it dies once and
 * lowers players_left, and if it is the last fighter left it records itself as winner and opens
 * the game-over screen after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EnemyAI : MonoBehaviour
{
	private Vector3 next_position;
	private int x_position;
	private int z_position;

	public bool alive;
	public bool position_found;

	public Canvas hud;
	public Canvas settings;
	public Canvas game_over;
	
	private string[,] available_tiles;

	void Start()
	{
		alive = true;
	}

	void FixedUpdate()
	{
		// Pins the model child to the parent's origin each step, so only the parent's position
		// moves the fighter.
		transform.GetChild(1).transform.GetChild(3).transform.localPosition = new Vector3(0,0,0);
		if(GetComponent<Health>().health > 0 && alive)
		{
			if(GetComponent<PerkManager>().freeze <= 0)
			{
				if(BattleFieldManager.choose_next_move)
				{
					NextPosition();
				}
				if(BattleFieldManager.wait_position_change)
				{
					// LookRotation is only called when the target is off this tile; a zero
					// direction gives no usable rotation.
					Vector3 relativePos = next_position - transform.position;
					if(relativePos != Vector3.zero)
					{
						transform.GetChild(1).transform.GetChild(3).transform.rotation = Quaternion.LookRotation(relativePos);
					}

					// In FixedUpdate, deltaTime is the fixed step, so at 0.02 s the fighter covers
					// a tenth of the remaining distance each step.
					transform.position = Vector3.Lerp(transform.position, next_position, 5 * Time.deltaTime);
					if(Mathf.RoundToInt(transform.position.x) != Mathf.RoundToInt(next_position.x) || Mathf.RoundToInt(transform.position.z) != Mathf.RoundToInt(next_position.z))
						transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Run_TwoHanded");
				}
			
				// The index stays within 0–14 and 0–4 because NextPosition clamps its targets to
				// the board.
				PlayerPlacementManager.player_locations[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] = 1;
			}
		}
		else if(alive && BattleFieldManager.players_left > 1)
		{
			alive = false;
			CharacterDies();
		}

		if(alive && BattleFieldManager.players_left == 1)
		{
			alive = false;
			TheTimer.winner = gameObject.name;
			transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Winner pose");
			StartCoroutine(MatchEnded());
		}
	}

	void NextPosition() //Ievieto vieta, ko vajadz lec
	{
		//Panem x,z koordinatu no konkreta playera positiona
		int jump_length = (2 + GetComponent<PerkManager>().extra_length);

		int pos_a_x = Mathf.RoundToInt(transform.position.x);
		int pos_b_x = Mathf.RoundToInt(transform.position.x);
		int pos_a_z = Mathf.RoundToInt(transform.position.z);
		int pos_b_z = Mathf.RoundToInt(transform.position.z);

		for(int i = 0; i < jump_length; i++)
		{
			if(pos_a_x < 14)
				pos_a_x++;
			if(pos_b_x > 0)
				pos_b_x--;
			if(pos_a_z < 4)
				pos_a_z++;
			if(pos_b_z > 0)
				pos_b_z--;
		}

		// Integer Random.Range excludes its maximum, hence the + 1.
		x_position = Random.Range(pos_b_x, pos_a_x + 1);
		z_position = Random.Range(pos_b_z, pos_a_z + 1);

		// Mine tiles are always rejected and empty tiles are kept only 1 time in 50. Any other
		// effect tile is taken at once, so the pick is retried recursively until it lands.
		if(BattleFieldManager.tile_values[x_position, z_position] == "mine")
		{
			NextPosition();
		}
		else if(BattleFieldManager.tile_values[x_position, z_position] == "empty")
		{
			if(Random.Range(0,50) == 1)
			{
				next_position = new Vector3(x_position, 0, z_position);
			}
			else
				NextPosition();
		}
		else
		{
			next_position = new Vector3(x_position, 0, z_position);
		}
	}

	void CharacterDies()
	{
		// Perks are removed before the count drops.
		GetComponent<PerkManager>().TakeAwayPerks();
		BattleFieldManager.players_left = BattleFieldManager.players_left - 1;
		
		transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().StopPlayback();
		transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Die");

		GetComponent<Animation>().Play("SinkInGround");
	}

	IEnumerator MatchEnded()
	{
		// Runs on scaled time, so it stalls while Time.timeScale is 0.
		yield return new WaitForSeconds(3);
		
		game_over.gameObject.SetActive(true);
		hud.gameObject.SetActive(false);
		settings.gameObject.SetActive(false);

		game_over.transform.GetChild(3).gameObject.SetActive(true);
		game_over.transform.GetChild(1).gameObject.SetActive(false);
		game_over.transform.GetChild(2).gameObject.SetActive(false);
	}
}
