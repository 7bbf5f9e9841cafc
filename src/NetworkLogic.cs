/*
 * Runs the networked match view: it builds a 15 by 5 board of tile objects plus a preview row,
 * then each frame polls two flags on AsynchronousClient. A state message goes to UpdateGameData,
 * which parses the JSON with Json.NET into the nested classes below and copies positions, health,
 * buffs and plot icons into the scene, into static fields such as myNr, and into the
 * NetworkPerkManager arrays. A round-result message goes to the RoundEventExecution coroutine,
 * which replays moves, fights and plot effects one after another with waits, then calls
 * UpdateGameData and starts StartTimer. StartTimer allows five seconds to pick a tile, then sends
 * the move back through AsynchronousClient.
 */
#pragma warning disable 0108

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// Needs a NetworkPerkManager on the same GameObject, because health, buffs and the HUD are all
/// changed through GetComponent&lt;NetworkPerkManager&gt;() calls on this object.
/// </summary>
public class NetworkLogic : MonoBehaviour {

	/// <summary>
	/// Player numbers from the JSON index this array directly, and the same numbers minus one index
	/// text_colors. The removeBuffs loop also starts at 1, so the players sit in the slots from 1
	/// upward.
	/// </summary>
	public GameObject[] players = new GameObject[5];
	/// <summary>
	/// Holds one last-stand flag per player number, copied from the player's booster list on each
	/// UpdateGameData. The death branches of the replay read it to choose between the revive and
	/// the final death. It reflects the last state message, not the round being replayed.
	/// </summary>
	private bool[] lastStand = new bool[5];
	/// <summary>
	/// Icons for plot effects, picked by effect name in UpdateGameData. The empty sprite clears a
	/// plot once its effect has fired or when the plot has no effect.
	/// </summary>
	public Sprite health, teleport, mine, invisibility, debonus, shield, freeze, freeze_one, rage, tripple, nuclear, bag, laser, airstrike, bomb, randomdrop, empty;
	/// <summary>
	/// The tile prefab builds the board. Each efx_ prefab is spawned under effect_container during
	/// a replay, and everything in that container is destroyed when the next replay starts.
	/// </summary>
	public GameObject tile, efx_mine, efx_health, efx_nuclear, efx_laser, efx_bomb, efx_pin, efx_airstrike, efx_airstrike_rocket, efx_random_drop, efx_perk;
	public GameObject env_valley, env_village;
	/// <summary>
	/// new_tile is only a scratch reference while Start builds the board. network_obj is looked up
	/// once in Start, and StartTimer sends the chosen move through its AsynchronousClient
	/// component.
	/// </summary>
	private GameObject new_tile, network_obj;

	public static bool wait_position_change, wait_powerup_execution, check_for_positions;
	/// <summary>
	/// Indexed [column, row], with 15 columns and 5 rows, and each tile stands at world position
	/// (column, 0, row). For example, tiles[7,2] is at (7, 0, 2), and the JSON plot for it is
	/// plots[2][7].
	/// </summary>
	public static GameObject[,] tiles;
	/// <summary>
	/// Holds one preview tile per column, at z 6, which shows the effects listed in field.nextRow.
	/// </summary>
	public static GameObject[] next_tiles;
	public static string myID;
	/// <summary>
	/// Holds the local player's values, written by UpdateGameData from its own plot. myNextRow and
	/// myNextColumn hold the move that StartTimer sends when its window closes.
	/// </summary>
	public static int myHealth, myRange, myStrength, myShield, myVisibility, myRow, myColumn, myNr, myNextRow, myNextColumn;
	/// <summary>
	/// choose_next_move is true only during StartTimer's five-second window. game_over_was_shown
	/// lets GameOverContent play its intro only once after Start resets it.
	/// </summary>
	public static bool myAlive, myFrozen, myFreezeHint, myLastStand, myExtraRange, game_ended, game_over_was_shown, choose_next_move;

	/// <summary>
	/// updated_game_data is the last raw JSON copied from AsynchronousClient.game_data, and
	/// Game_data is its parsed form. Both RoundEventExecution and UpdateGameData overwrite them.
	/// </summary>
	public static string updated_game_data;
	RootObject Game_data;

	public GameObject game_over_canvas, ui_canvas, settings_canvas, effect_container;

	/// <summary>
	/// PlaySFX picks clips by index. This class uses index 0 for fight damage, 3 for moves, and 5
	/// to 10 for the six perk effects.
	/// </summary>
	public AudioSource[] sound_fx;
	/// <summary>
	/// Indexed by player number minus one, both for the local player's marker and for the names on
	/// the results list. For example, player 2 uses text_colors[1].
	/// </summary>
	public Color[] text_colors;

	public static NetworkLogic instance;

	/// <summary>
	/// Runs once when the component starts, and builds the 75 board tiles and the 15 preview tiles,
	/// which the other methods then only restyle.
	/// </summary>
	void Start(){

		//networkObj
		network_obj = GameObject.Find("NetworkObject(Clone)");
		// Cleared so that the first game-over screen after this Start plays its intro animation
		// and the 2.95 s wait in GameOverContent.
		game_over_was_shown = false;
		// TheTimer shows the winner at players_left 1, which an earlier offline match leaves behind.
		BattleFieldManager.players_left = 4;

		// -------------- inicializace pole pro generovani hraciho pole
		tiles = new GameObject[15,5];
		next_tiles = new GameObject[15];

		// j is the row (z) and i is the column (x), so tile (i, j) lands at world (i, 0, j). For
		// example, i 3 and j 1 gives tiles[3,1] at (3, 0, 1).
		for (int j = 0; j < 5; j++){
			for (int i = 0; i < 15; i++){
				//vytvoření tile
				new_tile = Instantiate(tile, new Vector3(i, 0, j), Quaternion.identity) as GameObject;
				// Parenting ties each tile's transform and lifetime to this object.
				new_tile.transform.parent = this.gameObject.transform;
				tiles[i,j] = new_tile;
			}
		}

		// The preview row sits at z 6, and there are no tiles at z 5, so the preview row stands
		// one unit apart from the board's last row at z 4.
		for (int i = 0; i < 15; i++){
			//vytvoření tile
			new_tile = Instantiate(tile, new Vector3(i, 0, 6), Quaternion.identity) as GameObject;
			new_tile.transform.parent = this.gameObject.transform;
			next_tiles[i] = new_tile;
		}

	}

	/// <summary>
	/// Each flag is cleared before it is handled, so one set of the flag gives one run. myID is
	/// refreshed first, because UpdateGameData matches it against usersAndPlayersMapping to find
	/// myNr. If both flags are set in the same frame, the board update runs first and the replay
	/// coroutine starts after it.
	/// </summary>
	void Update(){
		if (AsynchronousClient.update_data){
			AsynchronousClient.update_data = false;
			myID = AsynchronousClient.my_ID;
			UpdateGameData();
		}

		if (AsynchronousClient.update_events){
			AsynchronousClient.update_events = false;
			myID = AsynchronousClient.my_ID;
			// Nothing here waits for a replay that is still running, so a second event message
			// starts a second coroutine. That coroutine shares Game_data and effect_container with
			// the first.
			StartCoroutine(RoundEventExecution());
		}
	}

	void PlaySFX(int effect){
		// Sounds play only while the stored setting is 0. PlayerPrefs.GetInt returns 0 for a
		// missing key, so sound effects are on until something stores another value.
		if (PlayerPrefs.GetInt("Sound fx state") == 0){
			sound_fx[effect].Play();
		}
	}

	/// <summary>
	/// Each frame moves the object from its current position towards end_position by the fraction
	/// elapsed/time. Because each step starts from where the last one ended, the motion eases out.
	/// For example, with time 1, half a second in it covers half of the remaining gap. The loop
	/// ends once elapsed reaches time, and the last fraction is below 1. The replay waits the same
	/// one second that callers pass as time.
	/// </summary>
	IEnumerator MovePlayer (GameObject obj, Vector3 end_position, float time) {
		// LookRotation needs a non-zero direction; a target on the player's own tile skips turning.
		Vector3 relativePos = end_position - obj.transform.position;
		// The rotation goes on the model child (child 1, then child 3), not on the player root, so
		// the root's own rotation is left alone.
		if (relativePos != Vector3.zero) {
			obj.transform.GetChild (1).transform.GetChild (3).transform.rotation = Quaternion.LookRotation (relativePos);
		}
		float elapsedTime = 0f;
		while (elapsedTime < time) {
			// The run animation is requested only while the rounded x or z still differs from the
			// target. For example, when moving from x 2 to x 4, it stops being requested once x
			// reaches about 3.5 and rounds to 4.
			if (Mathf.RoundToInt (obj.transform.position.x) != Mathf.RoundToInt (end_position.x) || Mathf.RoundToInt (obj.transform.position.z) != Mathf.RoundToInt (end_position.z)) {
				obj.transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play ("Run_TwoHanded");
			}
			obj.transform.position = Vector3.Lerp (obj.transform.position, end_position, (elapsedTime / time));
			elapsedTime += Time.deltaTime;
			// Resetting the model's local position each frame pins it to its parent, so only the
			// Lerp above decides where the player stands.
			obj.transform.GetChild (1).transform.GetChild (3).transform.localPosition = new Vector3 (0, 0, 0);
			// Yielding once per frame gives one Lerp step per rendered frame. Time.deltaTime above
			// is the length of that frame.
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Replays one round-result message in order. Each event kind gets waits, so its animations
	/// finish before the next event starts. HP and perk counters in NetworkPerkManager are changed
	/// locally as the replay goes. The closing UpdateGameData call then replaces them with the
	/// values in the message. Only messages named gameRoundIsOver or gameIsOver do anything beyond
	/// clearing effects and parsing.
	/// </summary>
	public IEnumerator RoundEventExecution(){

		//destroy all game objects in effects container
		if (effect_container.transform.childCount > 0){
			// Object.Destroy takes effect at the end of the frame, so the container's children can
			// be destroyed while iterating over them. The childCount check only skips an empty
			// loop.
			foreach (Transform child in effect_container.transform) {
				Destroy(child.gameObject);
			}
		}
		//display animations in sequence -----------------------------------------------------------

		//parse new data
		updated_game_data = AsynchronousClient.game_data;
		// Json.NET fills RootObject by matching JSON property names. Parts missing from a message,
		// such as gameData in a round result, stay null.
		Game_data = JsonConvert.DeserializeObject<RootObject>(updated_game_data);
		FPSDisplay.id = Game_data.id;

		// For any other message name, the method ends here, with no board sync and no new timer.
		if (Game_data.name == "gameRoundIsOver" || Game_data.name == "gameIsOver"){

			// Events run in list order. An event's name matches at most one of the three checks
			// below, and any other name is skipped with no wait.
			for (int i = 0; i < Game_data.currentRoundData.Count(); i++) {
				if (Game_data.currentRoundData.ElementAt(i).name == "movePlayers"){
					// One move sound covers the whole event, however many players move.
					PlaySFX(3);
					// All moves in the event start at once as parallel MovePlayer coroutines and
					// share the single one-second wait below. The column becomes x, the row
					// becomes z, and the player's current height is kept.
					for (int j = 0; j < Game_data.currentRoundData.ElementAt(i).playersMoved.Count; j++) {
						int player_nr = Game_data.currentRoundData.ElementAt(i).playersMoved.ElementAt(j).playerNr;
						Vector3 end_position = new Vector3(Game_data.currentRoundData.ElementAt(i).playersMoved.ElementAt(j).toCoordinates.column, players[player_nr].transform.position.y, Game_data.currentRoundData.ElementAt(i).playersMoved.ElementAt(j).toCoordinates.row);
						StartCoroutine(MovePlayer(players[player_nr], end_position, 1));
					}
					yield return new WaitForSeconds(1);
				}

				// Needs at least one affected plot and reads only the first. The players in its
				// movedPlayers list are placed on their new plots at once, with no tween, and play
				// the lost-fight animation.
				if (Game_data.currentRoundData.ElementAt(i).name == "splitPlayers" && Game_data.currentRoundData.ElementAt(i).affectedPlots.Count > 0){
					for (int j = 0; j < Game_data.currentRoundData.ElementAt(i).affectedPlots.ElementAt(0).movedPlayers.Count; j++){
						int loser_nr = Game_data.currentRoundData.ElementAt(i).affectedPlots.ElementAt(0).movedPlayers.ElementAt(j).playerNr;
						int x_pos = Game_data.currentRoundData.ElementAt(i).affectedPlots.ElementAt(0).movedPlayers.ElementAt(j).toCoordinates.column;
						int z_pos = Game_data.currentRoundData.ElementAt(i).affectedPlots.ElementAt(0).movedPlayers.ElementAt(j).toCoordinates.row;
						players[loser_nr].transform.position = new Vector3(x_pos, players[loser_nr].transform.position.y, z_pos);
						players[loser_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play ("Lost fight");

						// take hp away after a fight
						if (Game_data.currentRoundData.ElementAt(i).affectedPlots.ElementAt(0).movedPlayers.ElementAt(j).applyDamage){
							// HP drops by appliedDamageAmount, while the floating label shows
							// damageAmount, so the two can differ. For example, damage 4 with
							// applied damage 2 shows "-4" and removes 2 HP.
							NetworkPerkManager.players_hp[loser_nr] -= Game_data.currentRoundData.ElementAt(i).affectedPlots.ElementAt(0).movedPlayers.ElementAt(j).appliedDamageAmount;
							PlaySFX(0);
							GetComponent<NetworkPerkManager>().UpdateHud();
							players[loser_nr].transform.GetChild(0).GetComponent<FightNumber>().info = "-"+Game_data.currentRoundData.ElementAt(i).affectedPlots.ElementAt(0).movedPlayers.ElementAt(j).damageAmount;
							players[loser_nr].transform.GetChild(0).GetComponent<Animation>().Stop("Battle score");
							players[loser_nr].transform.GetChild(0).GetComponent<Animation>().Play("Battle score");
							if (Game_data.currentRoundData.ElementAt(i).affectedPlots.ElementAt(0).movedPlayers.ElementAt(j).playerDies){
								// Revives only when the message reports the last stand as used and
								// this player's lastStand flag from the last state message is set.
								// The revive pauses the whole replay for 2.3 s, then shows "+10"
								// and sets HP to 10. Otherwise the player dies and sinks. For the
								// local player, GameOverContent also starts alongside, and the
								// replay goes on.
								if (Game_data.currentRoundData.ElementAt(i).affectedPlots.ElementAt(0).movedPlayers.ElementAt(j).lastStandUsed && lastStand[loser_nr]) {
									players[loser_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().StopPlayback ();
									players[loser_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play ("Die and revive");
									yield return new WaitForSeconds (2.3f);
									players[loser_nr].transform.GetChild(0).GetComponent<FightNumber>().info = "+10";
									players[loser_nr].transform.GetChild(0).GetComponent<Animation>().Stop("Battle score");
									players[loser_nr].transform.GetChild(0).GetComponent<Animation>().Play("Battle score");
									NetworkPerkManager.players_hp[loser_nr] = 10;
								} else {
									players[loser_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().StopPlayback ();
									players[loser_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play ("Die");
									players[loser_nr].GetComponent<Animation> ().Play ("SinkInGround");
									if (loser_nr == myNr){
										StartCoroutine(GameOverContent("Player died"));
									}
								}
							}
							GetComponent<NetworkPerkManager>().UpdateHud();
						}
					}
					// One two-second pause follows the whole split event, not each moved player.
					yield return new WaitForSeconds(2);
				}


				// Each triggered plot is handled in list order. A successful one reads only
				// triggeredEffects[0], so that list needs at least one entry.
				if (Game_data.currentRoundData.ElementAt(i).name == "triggerPlotsEffects"){
					for (int j = 0; j < Game_data.currentRoundData.ElementAt(i).triggeredPlots.Count(); j++){
						if (Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).success) {

							// Each successful trigger goes through the blocks below in order. The
							// first blocks start the visuals for the effect, and later blocks
							// apply HP and status changes and hold the waits, so one effect name
							// can enter several blocks.
							string fx_name = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt (0).name;
							int player_nr = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggerPlayerNr;
							int tile_column = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).plotCoordinates.column;
							int tile_row = Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).plotCoordinates.row;

							// The plot's icon is cleared, because its effect has now fired.
							// UpdateGameData at the end restyles the plot from the new state.
							tiles[tile_column, tile_row].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = empty;
							tiles[tile_column, tile_row].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(0,0,0,5);

							// select efects and their particles and animations
							if (fx_name == "selfHeal") {
								//zvíře zvýší životy - animace houpnutí a particl efekt
								players[player_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play ("Jump");
								// The particle spawns at the player's x and z at ground height 0.
								// This pattern repeats for every effect prefab below.
								GameObject new_obj = Instantiate (efx_health, new Vector3 (players [player_nr].transform.position.x, 0, players [player_nr].transform.position.z), Quaternion.Euler (0, 0, 0)) as GameObject;
								new_obj.transform.parent = effect_container.transform;
							}
							if (fx_name == "selfMine") {
								//zvíře je zraňeno - animace zranení a particl efekt
								players[player_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play ("Hurt");
								GameObject new_obj = Instantiate (efx_mine, new Vector3 (players [player_nr].transform.position.x, 0, players [player_nr].transform.position.z), Quaternion.Euler (0, 0, 0)) as GameObject;
								new_obj.transform.parent = effect_container.transform;
							}

							if (fx_name == "selfTeleport") {
								//teleport - particl efekt
								players[player_nr].GetComponent<Animation>().Play("Teleport");
							}

							// self actions with icons and names display
							if (fx_name == "selfShield" || fx_name == "selfInvisibility" || fx_name == "selfSpeed" || fx_name == "selfDoubleDamage" || fx_name == "removeBuffs" || fx_name == "freezeEnemies") {
								// particl efekt
								GameObject new_obj = Instantiate (efx_perk, new Vector3 (players [player_nr].transform.position.x, 0, players [player_nr].transform.position.z), Quaternion.Euler (0, 0, 0)) as GameObject;
								// Parenting the particle under effect_container lets the next
								// replay destroy it.
								new_obj.transform.parent = effect_container.transform;
								//perks
								if (fx_name == "selfShield") {
									PlaySFX (5);
									NetworkPerkManager.players_shield [player_nr] = 3;
									ShowEffect (players [player_nr], "Jump", "DIVINE PROTECTION");
								} else if (fx_name == "selfInvisibility") {
									PlaySFX (8);
									NetworkPerkManager.players_invisibility [player_nr] = 2;
									ShowEffect (players [player_nr], "Jump", "INVISIBILITY");
								} else if (fx_name == "selfSpeed") {
									PlaySFX (6);
									NetworkPerkManager.players_range [player_nr] = 5;
									ShowEffect (players [player_nr], "Jump", "BERSERK");
								} else if (fx_name == "selfDoubleDamage") {
									PlaySFX (7);
									NetworkPerkManager.players_strength [player_nr] = 2;
									ShowEffect (players [player_nr], "Jump", "DOUBLE POWER");
								}else if (fx_name == "removeBuffs") {
									PlaySFX (9);
									ShowEffect (players [player_nr], "Jump", "CLEAN SLATE");
								}else if (fx_name == "freezeEnemies") {
									PlaySFX (10);
									ShowEffect (players [player_nr], "Jump", "FROSTBITE");
								}
								GetComponent<NetworkPerkManager>().UpdateHud();
							}


							// enemy actions with hitting enemies and other effects
							if (fx_name == "regularAttack") {
								//light all plots with FX
								for (int poc = 0; poc < Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.Count(); poc++){
									// For each affected plot, the highlight child (child 5) plays
									// its animation and is tinted with the attacker's colour from
									// NetworkTileManager.colors at alpha 0. The explosion, cross,
									// air and drop blocks below repeat this loop.
									int row = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.ElementAt(poc).row;
									int column = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.ElementAt(poc).column;
									tiles[column, row].transform.GetChild (5).gameObject.GetComponent<Animation>().Play();
									tiles[column, row].transform.GetChild (5).GetComponent<SpriteRenderer>().color = new Color32(NetworkTileManager.colors[player_nr].r, NetworkTileManager.colors[player_nr].g, NetworkTileManager.colors[player_nr].b, 0);
								}
								//zvíře udeří ostatní - animace houpnutí a particl efekt
								ShowEffect (players [player_nr], "Hit", "SLAP");
								// The attack's label and animation play for 1.25 s before the
								// particle appears at the attacker.
								yield return new WaitForSeconds(1.25f);
								GameObject new_obj = Instantiate (efx_pin, new Vector3 (players [player_nr].transform.position.x, 0, players [player_nr].transform.position.z), Quaternion.Euler (0, 0, 0)) as GameObject;
								new_obj.transform.parent = effect_container.transform;
							}
							if (fx_name == "nuclearAttack") {
								// The nuclear attack lights all 75 board tiles, whatever
								// affectedPlotsCoordinates holds. The preview tiles are not
								// included.
								foreach (GameObject obj in tiles){
									obj.transform.GetChild(5).gameObject.GetComponent<Animation>().Play();
									obj.transform.GetChild (5).GetComponent<SpriteRenderer>().color = new Color32(NetworkTileManager.colors[player_nr].r, NetworkTileManager.colors[player_nr].g, NetworkTileManager.colors[player_nr].b, 0);
								}
								//zvíře udeří ostatní - animace houpnutí a particl efekt
								ShowEffect (players [player_nr], "Nuclear", "DOOMSDAY");
								yield return new WaitForSeconds(1.25f);
								GameObject new_obj = Instantiate (efx_nuclear, new Vector3 (players [player_nr].transform.position.x, 0, players [player_nr].transform.position.z), Quaternion.Euler (0, 0, 0)) as GameObject;
								new_obj.transform.parent = effect_container.transform;
							}
							// Plays the same pattern as regularAttack, with the bomb animation and
							// bomb particle.
							if (fx_name == "explosionAttack") {
								//light all plots with FX
								for (int poc = 0; poc < Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.Count(); poc++){
									int row = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.ElementAt(poc).row;
									int column = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.ElementAt(poc).column;
									tiles[column, row].transform.GetChild (5).gameObject.GetComponent<Animation>().Play();
									tiles[column, row].transform.GetChild (5).GetComponent<SpriteRenderer>().color = new Color32(NetworkTileManager.colors[player_nr].r, NetworkTileManager.colors[player_nr].g, NetworkTileManager.colors[player_nr].b, 0);
								}
								//zvíře udeří ostatní - animace houpnutí a particl efekt
								ShowEffect (players [player_nr], "Bomb", "HEATWAVE");
								yield return new WaitForSeconds(1.25f);
								GameObject new_obj = Instantiate (efx_bomb, new Vector3 (players [player_nr].transform.position.x, 0, players [player_nr].transform.position.z), Quaternion.Euler (0, 0, 0)) as GameObject;
								new_obj.transform.parent = effect_container.transform;
							}
							// Plays the same pattern with the laser animation, and waits 1.75 s
							// instead of 1.25 s before the particle.
							if (fx_name == "crossAttack") {
								//light all plots with FX
								for (int poc = 0; poc < Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.Count(); poc++){
									int row = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.ElementAt(poc).row;
									int column = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.ElementAt(poc).column;
									tiles[column, row].transform.GetChild (5).gameObject.GetComponent<Animation>().Play();
									tiles[column, row].transform.GetChild (5).GetComponent<SpriteRenderer>().color = new Color32(NetworkTileManager.colors[player_nr].r, NetworkTileManager.colors[player_nr].g, NetworkTileManager.colors[player_nr].b, 0);
								}
								//zvíře udeří ostatní - animace houpnutí a particl efekt
								ShowEffect (players [player_nr], "Laser", "COMBUSTION");
								yield return new WaitForSeconds(1.75f);
								GameObject new_obj = Instantiate (efx_laser, new Vector3 (players [player_nr].transform.position.x, 0, players [player_nr].transform.position.z), Quaternion.Euler (0, 0, 0)) as GameObject;
								new_obj.transform.parent = effect_container.transform;
							}
							// After the highlight and a one-second wait, one rocket spawns on each
							// affected plot, 0.1 s apart, followed by 1.25 s more. For example, 8
							// plots take 1 + 0.8 + 1.25 = 3.05 s before damage is applied.
							if (fx_name == "airAttack") {
								//light all plots with FX
								for (int poc = 0; poc < Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.Count(); poc++){
									int row = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.ElementAt(poc).row;
									int column = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.ElementAt(poc).column;
									tiles[column, row].transform.GetChild (5).gameObject.GetComponent<Animation>().Play();
									tiles[column, row].transform.GetChild (5).GetComponent<SpriteRenderer>().color = new Color32(NetworkTileManager.colors[player_nr].r, NetworkTileManager.colors[player_nr].g, NetworkTileManager.colors[player_nr].b, 0);
								}
								//zvíře udeří ostatní - animace houpnutí a particl efekt
								ShowEffect (players [player_nr], "Airstrike", "RAIN OF DOOM");
								yield return new WaitForSeconds(1f);
								GameObject new_obj = Instantiate (efx_airstrike, new Vector3 (players [player_nr].transform.position.x, 0, players [player_nr].transform.position.z), Quaternion.Euler (0, 0, 0)) as GameObject;
								new_obj.transform.parent = effect_container.transform;
								// airstrike specifics

								for (int rockets = 0; rockets < Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.Count(); rockets++){
									int row = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.ElementAt(rockets).row;
									int column = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.ElementAt(rockets).column;
									// Rockets stand on the plot itself (column as x, row as z),
									// not at the attacker.
									new_obj = Instantiate (efx_airstrike_rocket, new Vector3 (column, 0, row), Quaternion.Euler (0, 0, 0)) as GameObject;
									new_obj.transform.parent = effect_container.transform;
									yield return new WaitForSeconds (0.1f);
								}
								yield return new WaitForSeconds(1.25f);
							}
							// Needs at least one affected coordinate. All of them are highlighted,
							// but only the first becomes the drop target.
							if (fx_name == "dropRandomObject") {
								//light all plots with FX
								for (int poc = 0; poc < Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.Count(); poc++){
									int _row = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.ElementAt(poc).row;
									int _column = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.ElementAt(poc).column;
									tiles[_column, _row].transform.GetChild (5).gameObject.GetComponent<Animation>().Play();
									tiles[_column, _row].transform.GetChild (5).GetComponent<SpriteRenderer>().color = new Color32(NetworkTileManager.colors[player_nr].r, NetworkTileManager.colors[player_nr].g, NetworkTileManager.colors[player_nr].b, 0);
								}
								int row = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.ElementAt(0).row;
								int column = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlotsCoordinates.ElementAt(0).column;
								// The static target is set before efx_random_drop is instantiated
								// below, and the attacking model is turned to face it.
								RandomDropParticle.end_position = new Vector3 (column, 0, row); 
								// Same check as in MovePlayer: turning towards a zero direction
								// is skipped.
								Vector3 relativePos = RandomDropParticle.end_position - players [player_nr].transform.position;
								if (relativePos != Vector3.zero) {
									players [player_nr].transform.GetChild (1).transform.GetChild (3).transform.rotation = Quaternion.LookRotation (relativePos);
								}
								//zvíře udeří ostatní - animace houpnutí a particl efekt
								ShowEffect (players [player_nr], "Random hit", "HADOUKEN");
								//zvíře udeří ostatní - animace houpnutí a particl efekt
								yield return new WaitForSeconds(1.25f);
								GameObject new_obj = Instantiate (efx_random_drop, new Vector3 (players [player_nr].transform.position.x, 0, players [player_nr].transform.position.z), Quaternion.Euler (0, 0, 0)) as GameObject;
								new_obj.transform.parent = effect_container.transform;
								yield return new WaitForSeconds (1);
							}

							// affected echoes of enemies on screen with effect names of surprise (attacking) effect
							if (fx_name == "regularAttack" || fx_name == "explosionAttack" || fx_name == "crossAttack" || fx_name == "airAttack" || fx_name == "dropRandomObject" || fx_name == "nuclearAttack") {
								// Damage for the six attack kinds is applied after their visuals.
								// Only entries with appliedDamageAmount above 0 are hurt. The
								// two-second pause follows whenever the list is non-empty, even if
								// every entry was skipped.
								if(Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlayers.Count > 0){
									for (int ap = 0; ap < Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlayers.Count(); ap++){
										if (Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlayers.ElementAt(ap).appliedDamageAmount > 0){
											
											int afected_player_nr = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlayers.ElementAt(ap).targetPlayerNr;

											players [afected_player_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play ("Hurt");
											players [afected_player_nr].transform.GetChild (0).GetComponent<FightNumber> ().info = "-" + Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).triggeredEffects.ElementAt (0).affectedPlayers.ElementAt (ap).damageAmount.ToString();
										
											// Like the fight branch, this subtracts
											// appliedDamageAmount and labels damageAmount. The HUD
											// is refreshed at once, so the bar changes before any
											// death animation.
											NetworkPerkManager.players_hp [afected_player_nr] -= Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).triggeredEffects.ElementAt (0).affectedPlayers.ElementAt (ap).appliedDamageAmount;
											GetComponent<NetworkPerkManager> ().UpdateHud ();
										
											players [afected_player_nr].transform.GetChild (0).GetComponent<Animation> ().Stop ("Battle score");
											players [afected_player_nr].transform.GetChild (0).GetComponent<Animation> ().Play ("Battle score");
											if (Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).triggeredEffects.ElementAt (0).affectedPlayers.ElementAt (ap).playerDies) {
												if (Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).triggeredEffects.ElementAt (0).affectedPlayers.ElementAt (ap).lastStandUsed && lastStand [afected_player_nr]) {
													players [afected_player_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().StopPlayback ();
													players [afected_player_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play ("Die and revive");
													// Each revive holds the entire replay for 2.3 s, so
													// two revives from one attack add 4.6 s before the
													// two-second pause.
													yield return new WaitForSeconds (2.3f);
													players [afected_player_nr].transform.GetChild (0).GetComponent<FightNumber> ().info = "+10";
													players [afected_player_nr].transform.GetChild (0).GetComponent<Animation> ().Stop ("Battle score");
													players [afected_player_nr].transform.GetChild (0).GetComponent<Animation> ().Play ("Battle score");
													NetworkPerkManager.players_hp [afected_player_nr] = 10;
												} else {
													players [afected_player_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().StopPlayback ();
													players [afected_player_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play ("Die");
													players [afected_player_nr].GetComponent<Animation> ().Play ("SinkInGround");
													if (afected_player_nr == myNr) {
														StartCoroutine (GameOverContent ("Player died"));
													}
												}
											}
											GetComponent<NetworkPerkManager> ().UpdateHud ();
										}
									}
									//čekání na stop postižených animací cyklus
									yield return new WaitForSeconds(2);
								}
							}
							// Reads only affectedPlayers[0], so that list needs at least one
							// entry. The hurt animation and mine particle already played above for
							// the triggering player, and this block uses the target number from
							// the message. With no applied damage there is no wait.
							if (fx_name == "selfMine") {
								if(Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlayers.ElementAt(0).appliedDamageAmount > 0){
									int afected_player_nr = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlayers.ElementAt(0).targetPlayerNr;

									players [afected_player_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play ("Hurt");
									players [afected_player_nr].transform.GetChild (0).GetComponent<FightNumber> ().info = "-" + Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).triggeredEffects.ElementAt (0).affectedPlayers.ElementAt (0).damageAmount.ToString();
								
									// Like the other damage paths, this subtracts appliedDamageAmount.
									NetworkPerkManager.players_hp [afected_player_nr] -= Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).triggeredEffects.ElementAt (0).affectedPlayers.ElementAt (0).appliedDamageAmount;
									GetComponent<NetworkPerkManager> ().UpdateHud ();
								
									players [afected_player_nr].transform.GetChild (0).GetComponent<Animation> ().Stop ("Battle score");
									players [afected_player_nr].transform.GetChild (0).GetComponent<Animation> ().Play ("Battle score");
									if (Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).triggeredEffects.ElementAt (0).affectedPlayers.ElementAt (0).playerDies) {
										Debug.Log("Last stand used: "+Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).triggeredEffects.ElementAt (0).affectedPlayers.ElementAt (0).lastStandUsed+"  Last stand available: "+lastStand[afected_player_nr]);
										if (Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).triggeredEffects.ElementAt (0).affectedPlayers.ElementAt (0).lastStandUsed && lastStand [afected_player_nr]) {
											players [afected_player_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().StopPlayback ();
											players [afected_player_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play ("Die and revive");
											yield return new WaitForSeconds (2.3f);
											players [afected_player_nr].transform.GetChild (0).GetComponent<FightNumber> ().info = "+10";
											players [afected_player_nr].transform.GetChild (0).GetComponent<Animation> ().Stop ("Battle score");
											players [afected_player_nr].transform.GetChild (0).GetComponent<Animation> ().Play ("Battle score");
											NetworkPerkManager.players_hp [afected_player_nr] = 10;
										} else {
											players [afected_player_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().StopPlayback ();
											players [afected_player_nr].transform.GetChild (1).transform.GetChild (3).GetComponent<Animator> ().Play ("Die");
											players [afected_player_nr].GetComponent<Animation> ().Play ("SinkInGround");
											if (afected_player_nr == myNr) {
												StartCoroutine (GameOverContent ("Player died"));
											}
										}
									}
									GetComponent<NetworkPerkManager> ().UpdateHud ();
									//čekání na stop postižených animací cyklus
									yield return new WaitForSeconds(2);
								}
							}
							// Applies only when the first affected entry reports success. The
							// label shows healthPoints, while HP rises by appliedHealthPoints. For
							// example, 3 and 1 shows "+3" and adds 1 HP.
							if (fx_name == "selfHeal") {
								if(Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlayers.ElementAt(0).success){
									int afected_player_nr = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlayers.ElementAt(0).targetPlayerNr;
									players [afected_player_nr].transform.GetChild (0).GetComponent<FightNumber> ().info = "+" + Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).triggeredEffects.ElementAt (0).affectedPlayers.ElementAt (0).healthPoints.ToString();
									NetworkPerkManager.players_hp [afected_player_nr] += Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).triggeredEffects.ElementAt (0).affectedPlayers.ElementAt (0).appliedHealthPoints;
									GetComponent<NetworkPerkManager> ().UpdateHud ();
									players [afected_player_nr].transform.GetChild (0).GetComponent<Animation> ().Stop ("Battle score");
									players [afected_player_nr].transform.GetChild (0).GetComponent<Animation> ().Play ("Battle score");
									//čekání na stop postižených animací cyklus
									yield return new WaitForSeconds(2);
								}
							}
							// The four self perks get a flat three-second pause here. removeBuffs
							// and freezeEnemies get their pauses in their own blocks below.
							if (fx_name == "selfShield" || fx_name == "selfInvisibility" || fx_name == "selfSpeed" || fx_name == "selfDoubleDamage"){
								yield return new WaitForSeconds(3);
							}

							if (fx_name == "freezeEnemies") {
								// The success of the first entry decides for the whole list: when
								// it is true, every listed target is frozen.
								if(Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlayers.ElementAt(0).success){
									for (int ap = 0; ap < Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlayers.Count; ap++){
										int frozen_enemy = Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).triggeredEffects.ElementAt (0).affectedPlayers.ElementAt (ap).targetPlayerNr;
										// Turning the frost child off and then on enables it again
										// even if it was already active, so anything it starts on
										// enable runs again.
										players [frozen_enemy].transform.GetChild (1).transform.GetChild (2).gameObject.SetActive (false);
										players [frozen_enemy].transform.GetChild (1).transform.GetChild (2).gameObject.SetActive (true);
										// The local frozen counter is 2 until UpdateGameData
										// copies the debuffFreeze duration.
										NetworkPerkManager.players_frozen [frozen_enemy] = 2;
									}
									GetComponent<NetworkPerkManager> ().UpdateHud ();

									//cyklus, ve kterém se animují postižení
									yield return new WaitForSeconds(3);
								}
							}
							if (fx_name == "removeBuffs") {
								// Starts at slot 1 and skips the triggering player and anyone
								// whose last known HP is 0 or less. It clears shield, range,
								// invisibility and strength locally, and the frozen counter is
								// left as it is.
								for (int p = 1; p < players.Length; p++) {
									// This compares GameObjects. With distinct objects in each
									// slot, it is the same as comparing p with player_nr.
									if (players [p] != players [player_nr] && NetworkPerkManager.players_hp[p] > 0) {
										players [p].transform.GetChild (1).transform.GetChild (5).gameObject.SetActive (false);
										players [p].transform.GetChild (1).transform.GetChild (5).gameObject.SetActive (true);
										NetworkPerkManager.players_invisibility [p] = 0;
										NetworkPerkManager.players_range [p] = 0;
										NetworkPerkManager.players_shield [p] = 0;
										NetworkPerkManager.players_strength [p] = 0;
									}
								}
								GetComponent<NetworkPerkManager> ().UpdateHud ();

								//cyklus, ve kterém se animují postižení
								yield return new WaitForSeconds(3);
							}
							if (fx_name == "selfTeleport") {
								if(Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggeredEffects.ElementAt(0).affectedPlayers.ElementAt(0).success){
									// The teleport animation started in the first pass. After 0.5
									// s of it, the triggering player jumps to the coordinates from
									// the first affected entry, which then gets 1.5 s more.
									yield return new WaitForSeconds(0.5f);

									int x_pos = Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).triggeredEffects.ElementAt (0).affectedPlayers.ElementAt (0).toCoordinates.column;
									int z_pos = Game_data.currentRoundData.ElementAt (i).triggeredPlots.ElementAt (j).triggeredEffects.ElementAt (0).affectedPlayers.ElementAt (0).toCoordinates.row;
									players [player_nr].transform.position = new Vector3 (x_pos, players [player_nr].transform.position.y, z_pos);

									yield return new WaitForSeconds(1.5f);
								}
							}
						}

						else if (Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).error == "Plot dont have any effects!") {
							// Only this exact error text makes the player jump. Any other failed
							// trigger shows nothing and adds no wait.
							int player_nr = Game_data.currentRoundData.ElementAt(i).triggeredPlots.ElementAt(j).triggerPlayerNr;
							players[player_nr].transform.GetChild(1).transform.GetChild(3).GetComponent<Animator> ().Play ("Jump");
							yield return new WaitForSeconds(1);
						}
					}
				}
			}
			
			//fce co updatuje mapu a pozice po koncove udalosti kola
			UpdateGameData();
			// UpdateGameData runs just before this and reads AsynchronousClient.game_data again
			// after all the waits, snapping every player and icon to the state it holds. A
			// finished game gets no new move timer.
			if (Game_data.name != "gameIsOver"){
				StartCoroutine(StartTimer());
			}
		}
		//--------------------------------------------------------------------------------------------
	}

	/// <summary>
	/// Shows the label text over the player and starts the named state on the model's Animator.
	/// Stopping the label animation first makes it restart even if it is still playing from an
	/// earlier call.
	/// </summary>
	void ShowEffect(GameObject obj, string animation, string name){
		obj.transform.GetChild(0).GetComponent<FightNumber>().info = name;
		obj.transform.GetChild(0).GetComponent<Animation>().Stop("Battle score");
		obj.transform.GetChild(0).GetComponent<Animation>().Play("Battle score");
		obj.transform.GetChild(1).transform.GetChild(3).GetComponent<Animator>().Play(animation);
	}


	//hra funguje na jednou update data je ze serveru
	public void UpdateGameData(){

		//parse new data
		updated_game_data = AsynchronousClient.game_data;
		// Rebuilds the whole view from one state message. It finds the local player's number, then
		// for each board plot sets that plot's player and icon, then restyles the preview row, and
		// finally handles game end or a new game. Values from the message replace the locally
		// changed HP and buff counters.
		Game_data = JsonConvert.DeserializeObject<RootObject>(updated_game_data);

		//jen v aktuálním kole
		for (int j = 0; j < Game_data.gameData.usersAndPlayersMapping.Count; j++) {
			// The entry whose userID equals myID gives myNr. Its marker child (child 2) is shown
			// and tinted with text_colors[myNr - 1]. If no entry matches, myNr keeps its previous
			// value, which is 0 before the first match.
			if (myID == Game_data.gameData.usersAndPlayersMapping.ElementAt(j).userID){
				myNr = Game_data.gameData.usersAndPlayersMapping.ElementAt(j).playerNr;
				players[myNr].transform.GetChild(2).gameObject.SetActive(true);
				players[myNr].transform.GetChild(2).transform.GetChild(1).GetComponent<SpriteRenderer>().color = text_colors[myNr-1];
			}
		}

		//počet hracích ploušku
		for (int j = 0; j < 5; j++){
			// plots is indexed [row][column], while tiles is indexed [column, row]. So plots[j][i]
			// styles tiles[i,j], and its player is placed at (i, 0, j). For example, plots[2][7]
			// goes to tiles[7,2] at (7, 0, 2).
			for (int i = 0; i < 15; i++){
				// Only the first player on a plot is read, so a second player on the same plot is
				// not updated by this pass.
				if (Game_data.gameData.field.plots [j] [i].players.Count > 0) {
					
					//play corresponding SFX and animations for each player...
					Players player_data = Game_data.gameData.field.plots [j] [i].players [0];
					// The player's number indexes players, lastStand and every NetworkPerkManager
					// array below.
					int player_number = player_data.nr;

					//HP update
					NetworkPerkManager.players_hp[player_number] = player_data.currentHealthPoints;
					// HP is overwritten from the message, replacing whatever the replay subtracted
					// or added.
					GetComponent<NetworkPerkManager>().UpdateHud();

					//Check if player is alive, dont show dead players
					if (Game_data.gameData.field.plots[j][i].players[0].isAlive){
						// Living players are snapped to their plot's centre, which also corrects
						// any short stop left by MovePlayer. Dead players are deactivated.
						players[player_number].gameObject.SetActive(true);
						players[player_number].gameObject.transform.position = new Vector3(i, 0, j);
					}
					else {
						players[player_number].gameObject.SetActive(false);
					}

					// save values of my player
					if (player_number == myNr){

						// Only the local player's plot fills the my* fields. myRow and myColumn
						// become the default move in StartTimer.
						myAlive = player_data.isAlive;
						myHealth = player_data.currentHealthPoints;
						myRange = player_data.maxMovementRange;
						myFrozen = player_data.isFrozen;

						myRow = j;
						myColumn = i;

						// Boosters are matched by name, and a name missing from the list leaves
						// its flag unchanged. The lastStand array is filled below from the third
						// booster by position, not by name, so it needs at least three entries.
						foreach (Boosters item in player_data.boosters){
							if (item.name == "freeze_hint"){
								if (item.isActive){
									myFreezeHint = true;
								} else {
									myFreezeHint = false;
								}
							}
							if (item.name == "extra_range"){
								if (item.isActive){
									myExtraRange = true;
								} else {
									myExtraRange = false;
								}
							}
							if (item.name == "last_stand"){
								if (item.isActive){
									myLastStand = true;
								} else {
									myLastStand = false;
								}
							}
						}

					}

					//record last stands into array
					lastStand[player_number] = player_data.boosters[2].isActive;

					//DEBUFS AND BUFFS UPDATE to collections
					for (int pd = 0; pd < player_data.buffs.Count; pd++){
						// Each listed buff copies its duration into the matching counter, and
						// unknown names are ignored. A counter whose buff is absent keeps its
						// previous value, including the fixed values set during the replay.
						if (Game_data.gameData.field.plots[j][i].players[0].buffs.ElementAt(pd).name == "buffShield"){
							NetworkPerkManager.players_shield[player_number] = Game_data.gameData.field.plots[j][i].players[0].buffs.ElementAt(pd).duration;
						} else if (Game_data.gameData.field.plots[j][i].players[0].buffs.ElementAt(pd).name == "buffSpeed"){
							NetworkPerkManager.players_range[player_number] = Game_data.gameData.field.plots[j][i].players[0].buffs.ElementAt(pd).duration;
						} else if (Game_data.gameData.field.plots[j][i].players[0].buffs.ElementAt(pd).name == "buffInvisibility"){
							NetworkPerkManager.players_invisibility[player_number] = Game_data.gameData.field.plots[j][i].players[0].buffs.ElementAt(pd).duration;
						} else if (Game_data.gameData.field.plots[j][i].players[0].buffs.ElementAt(pd).name == "buffDoubleDamage"){
							NetworkPerkManager.players_strength[player_number] = Game_data.gameData.field.plots[j][i].players[0].buffs.ElementAt(pd).duration;
						}
						GetComponent<NetworkPerkManager>().UpdateHud();
					}
					// Only debuffFreeze is read. Its duration becomes the frozen counter.
					for (int pd = 0; pd < player_data.debuffs.Count; pd++){
						if (Game_data.gameData.field.plots[j][i].players[0].debuffs.ElementAt(pd).name == "debuffFreeze"){
							NetworkPerkManager.players_frozen[player_number] = Game_data.gameData.field.plots[j][i].players[0].debuffs.ElementAt(pd).duration;
						}
						GetComponent<NetworkPerkManager>().UpdateHud();
					}
				}


				//display effects according to next move on the field
				if(Game_data.gameData.field.plots[j][i].effects.Count > 0){
					// Only the first effect on a plot picks the icon. A name that matches none of
					// the checks below leaves the plot's previous sprite and colour in place.
					string name = Game_data.gameData.field.plots[j][i].effects[0].name;
					string target = Game_data.gameData.field.plots[j][i].effects[0].target;

					if (name == "selfHeal")
					{
						// Board icons use alpha 200. The preview row uses the same colours at
						// alpha 100, and the mine icon uses 30 on the board and 15 in the preview.
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(213,255,68,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = health;
					}
					if (name == "selfMine")
					{
						
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(0,0,0,30);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = mine;
					}
					if (name == "regularAttack")
					{
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = bag;
					}
					if (name == "crossAttack")
					{
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = laser;
					}
					if (name == "explosionAttack")
					{
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = bomb;
					}
					if (name == "nuclearAttack")
					{
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = nuclear;
					}
					if (name == "airAttack")
					{
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = airstrike;
					}
					if (name == "dropRandomObject")
					{
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = randomdrop;
					}
					if (name == "selfDoubleDamage")
					{
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = rage;
					}
					if (name == "selfInvisibility")
					{
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = invisibility;
					}
					if (name == "selfShield")
					{
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = shield;
					}
					if (name == "selfSpeed")
					{
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = tripple;
					}
					if (name == "freezeEnemies")
					{
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = freeze;
					}

					//--------BOOSTER KNOWS WHICH PLOT IS SINGLE OR ALL
					if (myFreezeHint){
						// freezeEnemies was already styled above. With the freeze hint booster, a
						// randomPlots target switches to freeze_one, and allEnemiesPlots or any
						// other target keeps freeze.
						if (name == "freezeEnemies" && target == "allEnemiesPlots")
						{
							tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,200);
							tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = freeze;
						}
						else if (name == "freezeEnemies" && target == "randomPlots")
						{
							tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,200);
							tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = freeze_one;
						}
					}
					else if (name == "freezeEnemies")
					{
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = freeze;
					}
					if (name == "removeBuffs")
					{
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = debonus;
					}
					if (name == "selfTeleport")
					{
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,175,103,200);
						tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = teleport;
					}
				}
				else {
					// A plot with no effects is cleared to the empty sprite.
					tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(0,0,0,30);
					tiles[i,j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = empty;
				}


			}
		}

		// nextRow is indexed by column 0 to 14, and each entry styles next_tiles at the same index
		// with the board's mapping at lower alpha.
		for (int j = 0; j < 15; j++){
			if(Game_data.gameData.field.nextRow[j].effects.Count > 0) {
				string name = Game_data.gameData.field.nextRow[j].effects[0].name;
				string target = Game_data.gameData.field.nextRow[j].effects[0].target;

				if (name == "selfHeal")
				{
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(213,255,68,100);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = health;
				}
				if (name == "selfMine")
				{
					
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(0,0,0,15);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = mine;
				}
				if (name == "regularAttack")
				{
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,100);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = bag;
				}
				if (name == "crossAttack")
				{
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,100);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = laser;
				}
				if (name == "explosionAttack")
				{
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,100);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = bomb;
				}
				if (name == "nuclearAttack")
				{
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,100);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = nuclear;
				}
				if (name == "airAttack")
				{
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,100);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = airstrike;
				}
				if (name == "dropRandomObject")
				{
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,100);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = randomdrop;
				}
				if (name == "selfDoubleDamage")
				{
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,100);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = rage;
				}
				if (name == "selfInvisibility")
				{
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,100);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = invisibility;
				}
				if (name == "selfShield")
				{
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,100);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = shield;
				}
				if (name == "selfSpeed")
				{
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,100);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = tripple;
				}
				//--------BOOSTER KNOWS WHICH PLOT IS SINGLE OR ALL
				if (myFreezeHint){
					if (name == "freezeEnemies" && target == "allEnemiesPlots")
					{
						next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,100);
						next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = freeze;
					}
					else if (name == "freezeEnemies" && target == "randomPlots")
					{
						next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,100);
						next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = freeze_one;
					}
				}
				else if (name == "freezeEnemies")
				{
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,100);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = freeze;
				}
				if (name == "removeBuffs")
				{
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(163,223,255,100);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = debonus;
				}
				if (name == "selfTeleport")
				{
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(255,175,103,100);
					next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = teleport;
				}
			}
			else {
				next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(0,0,0,15);
				next_tiles[j].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = empty;
			}
		}

		//// IF GAME ENDED
		if (game_ended){
			// The static flag is cleared before the coroutine starts, so one set shows the results
			// panel once.
			game_ended = false;
			StartCoroutine (GameOverContent("Game ended"));
		}
		// KDYZ hra je nová
		if (Game_data.name == "newGameIsCreated") {
			// Only a new-game message starts the first move window here. Later windows come from
			// the end of RoundEventExecution.
			StartCoroutine(StartTimer());
		}
	}

	/// <summary>
	/// The state argument is not passed on: this always shows the death panel.
	/// </summary>
	public void DoGameOver(string state){
		StartCoroutine (GameOverContent("Player died"));
	}

	/// <summary>
	/// Swaps the match UI for the game-over canvas. The first call after Start plays the canvas
	/// intro and waits 2.95 s. Later calls disable its Animator, hide child 4, and fill the panel
	/// at once, so a death followed by the game end animates only once.
	/// </summary>
	IEnumerator GameOverContent(string state){

		// animace
		ui_canvas.SetActive (false);
		settings_canvas.SetActive (false);
		game_over_canvas.SetActive (true);
		if (game_over_was_shown) {
			game_over_canvas.GetComponent<Animator> ().enabled = false;
			game_over_canvas.transform.GetChild (4).gameObject.SetActive (false);
		} else {
			game_over_was_shown = true;		
			game_over_canvas.GetComponent<Animator> ().enabled = true;
			yield return new WaitForSeconds (2.95f);
		}

		// "Game ended" shows the results list (child 2), and any other state shows the death panel
		// (child 1). Child 3 is hidden in both cases.
		if (state == "Game ended") {

			// Stops the screen recording before the results are shown.
			Everyplay.StopRecording ();

			game_over_canvas.transform.GetChild (1).gameObject.SetActive (false);
			game_over_canvas.transform.GetChild (2).gameObject.SetActive (true);
			game_over_canvas.transform.GetChild (3).gameObject.SetActive (false);

			// show stats win/lose in a list
			for (int x = 0; x < 4; x++) {
				
				// Marks the winner's row: rows follow the places, so it is the first row; it does
				// not depend on x, so it is set again on each pass.
				game_over_canvas.transform.GetChild (2).transform.GetChild (0).transform.GetChild (0).gameObject.SetActive (true);
				// Row x is filled from places[x], so the rows follow the order of places, and
				// places needs at least four entries. Place, name and name colour come from that
				// entry.
				game_over_canvas.transform.GetChild (2).transform.GetChild (x).transform.GetChild (3).GetComponent<Text> ().text = Game_data.places.ElementAt (x).place.ToString();
				game_over_canvas.transform.GetChild (2).transform.GetChild (x).transform.GetChild (1).GetComponent<Text> ().text = Game_data.places.ElementAt (x).displayName;
				game_over_canvas.transform.GetChild (2).transform.GetChild (x).transform.GetChild (1).GetComponent<Text> ().color = text_colors [Game_data.places.ElementAt (x).playerNr-1];
				// The rating text is chosen in this order: notEnoughtData gives "NEW PLAYER", a
				// coefficient above 1 gives one decimal place, and anything else gives "WEAKLING".
				// For example, 1.46 shows "1.5", and exactly 1.0 shows "WEAKLING".
				if (Game_data.places.ElementAt (x).notEnoughtData) {
					game_over_canvas.transform.GetChild (2).transform.GetChild (x).transform.GetChild (2).GetComponent<Text> ().text = "NEW PLAYER";
				} else if (Game_data.places.ElementAt (x).performanceCoefficient > 1) {
					game_over_canvas.transform.GetChild (2).transform.GetChild (x).transform.GetChild (2).GetComponent<Text> ().text = Game_data.places.ElementAt (x).performanceCoefficient.ToString("F1");
				} else {
					game_over_canvas.transform.GetChild (2).transform.GetChild (x).transform.GetChild (2).GetComponent<Text> ().text = "WEAKLING";
				}					
			}

		} else {
			// Death panel: only child 1 is shown.
			game_over_canvas.transform.GetChild (1).gameObject.SetActive (true);
			game_over_canvas.transform.GetChild (2).gameObject.SetActive (false);
			game_over_canvas.transform.GetChild (3).gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Fills results row player from places[array_item]. A coefficient of exactly 0 shows "NEW
	/// PLAYER", and any other value shows in default number format.
	/// </summary>
	void SetStats(int player, int array_item){
		game_over_canvas.transform.GetChild (2).transform.GetChild (player).transform.GetChild (3).GetComponent<Text> ().text = Game_data.places.ElementAt (array_item).place.ToString();
		game_over_canvas.transform.GetChild (2).transform.GetChild (player).transform.GetChild (1).GetComponent<Text> ().text = Game_data.places.ElementAt (array_item).displayName;
		if (Game_data.places.ElementAt(array_item).performanceCoefficient == 0) {
			game_over_canvas.transform.GetChild (2).transform.GetChild (player).transform.GetChild (2).GetComponent<Text> ().text = "NEW PLAYER";
		} else {
			game_over_canvas.transform.GetChild (2).transform.GetChild (player).transform.GetChild (2).GetComponent<Text> ().text = Game_data.places.ElementAt (array_item).performanceCoefficient.ToString ();
		}
	}

	/// <summary>
	/// Opens the five-second move window, then sends the move. Whatever myNextRow and myNextColumn
	/// hold when the window closes is sent, and they start as the current plot. For example, a
	/// player on row 3, column 7 who picks nothing sends row 3, column 7.
	/// </summary>
	public IEnumerator StartTimer(){
		myNextRow = myRow;
		myNextColumn = myColumn;

		choose_next_move = true;
		//update user data, settings all tiles available
		//stand playaer form data logic, create selection indicator
		TheTimer.targetTime = 5;
		// Every board tile restarts its indicator animation, hides child 1 and clears its selected
		// flag, so no choice carries over from the last round. Preview tiles are not touched.
		foreach (GameObject obj in tiles){
			obj.transform.GetChild(0).gameObject.GetComponent<Animation>().Stop("Tile indicator");
			obj.transform.GetChild(0).gameObject.GetComponent<Animation>().Play("Tile indicator");
			obj.transform.GetChild(1).gameObject.SetActive(false);
			obj.GetComponent<NetworkTileManager>().selected = false;
		}
		// This wait matches TheTimer.targetTime set above.
		yield return new WaitForSeconds (5);
		// After the window closes, the move goes out as a JSON string with every value quoted. For
		// example, player 2 moving to row 3, column 7 sends {"id": "2","type": "request", "name":
		// "setUserMovement", "row": "3", "column": "7"}. The id is the player number, not myID.
		choose_next_move = false;
		//// SEND POSITION
		network_obj.GetComponent<AsynchronousClient> ().SendData ("{\"id\": \"" + myNr + "\",\"type\": \"request\", \"name\": \"setUserMovement\", \"row\": \"" + myNextRow + "\", \"column\": \"" + myNextColumn + "\"}");
	}


	/// <summary>
	/// This is the root of every parsed message. State messages fill gameData, round results fill
	/// currentRoundData, and the final message fills places. Properties missing from a message stay
	/// null.
	/// </summary>
	public class RootObject
	{
		public string type { get; set; }
		public string id { get; set; }
		public string name { get; set; }
		public GameData gameData { get; set; }
		public List<RoundEvent> currentRoundData { get; set; }

		// only at the end of the game
		public List<Places> places { get; set; }
	}

	/// <summary>
	/// Holds one results row. The game-over list reads place, displayName, playerNr,
	/// performanceCoefficient and notEnoughtData.
	/// </summary>
	public class Places
	{
		public int playerNr { get; set; }
		public string userID { get; set; }
		public int place { get; set; }
		public bool isLastPlace { get; set; }
		public string displayName { get; set; }
		public float performanceCoefficient { get; set; }
		public bool notEnoughtData { get; set; }
	}


	/// <summary>
	/// usersAndPlayersMapping links user ids to player numbers, and field holds the board and
	/// preview row.
	/// </summary>
	public class GameData
	{
		public int currentRound { get; set; }
		public List<Player> usersAndPlayersMapping { get; set; }
		public Field field { get; set; }
	}

	/// <summary>
	/// Which list is filled depends on name: playersMoved for movePlayers, affectedPlots for
	/// splitPlayers, and triggeredPlots for triggerPlotsEffects.
	/// </summary>
	public class RoundEvent
	{
		public string name { get; set; }
		public List<PlayersMoved> playersMoved { get; set; }
		public List<AffectedPlots> affectedPlots { get; set; }
		public List<TriggeredPlots> triggeredPlots { get; set; }
	}

	public class PlayersMoved
	{
		public int playerNr { get; set; }
		public ToCoordinates toCoordinates { get; set; }
	}

	public class ToCoordinates
	{
		public int row { get; set; }
		public int column { get; set; }
	}

	public class AffectedPlots
	{
		public List<MovedPlayers> movedPlayers { get; set; }
	}

	/// <summary>
	/// Holds a player moved out of a fight. The label shows damageAmount, HP loses
	/// appliedDamageAmount, and playerDies and lastStandUsed choose between revive and death.
	/// </summary>
	public class MovedPlayers
	{
		public int playerNr { get; set; }
		public ToCoordinates toCoordinates { get; set; }
		public int damageAmount { get; set; }
		public int appliedDamageAmount { get; set; }
		public bool applyDamage { get; set; }
		public bool playerDies { get; set; }
		public bool lastStandUsed { get; set; }
	}

	/// <summary>
	/// A successful trigger carries triggeredEffects. A failed one carries error, and one error
	/// text gets the jump animation.
	/// </summary>
	public class TriggeredPlots
	{
		public bool success { get; set; }
		public string error { get; set; }
		public PlotCoordinates plotCoordinates { get; set; }
		public int triggerPlayerNr { get; set; }
		public List<TriggeredEffects> triggeredEffects { get; set; }
	}

	public class TriggeredEffects
	{
		public string name { get; set; }
		public List<AffectedPlotsCoordinates> affectedPlotsCoordinates { get; set; }
		public List<AffectedPlayers> affectedPlayers { get; set; }
	}

	public class AffectedPlotsCoordinates
	{
		public int row { get; set; }
		public int column { get; set; }
	}

	public class PlotCoordinates
	{
		public int row { get; set; }
		public int column { get; set; }
	}

	/// <summary>
	/// This type is shared by every effect kind, and each reads different fields. Attacks and mines
	/// use the damage fields, heals use the health fields, and teleport uses toCoordinates. freeze,
	/// heal and teleport also check success.
	/// </summary>
	public class AffectedPlayers
	{
		public bool success { get; set; }
		public int targetPlayerNr { get; set; }
		public int damageAmount { get; set; }
		public int appliedDamageAmount { get; set; }
		public int healthPoints { get; set; }
		public int appliedHealthPoints { get; set; }
		public bool invisibilityIsLost { get; set; }
		public bool playerDies { get; set; }
		public bool lastStandUsed { get; set; }
		public ToCoordinates toCoordinates { get; set; }
		public TriggeredPlots nextPlot { get; set; }
	}

	public class Player
	{
		public int playerNr { get; set; }
		public string userID { get; set; }
	}

	/// <summary>
	/// plots is a list of rows, each row a list of columns, so plots[row][column]. nextRow holds
	/// one entry per column.
	/// </summary>
	public class Field
	{
		public int rowsCount { get; set; }
		public int columnsCount { get; set; }
		public string environment { get; set; }
		public List<List<Plots>> plots { get; set; }
		public List<NextRow> nextRow { get; set; }
	}

	public class Plots
	{

		public List<Effects> effects { get; set; }
		public List<Players> players { get; set; }
	}

	public class Effects
	{
		public string name { get; set; }
		public string target { get; set; }
		public string affect { get; set; }
		public bool doHeal { get; set; }
		public bool doDamage { get; set; }
		public int healAmount { get; set; }
	}

	/// <summary>
	/// Holds one player's state on a plot. The order of boosters matters, because lastStand is read
	/// from the third entry by position.
	/// </summary>
	public class Players
	{
		public int nr { get; set; }
		public bool isAlive { get; set; }
		public int currentHealthPoints { get; set; }
		public bool isInvisible { get; set; }
		public bool isFrozen { get; set; }
		public int maxMovementRange { get; set; }
		public int damageMultiplier { get; set; }
		public List<Buffs> buffs { get; set; }
		public List<Debuffs> debuffs { get; set; }
		public List<Boosters> boosters { get; set; }
	}

	public class Buffs
	{
		public string name { get; set; }
		public int duration { get; set; }
	}

	public class Debuffs
	{
		public string name { get; set; }
		public int duration { get; set; }
	}

	public class Boosters
	{
		public string name { get; set; }
		public bool isActive { get; set; }
	}

	/// <summary>
	/// Holds the effects of one preview-row column. Only the first effect is shown.
	/// </summary>
	public class NextRow
	{
		public List<Effects> effects { get; set; }
	}


	/// <summary>
	/// Holds a reply carrying a request name, a success flag and a user id.
	/// </summary>
	public class PlayerInit
	{
		public string type { get; set; }
		public string requestName { get; set; }
		public bool success { get; set; }
		public string userID { get; set; }
	}
}
