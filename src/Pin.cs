/*
 * Runs the pin power-up, a short-range strike. It highlights the 3 by 3 square around the target
 * and plays the attacker's hit animation. After only 0.5 s it clears the target tile, spawns the
 * effect and damages other unshielded, living players in that square. Each hit costs 15 times the
 * attacker's attack_strength.
 */
using UnityEngine;
using System.Collections;

public class Pin : MonoBehaviour {
	
	public void Execute(GameObject obj, GameObject[] players, int[] sequence, int random_player, int x_position, int z_position)
	{
		this.StartCoroutine(ExecuteSequence(obj, players, sequence, random_player, x_position, z_position));
	}
	
	IEnumerator ExecuteSequence(GameObject obj, GameObject[] players, int[] sequence, int random_player, int x_position, int z_position)
	{
		// Tiles are chosen by rounded world position. The strict ±2 bounds keep offsets -1 to +1,
		// so a target at (0, 0) lights only the four corner tiles with x and z in 0..1.
		for(int z_pos = 0; z_pos < 5; z_pos = z_pos + 1)
		{
			for(int x_pos = 0; x_pos < 15; x_pos = x_pos + 1)
			{
				int temp_x = Mathf.RoundToInt(BattleFieldManager.tiles[x_pos, z_pos].transform.position.x);
				int temp_z = Mathf.RoundToInt(BattleFieldManager.tiles[x_pos, z_pos].transform.position.z);
				
				if(temp_x > x_position - 2 && temp_x < x_position + 2 && temp_z > z_position - 2 && temp_z < z_position + 2)
				{
					BattleFieldManager.tiles[x_pos, z_pos].transform.GetChild(5).GetComponent<SpriteRenderer>().color = TileManager.colors[sequence[random_player] + 1];
					BattleFieldManager.tiles[x_pos, z_pos].transform.GetChild(5).GetComponent<Animation>().Play();
				}
			}
		}
		
		players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Hit");
		PowerUpManager.power_up_execution_time = 3.0f;
		
		yield return new WaitForSeconds(0.5f);
		
		BattleFieldManager.tile_values[x_position, z_position] = "empty";
		
		GameObject new_obj = Instantiate(obj, new Vector3(x_position, 0.0f, z_position), Quaternion.Euler(0, 0, 0)) as GameObject;
		new_obj.transform.parent = this.GetComponent<PowerUpManager>().effect_container.transform;
		
		if(PlayerPrefs.GetInt("Sound fx state") == 0)
			this.GetComponent<PowerUpManager>().sound_fx[12].Play();
		
		foreach(GameObject my_obj in players)
		{
			if(my_obj.name != players[sequence[random_player]].name && my_obj.GetComponent<PerkManager>().shield <= 0)
			{
				// This inclusive ±1 box is the same square that was highlighted.
				if(Mathf.RoundToInt(my_obj.transform.position.x) <= x_position + 1 && Mathf.RoundToInt(my_obj.transform.position.x) >= x_position - 1 && 
				   Mathf.RoundToInt(my_obj.transform.position.z) <= z_position + 1 && Mathf.RoundToInt(my_obj.transform.position.z) >= z_position - 1)
				{
					// The player must be exactly one tile off on at least one axis. With target
					// (4, 1), a player at (5, 1) qualifies and, with attack_strength 3, loses 45
					// and shows "-45".
					if(Mathf.RoundToInt(my_obj.transform.position.x) - 1 == x_position || Mathf.RoundToInt(my_obj.transform.position.z) - 1 == z_position || 
					   Mathf.RoundToInt(my_obj.transform.position.x) + 1 == x_position || Mathf.RoundToInt(my_obj.transform.position.z) + 1 == z_position)
					{
						if(my_obj.GetComponent<Health>().health > 0)
						{
							my_obj.GetComponent<Health>().health = my_obj.GetComponent<Health>().health - 15*players[sequence[random_player]].GetComponent<PerkManager>().attack_strength;
							
							// Stopping before playing restarts the score animation if it is
							// already running.
							my_obj.transform.GetChild(0).GetComponent<Animation>().Stop("Battle score");
							my_obj.transform.GetChild(0).GetComponent<Animation>().Play("Battle score");
							my_obj.transform.GetChild(0).GetComponent<FightNumber>().info = "-" + (15*players[sequence[random_player]].GetComponent<PerkManager>().attack_strength).ToString();
							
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
