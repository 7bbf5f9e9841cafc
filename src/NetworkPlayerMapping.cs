/*
 * Runs the matchmaking lobby. On Start it makes sure the shared network client is connected and
 * signed in, then asks the server to add the user to classic matchmaking. Update polls static
 * flags raised by AsynchronousClient: when a user joins or leaves, it rebuilds lobby slots 1 to 4
 * from the JSON in AsynchronousClient.users_data, and new_game plays the fade transition.
 * player_materials[0] dresses empty slots and name_colors[0] colours other players' names.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
 
public class NetworkPlayerMapping : MonoBehaviour {
	
	string incoming_data;
	
	public GameObject[] player_objects;
	public Material[] player_materials;
	public Color32[] name_colors;
	string myNr;
	
	GameObject network_obj;
	
	public static bool new_game = false;
	
	public GameObject fade_transition;
	
	void Start () {

		// Find matches by name, so the client must exist as an object named NetworkObject(Clone)
		// when the lobby starts.
		network_obj = GameObject.Find("NetworkObject(Clone)");
		// SendData drops requests on a closed socket, so the lobby connects and signs in first, and
		// joins matchmaking once the server has taken the sign-in.
		if (!network_obj.GetComponent<AsynchronousClient>().SocketState()) {
			network_obj.GetComponent<AsynchronousClient>().ConnectToGameServer();
			network_obj.GetComponent<AsynchronousClient>().OnRootObjectReceive += JoinMatchmaking;
			network_obj.GetComponent<AsynchronousClient>().InitUser();
		}
		else
			JoinMatchmaking(null);
		
		// Slots start paused; UpdatePlayerData sets speed to 1 only for occupied slots.
		for (int x= 1; x <= 4; x++) {
			player_objects[x].transform.GetChild(0).GetComponent<Animator>().speed = 0;
		}
		
	}

	/// <summary>
	/// Called with null when already connected, or as an OnRootObjectReceive handler for every
	/// reply. It unsubscribes only on the initUser reply, and a failed sign-in stops without
	/// joining.
	/// </summary>
	void JoinMatchmaking (AsynchronousClient.RootObject signed_in) {
		if (signed_in != null) {
			if (signed_in.requestName != "initUser")
				return;
			network_obj.GetComponent<AsynchronousClient>().OnRootObjectReceive -= JoinMatchmaking;
			if (!signed_in.success)
				return;
		}
		network_obj.GetComponent<AsynchronousClient>().SendData("{\"type\": \"request\", \"name\": \"addUserToMatchmaking\", \"gameModes\": [\"classic\"]}");
	}
	
	void Update () {
		
		// Each flag is cleared before its refresh starts, so a join and a leave in the same frame
		// start two refreshes.
		if (AsynchronousClient.user_added) {
			AsynchronousClient.user_added = false;
			StartCoroutine (UpdatePlayerData());
		}
		if (AsynchronousClient.user_removed) {
			AsynchronousClient.user_removed = false;
			StartCoroutine (UpdatePlayerData());
		}
		if (new_game) {
			new_game = false;
			fade_transition.GetComponent<Animator>().Play("Off");
		}
	}
	
	
	/// <summary>
	/// Clears all four slots first so departed users vanish, then fills slot x+1 from the user at
	/// list position x. All work happens before the single yield.
	/// </summary>
	IEnumerator UpdatePlayerData () {
		
		for (int x = 1; x < 5; x++) {
			
			player_objects[x].transform.GetChild(0).GetComponent<Animator>().speed = 0;
			player_objects[x].transform.GetChild(0).transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = player_materials[0];
			player_objects[x].transform.GetChild(1).GetComponent<TextMesh>().text = string.Empty ;
			player_objects[x].transform.GetChild(2).GetComponent<TextMesh>().text = string.Empty ;
			player_objects[x].transform.GetChild(3).GetComponent<TextMesh>().text = string.Empty ;

		}
		
		RootObject Game_data = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkPlayerMapping.RootObject>(AsynchronousClient.users_data);
		
		
		for (int x = 0; x < Game_data.matchmakingRoomData.users.Count; x++) {
			
			player_objects[x + 1].transform.GetChild(0).GetComponent<Animator>().speed = 1;
			player_objects[x + 1].transform.GetChild(0).transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = player_materials[x + 1];
			player_objects[x + 1].transform.GetChild(1).GetComponent<TextMesh>().text = Game_data.matchmakingRoomData.users.ElementAt(x).userData.displayName;

			if (Game_data.matchmakingRoomData.users.ElementAt(x).userData.statistics.notEnoughtData) {
				player_objects[x + 1].transform.GetChild(3).GetComponent<TextMesh>().text = "NEW PLAYER";
				player_objects[x + 1].transform.GetChild(2).GetComponent<TextMesh>().text = string.Empty;
			} else { 
			player_objects[x + 1].transform.GetChild(2).GetComponent<TextMesh>().text = "GAMES PLAYED: " + Game_data.matchmakingRoomData.users.ElementAt(x).userData.statistics.games_played.ToString();
				// With the F1 format, a coefficient of 1.34 shows as SKILL: 1.3; exactly 1 or
				// below shows WEAKLING.
				if (Game_data.matchmakingRoomData.users.ElementAt(x).userData.performanceCoefficient > 1) {
					player_objects[x + 1].transform.GetChild(3).GetComponent<TextMesh>().text = "SKILL: " + Game_data.matchmakingRoomData.users.ElementAt(x).userData.performanceCoefficient.ToString("F1");
				} else {
					player_objects[x + 1].transform.GetChild(3).GetComponent<TextMesh>().text = "WEAKLING";
				}
			}
			
			// Only the local user's name takes its slot colour; everyone else uses name_colors[0].
			if (AsynchronousClient.my_ID == Game_data.matchmakingRoomData.users.ElementAt(x).userData.id) {
				player_objects[x + 1].transform.GetChild(1).GetComponent<TextMesh>().color = name_colors[x + 1];
			} else {
				player_objects[x + 1].transform.GetChild(1).GetComponent<TextMesh>().color = name_colors[0];			
			}
			
			
		}
 		
		yield return null;
	
	}
	 

	/// <summary>
	/// Matches the users_data JSON by property name, since no attributes rename anything; keys
	/// without a matching property are skipped.
	/// </summary>
	public class RootObject
	{
	    public string type { get; set; }
	    public string id { get; set; }
	    public string name { get; set; }
	    public MatchmakingRoomData matchmakingRoomData { get; set; }
	}

	public class MatchmakingRoomData
	{
	    public List<Users> users { get; set; }
	}
	 
	public class Users
	{
	    public UserData userData { get; set; }
	}

	public class UserData
	{
	    public string id { get; set; }
	    public string displayName { get; set; }
		public float performanceCoefficient { get; set; }
		public Statistic statistics { get; set; }
		public NGameStatistic nGameStatistic { get; set; }
	}
	
	public class Statistic
	{
	    public bool notEnoughtData { get; set; }
	    public int games_played { get; set; }
	}

	public class NGameStatistic
	{
	}
		
}
