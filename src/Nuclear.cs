/*
 * Runs the nuclear power-up, which covers the whole board. It highlights every tile of the 15 by 5
 * grid. After 1.25 s, every other unshielded, living player takes 30 times the attacker's
 * attack_strength, wherever they stand. The target coordinates only place the effect and choose
 * the tile marked empty.
 */
using UnityEngine;
using System.Collections;

public class Nuclear : MonoBehaviour {
	
	public void Execute(GameObject obj, GameObject[] players, int[] sequence, int random_player, int x_position, int z_position)
	{
		this.StartCoroutine(ExecuteSequence(obj, players, sequence, random_player, x_position, z_position));
	}
	
	IEnumerator ExecuteSequence(GameObject obj, GameObject[] players, int[] sequence, int random_player, int x_position, int z_position)
	{
		for(int z_pos = 0; z_pos < 5; z_pos = z_pos + 1)
		{
			for(int x_pos = 0; x_pos < 15; x_pos = x_pos + 1)
			{
				BattleFieldManager.tiles[x_pos, z_pos].transform.GetChild(5).GetComponent<SpriteRenderer>().color = TileManager.colors[sequence[random_player] + 1];
				BattleFieldManager.tiles[x_pos, z_pos].transform.GetChild(5).GetComponent<Animation>().Play();
			}
		}
		
		players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Nuclear");
		// At 4.5 s this is the longest duration set by any of these power-ups.
		PowerUpManager.power_up_execution_time = 4.5f;
		
		yield return new WaitForSeconds(1.25f);
		
		BattleFieldManager.tile_values[x_position, z_position] = "empty";
		
		GameObject new_obj = Instantiate(obj, new Vector3(x_position, 0.3f, z_position), Quaternion.Euler(0, 0, 0)) as GameObject;
		new_obj.transform.parent = this.GetComponent<PowerUpManager>().effect_container.transform;
		
		if(PlayerPrefs.GetInt("Sound fx state") == 0)
			this.GetComponent<PowerUpManager>().sound_fx[13].Play();
		
		foreach(GameObject my_obj in players)
		{
			// There is no area test, so identity, shield and health are checked together here.
			// With attack_strength 3, each hit removes 90 and shows "-90".
			if(my_obj.name != players[sequence[random_player]].name && my_obj.GetComponent<PerkManager>().shield <= 0 && my_obj.GetComponent<Health>().health > 0)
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
