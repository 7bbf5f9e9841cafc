/*
 * Keeps each player's perk timers and health in static arrays indexed by player number 1 to 4,
 * with index 0 unused, and mirrors them onto the HUD and the player models. Awake fills the
 * per-player colours and starts health at 100. UpdateHud reads the arrays for each player in turn:
 * a living player gets the model's material, shader, visibility and scale updated and the perk
 * icons tinted or animated, while a player who is out gets greyed icons and an OUT label.
 * UpdateHud needs a NetworkLogic component on the same GameObject whose players collection holds
 * the models at the same indexes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
 
public class NetworkPerkManager : MonoBehaviour {
	
	/// <summary>
	/// Index x is player x, and UpdateHud reads indexes 1 to 4 only. A value of exactly 1 plays the
	/// matching icon animation, and any value above 0 counts as active.
	/// </summary>
	public static int[] players_range = new int[5];
	public static int[] players_invisibility = new int[5];
	public static int[] players_strength = new int[5];
	public static int[] players_shield = new int[5];
	public static int[] players_frozen = new int[5];
	/// <summary>
	/// Clamped to 0–100 at the end of each UpdateHud pass, after it has been displayed, so a stored
	/// 120 shows as 120 once and is then kept as 100.
	/// </summary>
	public static int[] players_hp = new int[5];
	
	/// <summary>
	/// UpdateHud expects children 0 to 3 to be the shield, strength, invisibility and range icons,
	/// each with Image and Animation, and child 5 to be the health Text.
	/// </summary>
	public GameObject[] player_stats = new GameObject[5];
	public Color32[] colors = new Color32[5];
	public Material[] materials = new Material[5];
	public Material frozen;
	public Shader outlined;
	public Shader regular;
	
	void Awake () {
		colors[1] = new Color32(231, 118, 119, 255);
		colors[2] = new Color32(134, 164, 207, 255);
		colors[3] = new Color32(113, 175, 144, 255);
		colors[4] = new Color32(241, 177, 119, 255);
		
		players_hp[1] = 100;
		players_hp[2] = 100;
		players_hp[3] = 100;
		players_hp[4] = 100;
		
	}
	 
	public void UpdateHud () { 
		
		for (int x = 1; x < 5; x++) { 
		 
			if (players_hp[x] > 0) {
			
				// The model is child 3 of child 1, and its child 0 holds the SkinnedMeshRenderer.
				// While frozen, the Animator is put into playback mode so it stops advancing on
				// its own; StopPlayback releases it.
				if (players_frozen[x] > 0) { 
					
					GetComponent<NetworkLogic>().players.ElementAt(x).transform.GetChild(1).transform.GetChild(3).transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = frozen;	
					GetComponent<NetworkLogic>().players.ElementAt(x).transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().StartPlayback();
				
				} else { 
					
					GetComponent<NetworkLogic>().players.ElementAt(x).transform.GetChild(1).transform.GetChild(3).transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = materials[x];
					GetComponent<NetworkLogic>().players.ElementAt(x).transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().StopPlayback();
					
				} 
				
				if (players_shield[x] == 1) { 
					player_stats[x].transform.GetChild(0).GetComponent<Animation>().Play();
				} else { 
				 	player_stats[x].transform.GetChild(0).GetComponent<Animation>().Stop();
				}

				// Reading .material gives this renderer its own material instance, so the shader
				// swap affects only this player's model.
				if (players_shield[x] > 0) { 
					 
					GetComponent<NetworkLogic>().players.ElementAt(x).transform.GetChild(1).transform.GetChild(3).transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.shader = outlined;
					player_stats[x].transform.GetChild(0).gameObject.GetComponent<Image>().color = colors[x]; 
					
				} else { 
				
					GetComponent<NetworkLogic>().players.ElementAt(x).transform.GetChild(1).transform.GetChild(3).transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.shader = regular;
					player_stats[x].transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(225, 225, 225, 25);
				
				}
				
				if (players_invisibility[x] == 1) { 
					player_stats[x].transform.GetChild(2).GetComponent<Animation>().Play();
				} else { 
				 	player_stats[x].transform.GetChild(2).GetComponent<Animation>().Stop();
				}
				
				// Deactivating the model object hides it, while the material and Animator settings
				// made above stay in place for when it is shown again.
				if (players_invisibility[x] > 0) {
					GetComponent<NetworkLogic>().players.ElementAt(x).transform.GetChild(1).transform.GetChild(3).gameObject.SetActive(false);
					player_stats[x].transform.GetChild(2).gameObject.GetComponent<Image>().color = colors[x];
				} else { 
					GetComponent<NetworkLogic>().players.ElementAt(x).transform.GetChild(1).transform.GetChild(3).gameObject.SetActive(true);
					player_stats[x].transform.GetChild(2).gameObject.GetComponent<Image>().color = new Color32(225, 225, 225, 25);
				}
				
				if (players_strength[x] == 1) { 
					player_stats[x].transform.GetChild(1).GetComponent<Animation>().Play();
				} else { 
				 	player_stats[x].transform.GetChild(1).GetComponent<Animation>().Stop();
				}
				
				if (players_strength[x] > 0) {
					// Each UpdateHud call starts a new two-second scaling coroutine per living
					// player, toward 1.25 while strength is active and back to 1 otherwise,
					// alongside any still running from earlier calls.
					StartCoroutine(AdjustPlayerSize(GetComponent<NetworkLogic>().players.ElementAt(x).transform.GetChild(1).transform.GetChild(3).transform.gameObject, new Vector3(1.25f, 1.25f, 1.25f), 2f));
					player_stats[x].transform.GetChild(1).gameObject.GetComponent<Image>().color = colors[x];
				} else { 
					StartCoroutine(AdjustPlayerSize(GetComponent<NetworkLogic>().players.ElementAt(x).transform.GetChild(1).transform.GetChild(3).transform.gameObject, new Vector3(1f,1f,1f), 2f));
					player_stats[x].transform.GetChild(1).gameObject.GetComponent<Image>().color = new Color32(225, 225, 225, 25);
				}
				
				if (players_range[x] == 1) { 
					player_stats[x].transform.GetChild(3).GetComponent<Animation>().Play();
				} else { 
				 	player_stats[x].transform.GetChild(3).GetComponent<Animation>().Stop();
				}
				
				if (players_range[x] > 0) {
					player_stats[x].transform.GetChild(3).gameObject.GetComponent<Image>().color = colors[x];
				} else { 
					player_stats[x].transform.GetChild(3).gameObject.GetComponent<Image>().color = new Color32(225, 225, 225, 25);
				}
				
				player_stats[x].transform.GetChild(5).GetComponent<Text>().text = players_hp[x].ToString();
				player_stats[x].transform.GetChild(5).GetComponent<Text>().color = colors[x];

			} else { 
			
				player_stats[x].transform.GetChild(5).GetComponent<Text>().text = "OUT";
				player_stats[x].transform.GetChild(5).GetComponent<Text>().color = new Color32(225, 225, 225, 25);
				
				player_stats[x].transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(225, 225, 225, 25);
				player_stats[x].transform.GetChild(1).gameObject.GetComponent<Image>().color = new Color32(225, 225, 225, 25);
				player_stats[x].transform.GetChild(2).gameObject.GetComponent<Image>().color = new Color32(225, 225, 225, 25);
				player_stats[x].transform.GetChild(3).gameObject.GetComponent<Image>().color = new Color32(225, 225, 225, 25);
			
			}
			
			if (players_hp[x] >= 100) {
				players_hp[x] = 100;
			}
			
			if (players_hp[x] <= 0) {
				players_hp[x] = 0;
			} 
			
		}
		
	}
	
	/// <summary>
	/// Each frame lerps from the current scale by elapsed/time, so motion starts small and speeds
	/// up. With time 2, the first step uses t = 0 and the step at one second uses t = 0.5. The loop
	/// ends once elapsed reaches time, with no final assignment of end_scale.
	/// </summary>
	IEnumerator AdjustPlayerSize(GameObject obj, Vector3 end_scale, float time) {
		
	    float elapsedTime = 0.0f;

	    while (elapsedTime < time) {
	        
	        obj.transform.localScale = Vector3.Lerp(obj.transform.localScale, end_scale, (elapsedTime / time));
	        elapsedTime += Time.deltaTime;
	        yield return new WaitForEndOfFrame();
	        
	    }
		
	}
	
}
