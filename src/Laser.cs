/*
 * Runs the laser power-up. It highlights the target's whole row and column and plays the
 * attacker's laser animation. After 1.75 s it clears the target tile, then spawns the effect and
 * sound. It then hits every other unshielded, living player who shares the target's x or z, for 30
 * times the attacker's attack_strength.
 */
using UnityEngine;
using System.Collections;

public class Laser : MonoBehaviour {
	
	public void Execute(GameObject obj, GameObject[] players, int[] sequence, int random_player, int x_position, int z_position)
	{
		this.StartCoroutine(ExecuteSequence(obj, players, sequence, random_player, x_position, z_position));
	}
	
	IEnumerator ExecuteSequence(GameObject obj, GameObject[] players, int[] sequence, int random_player, int x_position, int z_position)
	{
		// Lights row z_position across all 15 columns, then column x_position down all 5 rows, so
		// the target tile is coloured by both loops. Unlike the area power-ups, these tiles are
		// addressed by index.
		for(var x = 0; x < 15; x = x + 1)
		{
			BattleFieldManager.tiles[x, z_position].transform.GetChild(5).GetComponent<SpriteRenderer>().color = TileManager.colors[sequence[random_player] + 1];
			BattleFieldManager.tiles[x, z_position].transform.GetChild(5).GetComponent<Animation>().Play();
		}
		for(var z = 0; z < 5; z = z + 1)
		{
			BattleFieldManager.tiles[x_position, z].transform.GetChild(5).GetComponent<SpriteRenderer>().color = TileManager.colors[sequence[random_player] + 1];
			BattleFieldManager.tiles[x_position, z].transform.GetChild(5).GetComponent<Animation>().Play();
		}
		
		players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Laser");
		PowerUpManager.power_up_execution_time = 4.0f;
		
		yield return new WaitForSeconds(1.75f);
		
		BattleFieldManager.tile_values[x_position, z_position] = "empty";
		GameObject new_obj = Instantiate(obj, new Vector3(x_position, 0.3f, z_position), Quaternion.Euler(0, 0, 0)) as GameObject;
		
		if(PlayerPrefs.GetInt("Sound fx state") == 0)
			this.GetComponent<PowerUpManager>().sound_fx[11].Play();
		
		new_obj.transform.parent = this.GetComponent<PowerUpManager>().effect_container.transform;
		
		foreach(GameObject my_obj in players)
		{
			if(my_obj.name != players[sequence[random_player]].name && my_obj.GetComponent<PerkManager>().shield <= 0)
			{
				// Distance along the line does not matter. With target (7, 2), players at (0, 2)
				// and at (7, 4) both take 30 x attack_strength, while a player at (6, 3) is
				// missed.
				if(Mathf.RoundToInt(my_obj.transform.position.x) == x_position || Mathf.RoundToInt(my_obj.transform.position.z) == z_position)
				{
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
