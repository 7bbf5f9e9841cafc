/*
 * Runs the bomb power-up as a coroutine on the object that also holds PowerUpManager, whose
 * effect_container and sound_fx it uses. It plays the attacker's bomb animation and highlights a 7
 * by 7 square of tiles around the target. After a pause it clears the target tile, spawns the
 * effect and damages every other unshielded, living player inside that square. Damage falls with
 * distance from the target: 30, 20 or 10 times the attacker's attack_strength.
 */
using UnityEngine;
using System.Collections;

public class Bomb : MonoBehaviour {
	
	/// <summary>
	/// Returns at once. The strike plays out over later frames, so no damage has been dealt when
	/// this returns.
	/// </summary>
	public void Execute(GameObject obj, GameObject[] players, int[] sequence, int random_player, int x_position, int z_position)
	{
		this.StartCoroutine(ExecuteSequence(obj, players, sequence, random_player, x_position, z_position));
	}
	
	/// <summary>
	/// players[sequence[random_player]] is the attacker throughout, and the same index plus one
	/// picks the highlight colour from TileManager.colors.
	/// </summary>
	IEnumerator ExecuteSequence(GameObject obj, GameObject[] players, int[] sequence, int random_player, int x_position, int z_position)
	{
		players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Bomb");
		PowerUpManager.power_up_execution_time = 4.0f;
		
		// Scans the whole 15 by 5 board and selects tiles by their rounded world position, not by
		// their indices. The strict ±4 bounds keep offsets -3 to +3, so a target at (7, 2) lights
		// x 4 to 10 on every row from 0 to 4.
		for(int z_pos = 0; z_pos < 5; z_pos = z_pos + 1)
		{
			for(int x_pos = 0; x_pos < 15; x_pos = x_pos + 1)
			{
				int temp_x = Mathf.RoundToInt(BattleFieldManager.tiles[x_pos, z_pos].transform.position.x);
				int temp_z = Mathf.RoundToInt(BattleFieldManager.tiles[x_pos, z_pos].transform.position.z);
				
				if(temp_x > x_position - 4 && temp_x < x_position + 4 && temp_z > z_position - 4 && temp_z < z_position + 4)
				{
					BattleFieldManager.tiles[x_pos, z_pos].transform.GetChild(5).GetComponent<SpriteRenderer>().color = TileManager.colors[sequence[random_player] + 1];
					BattleFieldManager.tiles[x_pos, z_pos].transform.GetChild(5).GetComponent<Animation>().Play();
				}
			}
		}
		
		// Damage and the effect wait for this 1.26 s pause, so the highlight plays before the hit.
		yield return new WaitForSeconds(1.26f);
		
		// The target coordinates double as indices into the shared tile_values board.
		BattleFieldManager.tile_values[x_position, z_position] = "empty";
		
		GameObject new_obj = Instantiate(obj, new Vector3(x_position, 0.0f, z_position), Quaternion.Euler(0, 0, 0)) as GameObject;
		new_obj.transform.parent = this.GetComponent<PowerUpManager>().effect_container.transform;
		
		if(PlayerPrefs.GetInt("Sound fx state") == 0)
			this.GetComponent<PowerUpManager>().sound_fx[13].Play();
		
		// The attacker is recognised by GameObject name, and any player with a positive shield is
		// skipped entirely.
		foreach(GameObject my_obj in players)
		{
			if(my_obj.name != players[sequence[random_player]].name && my_obj.GetComponent<PerkManager>().shield <= 0)
			{
				if(Mathf.RoundToInt(my_obj.transform.position.x) <= x_position + 3 && Mathf.RoundToInt(my_obj.transform.position.x) >= x_position - 3 && 
				   Mathf.RoundToInt(my_obj.transform.position.z) <= z_position + 3 && Mathf.RoundToInt(my_obj.transform.position.z) >= z_position - 3)
				{
					// The rings are tested from the outside in, so the largest offset on either
					// axis decides the damage. With target (7, 2), a player at (5, 1) fails the ±3
					// test, matches ±2 and takes 20 x attack_strength.
					if(Mathf.RoundToInt(my_obj.transform.position.x) - 3 == x_position || Mathf.RoundToInt(my_obj.transform.position.z) - 3 == z_position || 
					   Mathf.RoundToInt(my_obj.transform.position.x) + 3 == x_position || Mathf.RoundToInt(my_obj.transform.position.z) + 3 == z_position)
					{
						if(my_obj.GetComponent<Health>().health > 0)
						{
							// The subtraction and the floating number use the same product. With
							// attack_strength 2 the player loses 20 and sees "-20".
							my_obj.GetComponent<Health>().health = my_obj.GetComponent<Health>().health - 10*players[sequence[random_player]].GetComponent<PerkManager>().attack_strength;
							
							// Stopping first makes the score animation restart even if an earlier
							// hit is still showing it.
							my_obj.transform.GetChild(0).GetComponent<Animation>().Stop("Battle score");
							my_obj.transform.GetChild(0).GetComponent<Animation>().Play("Battle score");
							my_obj.transform.GetChild(0).GetComponent<FightNumber>().info = "-" + (10*players[sequence[random_player]].GetComponent<PerkManager>().attack_strength).ToString();
							
							my_obj.transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Hurt");
							
							if(PlayerPrefs.GetInt("Sound fx state") == 0)
								this.GetComponent<PowerUpManager>().sound_fx[0].Play();
						}
					}
					
					else if(Mathf.RoundToInt(my_obj.transform.position.x) - 2 == x_position || Mathf.RoundToInt(my_obj.transform.position.z) - 2 == z_position || 
					   Mathf.RoundToInt(my_obj.transform.position.x) + 2 == x_position || Mathf.RoundToInt(my_obj.transform.position.z) + 2 == z_position)
					{
						if(my_obj.GetComponent<Health>().health > 0)
						{
							my_obj.GetComponent<Health>().health = my_obj.GetComponent<Health>().health - 20*players[sequence[random_player]].GetComponent<PerkManager>().attack_strength;
							
							my_obj.transform.GetChild(0).GetComponent<Animation>().Stop("Battle score");
							my_obj.transform.GetChild(0).GetComponent<Animation>().Play("Battle score");
							my_obj.transform.GetChild(0).GetComponent<FightNumber>().info = "-" + (20*players[sequence[random_player]].GetComponent<PerkManager>().attack_strength).ToString();
							
							my_obj.transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Hurt");
							
							if(PlayerPrefs.GetInt("Sound fx state") == 0)
								this.GetComponent<PowerUpManager>().sound_fx[0].Play();
						}
					}
					
					else if(Mathf.RoundToInt(my_obj.transform.position.x) - 1 == x_position || Mathf.RoundToInt(my_obj.transform.position.z) - 1 == z_position || 
					   Mathf.RoundToInt(my_obj.transform.position.x) + 1 == x_position || Mathf.RoundToInt(my_obj.transform.position.z) + 1 == z_position ||
					   Mathf.RoundToInt(my_obj.transform.position.x) == x_position && Mathf.RoundToInt(my_obj.transform.position.z) == z_position)
					{
						// One tile off on either axis, or the target tile itself, gives 30 x
						// attack_strength.
						if(my_obj.GetComponent<Health>().health > 0)
						{
							my_obj.GetComponent<Health>().health = my_obj.GetComponent<Health>().health - 30*players[sequence[random_player]].GetComponent<PerkManager>().attack_strength;
							
							my_obj.transform.GetChild(0).GetComponent<Animation>().Stop("Battle score");
							my_obj.transform.GetChild(0).GetComponent<Animation>().Play("Battle score");
							my_obj.transform.GetChild(0).GetComponent<FightNumber>().info = "-" + (30*players[sequence[random_player]].GetComponent<PerkManager>().attack_strength).ToString();
							
							my_obj.transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Hurt");
							
							if(PlayerPrefs.GetInt("Sound fx state") == 0)
								this.GetComponent<PowerUpManager>().sound_fx[0].Play();
						}
					}
				}
			}
		}
	}
}
