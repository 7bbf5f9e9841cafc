/*
 * Runs the random-drop power-up, which strikes one randomly chosen living opponent wherever they
 * stand. The chosen enemy and the attacker's start position go into static fields, and the landing
 * point goes to RandomDropParticle.end_position. A 1.25 s pause follows, then the effect spawns at
 * the attacker, and damage lands after a further 0.5 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomDrop : MonoBehaviour {
	
	static public GameObject chosen_enemy;
	static public Vector3 start_position;
	static public Vector3 end_position;
	
	/// <summary>
	/// This scratch list is reused across runs. It is cleared once the pick is made, so candidates
	/// from an earlier run never linger.
	/// </summary>
	private List<GameObject> enemies = new List<GameObject>();
	
	public void Execute(GameObject obj, GameObject[] players, int[] sequence, int random_player, int x_position, int z_position)
	{
		this.StartCoroutine(ExecuteSequence(obj, players, sequence, random_player, x_position, z_position));
	}
	
	IEnumerator ExecuteSequence(GameObject obj, GameObject[] players, int[] sequence, int random_player, int x_position, int z_position)
	{
		// Candidates are every other player with health above zero. Shields are not checked until
		// the hit itself.
		foreach(GameObject my_obj in players)
		{
			if(my_obj.name != players[sequence[random_player]].name && my_obj.GetComponent<Health>().health > 0)
			{
				enemies.Add(my_obj);
			}
		}
		
		// The integer overload of Random.Range excludes its upper bound, so any index from 0 to
		// Count - 1 can be picked.
		chosen_enemy = enemies[Random.Range(0, enemies.Count)];
		RandomDropParticle.end_position = new Vector3(chosen_enemy.transform.position.x, 0, chosen_enemy.transform.position.z);
		
		// A zero vector would give LookRotation nothing to face, so the turn is skipped when the
		// target stands on the attacker's tile.
		Vector3 relativePos = RandomDropParticle.end_position - players[sequence[random_player]].transform.position;
		if(relativePos != Vector3.zero)
		{
			players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).transform.rotation = Quaternion.LookRotation(relativePos);
		}
		
		enemies.Clear();
		
		// The rounded landing point is used directly as tile indices.
		BattleFieldManager.tiles[Mathf.RoundToInt(RandomDropParticle.end_position.x), Mathf.RoundToInt(RandomDropParticle.end_position.z)].transform.GetChild(5).GetComponent<Animation>().Play();
		players[sequence[random_player]].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Random hit");
		
		start_position = players[sequence[random_player]].transform.position;
		PowerUpManager.power_up_execution_time = 4.0f;
		
		yield return new WaitForSeconds(1.25f);
		
		BattleFieldManager.tile_values[x_position, z_position] = "empty";
		GameObject new_obj = Instantiate(obj, new Vector3(players[sequence[random_player]].transform.position.x, 0.5f, players[sequence[random_player]].transform.position.z), Quaternion.Euler(0, 0, 0)) as GameObject;
		new_obj.transform.parent = this.GetComponent<PowerUpManager>().effect_container.transform;
		
		if(PlayerPrefs.GetInt("Sound fx state") == 0)
			this.GetComponent<PowerUpManager>().sound_fx[11].Play();
		
		yield return new WaitForSeconds(0.5f);

		// The shield is checked only after both pauses, so it reflects the target's state when the
		// drop lands.
		if(chosen_enemy.GetComponent<PerkManager>().shield <= 0)
		{
			// The integer range gives 25 to 49. For example, 30 with attack_strength 2 removes 60
			// and shows "-60".
			int drop_strength = Random.Range(25, 50);
			
			chosen_enemy.GetComponent<Health>().health = chosen_enemy.GetComponent<Health>().health - drop_strength*players[sequence[random_player]].GetComponent<PerkManager>().attack_strength;
			
			chosen_enemy.transform.GetChild(0).GetComponent<Animation>().Stop("Battle score");
			chosen_enemy.transform.GetChild(0).GetComponent<Animation>().Play("Battle score");
			chosen_enemy.transform.GetChild(0).GetComponent<FightNumber>().info = "-" + (drop_strength*players[sequence[random_player]].GetComponent<PerkManager>().attack_strength).ToString();
			
			chosen_enemy.transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play("Hurt");
			
			if(PlayerPrefs.GetInt("Sound fx state") == 0)
				this.GetComponent<PowerUpManager>().sound_fx[0].Play();
		}
	}
}
