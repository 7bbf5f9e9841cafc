/*
 * Runs an airstrike as a coroutine. It first picks ten distinct board positions and plays each
 * one's child 5 flash in the attacker's colour. After 1.25 seconds it clears the used tile, spawns
 * the effect prefab on each struck position and damages the opponents standing there. It reads and
 * writes static board state on BattleFieldManager and PowerUpManager, and it needs a
 * PowerUpManager on its own GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Airstrike power-up: lights ten random tiles and deals 40 x attack_strength to every unshielded,
/// living opponent standing on one of them.
/// </summary>
public class Airstrike : MonoBehaviour {
	
	/// <summary>
	/// The attacker is players[sequence[random_player]], and (x_position, z_position) is the tile
	/// that gets emptied after the delay.
	/// </summary>
	public void Execute(GameObject obj, GameObject[] players, int[] sequence, int random_player, int x_position, int z_position)
	{
		this.StartCoroutine(ExecuteSequence(obj, players, sequence, random_player, x_position, z_position));
	}
	
	IEnumerator ExecuteSequence(GameObject obj, GameObject[] players, int[] sequence, int random_player, int x_position, int z_position)
	{
		// Ten different tiles of the 15x5 board.
		List<Vector3> struck = new List<Vector3>();
		// Duplicates are redrawn, so the loop ends with exactly ten entries; Random.Range's int
		// upper bound is exclusive, so x is 0 to 14 and z is 0 to 4, which gives 75 possible
		// positions.
		while(struck.Count < 10)
		{
			Vector3 target = new Vector3(Random.Range(0, 15), 0, Random.Range(0, 5));
			if(!struck.Contains(target))
				struck.Add(target);
		}
		
		foreach(Vector3 target in struck)
		{
			// The colour index is the attacker's index plus one, so the attacker at index 0 gets
			// colors[1].
			BattleFieldManager.tiles[(int)target.x, (int)target.z].transform.GetChild(5).GetComponent<SpriteRenderer>().color = TileManager.colors[sequence[random_player] + 1];
			BattleFieldManager.tiles[(int)target.x, (int)target.z].transform.GetChild(5).GetComponent<Animation>().Play();
		}
		
		players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Airstrike");
		// This is set before the wait, so it is already in place while the flash plays.
		PowerUpManager.power_up_execution_time = 4.0f;
		
		yield return new WaitForSeconds(1.25f);
		
		BattleFieldManager.tile_values[x_position, z_position] = "empty";
		
		foreach(Vector3 target in struck)
		{
			GameObject new_obj = Instantiate(obj, target, Quaternion.Euler(0, 0, 0)) as GameObject;
			new_obj.transform.parent = this.GetComponent<PowerUpManager>().effect_container.transform;
		}
		
		if(PlayerPrefs.GetInt("Sound fx state") == 0)
			this.GetComponent<PowerUpManager>().sound_fx[13].Play();
		
		foreach(GameObject my_obj in players)
		{
			// The attacker is told apart by name, so a fighter sharing the attacker's name is
			// never hit.
			if(my_obj.name != players[sequence[random_player]].name && my_obj.GetComponent<PerkManager>().shield <= 0 && my_obj.GetComponent<Health>().health > 0)
			{
				// The position is rounded to whole tiles to match the struck list: a fighter at x
				// 4.6, z 1.2 counts as standing on tile (5, 0, 1).
				if(struck.Contains(new Vector3(Mathf.RoundToInt(my_obj.transform.position.x), 0, Mathf.RoundToInt(my_obj.transform.position.z))))
				{
					my_obj.GetComponent<Health>().health = my_obj.GetComponent<Health>().health - 40*players[sequence[random_player]].GetComponent<PerkManager>().attack_strength;
					
					my_obj.transform.GetChild(0).GetComponent<Animation>().Stop("Battle score");
					my_obj.transform.GetChild(0).GetComponent<Animation>().Play("Battle score");
					my_obj.transform.GetChild(0).GetComponent<FightNumber>().info = "-" + (40*players[sequence[random_player]].GetComponent<PerkManager>().attack_strength).ToString();
					
					my_obj.transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Hurt");
					
					if(PlayerPrefs.GetInt("Sound fx state") == 0)
						this.GetComponent<PowerUpManager>().sound_fx[0].Play();
				}
			}
		}
	}
}
