/*
 * Builds a 15 by 5 board of tile objects plus a 15-tile preview row, fills them with effect names
 * drawn from a weighted pool, and drives each round through coroutines. ShuffleTiles shifts the
 * board one row toward y 0, draws a new preview row, redraws the sprites and opens a five-second
 * move window through the static choose_next_move flag. ChangePosition then raises
 * wait_position_change for one second before handing over to PlayerPlacementManager.FightLogic.
 * PositionsChecked starts power-up execution, and StartNextRound loops back to ShuffleTiles while
 * more than one player is left. The static flags and arrays are shared state that other components
 * such as EnemyAI read on every physics step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BattleFieldManager : MonoBehaviour
{
	/// <summary>
	/// Phase flags are static, so they outlive a scene reload, which is why Start sets them again.
	/// </summary>
	public static bool choose_next_move;
	public static bool wait_position_change;
	public static bool wait_powerup_execution;
	public static bool check_for_positions;
	public static bool game_ended;

	public static int players_left;

	/// <summary>
	/// Each sprite pairs with the effect name of the same word in UpdateBoardSprites; any unmatched
	/// name is drawn with the empty sprite.
	/// </summary>
	public Sprite health, teleport, mine, invisibility, debonus, shield, freeze, rage, tripple, nuclear, bag, laser, airstrike, bomb, randomdrop, empty;
	public GameObject tile;
	public GameObject tutorial;
	
	public GameObject ui_canvas;
	
	private GameObject new_tile;

	/// <summary>
	/// Indexed [x, y] with x 0–14 and y 0–4, matching the world position each tile is placed at.
	/// </summary>
	public static GameObject[,] tiles;
	public static string[,] tile_values;

	public static GameObject[] next_tiles;
	public static string[] next_tile_values;

	public GameObject[] players;
	public GameObject[] environments;
	
	public Color[] colors;
	
	/// <summary>
	/// Counts rounds since the last health weight drop, and only while health_value is above 1.
	/// </summary>
	private int round_counter;
	
	/// <summary>
	/// effect_chance and effect_names are parallel arrays, so their orders must match for the pool
	/// build in Start to pair each weight with its name.
	/// </summary>
	private int[] effect_chance;
	private string[] effects;
	private string[] effect_names;
	/// <summary>
	/// Inspector weights, each the number of copies of its effect in the pool. A weight of 0 leaves
	/// that effect out entirely.
	/// </summary>
	public int health_value;
	public int teleport_value;
	public int mine_value;
	public int invisibility_value;
	public int debonus_value;
	public int shield_value;
	public int freeze_value;
	public int rage_value;
	public int tripple_value;
	public int nuclear_value;
	public int bag_value;
	public int laser_value;
	public int airstrike_value;
	public int bomb_value;
	public int randomdrop_value;
	public int empty_value;
	
	void Start()
	{
		choose_next_move = false;
		// A match left during the move phase would otherwise start with every fighter moving.
		wait_position_change = false;
		game_ended = false;
		StartCoroutine(PauseGame());

		tiles = new GameObject[15,5];
		tile_values = new string[15,5];

		next_tiles = new GameObject[15];
		next_tile_values = new string[15];

		int counter = 0;
		int index = 0;
		// The pool's length is the sum of all weights, so each effect is drawn with a chance of
		// its weight over that sum.
		effect_chance = new int[]{health_value, teleport_value, mine_value, invisibility_value, debonus_value, shield_value, freeze_value, rage_value, tripple_value, nuclear_value, bag_value, laser_value, airstrike_value, bomb_value, randomdrop_value, empty_value};
		effect_names = new string[]{"health", "teleport", "mine", "invisibility", "debonus", "shield", "freeze", "rage", "tripple", "nuclear", "bag", "laser", "airstrike", "bomb", "randomdrop", "empty"};
		int total = 0;
		foreach(int i in effect_chance)
			total = total + i;
		effects = new string[total];

		// When counter reaches the current weight, index advances and i-- retries the same slot.
		// Example: weights health 2, teleport 1, empty 1 with all others 0 give [health, health,
		// teleport, empty], and the zero weights are passed over without filling a slot.
		for(int i = 0; i < total; i++)
		{
			if(counter < effect_chance[index])
			{
				effects[i] = effect_names[index];
				counter++;
			}
			else
			{
				index++;
				i--;
				counter = 0;
			}
		}
		
		//Create battle field tiles
				
		for(int y = 0; y < 5; y++)
		{
			for(int x = 0; x < 15; x++)
			{
				// Tiles sit at world (x, 0, y), so a fighter's rounded x and z index tile_values
				// directly.
				new_tile = Instantiate(tile, new Vector3(x,0,y), Quaternion.identity) as GameObject;
				new_tile.transform.parent = gameObject.transform;
				tiles[x,y] = new_tile;
				// The three rows nearest y 0 start empty, and only rows 3 and 4 get random
				// effects.
				if(y < 3)
					 tile_values[x,y] = "empty";
				else
					tile_values[x,y] = effects[Random.Range(0, effects.Length)];
			}
		}

		for(int x = 0; x < 15; x++)
		{
			// The preview row sits at z 6, one unit past the board's top row.
			new_tile = Instantiate(tile, new Vector3(x,0,6), Quaternion.identity) as GameObject;
			new_tile.transform.parent = gameObject.transform;
			next_tiles[x] = new_tile;
			next_tile_values[x] = effects[Random.Range(0, effects.Length)];
		}

		players_left = 4;

		// selected_user is 1-based, so subtracting 1 gives the index into players and colors.
		players[SelectedOfflineUser.selected_user-1].transform.GetChild(2).gameObject.SetActive(true);
		players[SelectedOfflineUser.selected_user-1].transform.GetChild(2).transform.GetChild(1).GetComponent<SpriteRenderer>().color = colors[SelectedOfflineUser.selected_user-1];

		StartCoroutine(ShuffleTiles());
	}

	IEnumerator ShuffleTiles()
	{
		// Tints the round prompt text with the selected player's color.
		ui_canvas.transform.GetChild(3).transform.GetChild(0).GetComponent<Text>().color = colors[SelectedOfflineUser.selected_user-1];
		// Shows the prompt only with the tutorial preference on and the selected player not
		// frozen. ChangePosition hides it again.
		if(PlayerPrefs.GetInt("Tutorial") == 1 && players[SelectedOfflineUser.selected_user-1].GetComponent<PerkManager>().freeze <= 0)
		{
			ui_canvas.transform.GetChild(3).gameObject.SetActive(true);
		}

		// Every second round the health weight drops by one, but never below 1. The pool built in
		// Start begins with the health entries, so one is dropped from its front.
		if(health_value > 1)
		{
			round_counter++;
			if(round_counter == 2)
			{
				round_counter = 0;
				health_value--;
				effects = new List<string>(effects).GetRange(1, effects.Length - 1).ToArray();
			}
		}

		// With the Tutorial preference at 0, PauseGame sets Time.timeScale to 0. WaitForSeconds
		// runs on scaled time, so the waits below don't advance while the scale stays 0.
		StartCoroutine(PauseGame());

		// Shifts the rows down and moves the preview row onto row 4 before the sprites are
		// redrawn.
		UpdateTiles();
		
		GenerateNextTiles();

		UpdateBoardSprites();

		PlayerPlacementManager.ResetPlayerArray();

		wait_powerup_execution = false;

		// EnemyAI calls NextPosition on every physics step while this is true. Its target is
		// rerolled until the window closes, and the last pick stands.
		choose_next_move = true;
		// Matches the five-second wait below.
		TheTimer.targetTime = 5f;

		yield return new WaitForSeconds(0.5f);

		StartCoroutine(PauseGame());

		yield return new WaitForSeconds(5f);

		choose_next_move = false;
		StartCoroutine(ChangePosition());
	}

	IEnumerator ChangePosition()
	{
		// Hides the prompt shown in ShuffleTiles and shows canvas child 0 for the move phase.
		ui_canvas.transform.GetChild(3).gameObject.SetActive(false);
		ui_canvas.transform.GetChild(0).gameObject.SetActive(true);

		// A value of 0 for this preference means sound effects play.
		if(PlayerPrefs.GetInt("Sound fx state") == 0)
		{
			gameObject.GetComponent<PowerUpManager>().sound_fx[3].Play();
		}

		// EnemyAI moves toward its chosen tile only while this flag is true, so the one-second
		// wait is the whole movement phase.
		wait_position_change = true;
		yield return new WaitForSeconds(1f);
		StartCoroutine(PauseGame());
		wait_position_change = false;

		// The move phase ends here and control passes to the fight logic.
		gameObject.GetComponent<PlayerPlacementManager>().FightLogic();
	}

	public void PositionsChecked()
	{
		StartCoroutine(ExecutePowerups());
	}

	/// <summary>
	/// The flag is cleared again at the start of the next ShuffleTiles.
	/// </summary>
	IEnumerator ExecutePowerups()
	{
		wait_powerup_execution = true;

		gameObject.GetComponent<PowerUpManager>().StartExecuting();

		yield return null;
	}

	public void GenerateNextTiles()
	{
		for(int i = 0; i < 15; i++)
		{
			next_tile_values[i] = effects[Random.Range(0, effects.Length)];
		}
	}

	/// <summary>
	/// Perks wear down for every player, even when no new round is started because one player or
	/// none is left.
	/// </summary>
	public void StartNextRound()
	{
		if(players_left > 1)
			StartCoroutine(ShuffleTiles());
		foreach(GameObject player in players)
			player.GetComponent<PerkManager>().DecreasePerks();
	}

	/// <summary>
	/// Ascending order matters, because each row reads the row above before that row is
	/// overwritten. Example: rows A, B, C, D, E with preview P become B, C, D, E, P, and A is
	/// dropped.
	/// </summary>
	public void UpdateTiles()
	{
		for(int i = 0; i < 4; i++)
		{
			for(int x = 0; x < 15; x++)
				tile_values[x,i] = tile_values[x,i+1];
		}
		for(int x = 0; x < 15; x++)
			tile_values[x,4] = next_tile_values[x];

		GenerateNextTiles();
	}

	/// <summary>
	/// Board tiles use alpha 200 and preview tiles alpha 100. Mines and empty tiles get
	/// near-transparent black (30 on the board, 15 in the preview), so both look alike to players.
	/// </summary>
	public void UpdateBoardSprites()
	{
		for(int y = 0; y < 5; y++)
		{
			for(int x = 0; x < 15; x++)
			{
				if(tile_values[x,y] == "teleport")
					SetEffect(tiles[x,y], new Color32(255,175,103,200), teleport);
				else if(tile_values[x,y] == "health")
					SetEffect(tiles[x,y], new Color32(213,255,68,200), health);
				else if(tile_values[x,y] == "invisibility")
					SetEffect(tiles[x,y], new Color32(163,223,255,200), invisibility);
				else if(tile_values[x,y] == "debonus")
					SetEffect(tiles[x,y], new Color32(163,223,255,200), debonus);
				else if(tile_values[x,y] == "shield")
					SetEffect(tiles[x,y], new Color32(163,223,255,200), shield);
				else if(tile_values[x,y] == "freeze")
					SetEffect(tiles[x,y], new Color32(163,223,255,200), freeze);
				else if(tile_values[x,y] == "rage")
					SetEffect(tiles[x,y], new Color32(163,223,255,200), rage);
				else if(tile_values[x,y] == "tripple")
					SetEffect(tiles[x,y], new Color32(163,223,255,200), tripple);
				else if(tile_values[x,y] == "bag")
					SetEffect(tiles[x,y], new Color32(255,255,255,200), bag);
				else if(tile_values[x,y] == "nuclear")
					SetEffect(tiles[x,y], new Color32(255,255,255,200), nuclear);
				else if(tile_values[x,y] == "laser")
					SetEffect(tiles[x,y], new Color32(255,255,255,200), laser);
				else if(tile_values[x,y] == "airstrike")
					SetEffect(tiles[x,y], new Color32(255,255,255,200), airstrike);
				else if(tile_values[x,y] == "bomb")
					SetEffect(tiles[x,y], new Color32(255,255,255,200), bomb);
				else if(tile_values[x,y] == "randomdrop")
					SetEffect(tiles[x,y], new Color32(255,255,255,200), randomdrop);
				else if(tile_values[x,y] == "mine")
					SetEffect(tiles[x,y], new Color32(0,0,0,30), mine);
				else
					SetEffect(tiles[x,y], new Color32(0,0,0,30), empty);
			}
		}

		for(int x = 0; x < 15; x++)
		{
			if(next_tile_values[x] == "teleport")
				SetEffect(next_tiles[x], new Color32(255,175,103,100), teleport);
			else if(next_tile_values[x] == "health")
				SetEffect(next_tiles[x], new Color32(213,255,68,100), health);
			else if(next_tile_values[x] == "invisibility")
				SetEffect(next_tiles[x], new Color32(163,223,255,100), invisibility);
			else if(next_tile_values[x] == "debonus")
				SetEffect(next_tiles[x], new Color32(163,223,255,100), debonus);
			else if(next_tile_values[x] == "shield")
				SetEffect(next_tiles[x], new Color32(163,223,255,100), shield);
			else if(next_tile_values[x] == "freeze")
				SetEffect(next_tiles[x], new Color32(163,223,255,100), freeze);
			else if(next_tile_values[x] == "rage")
				SetEffect(next_tiles[x], new Color32(163,223,255,100), rage);
			else if(next_tile_values[x] == "tripple")
				SetEffect(next_tiles[x], new Color32(163,223,255,100), tripple);
			else if(next_tile_values[x] == "bag")
				SetEffect(next_tiles[x], new Color32(255,255,255,100), bag);
			else if(next_tile_values[x] == "nuclear")
				SetEffect(next_tiles[x], new Color32(255,255,255,100), nuclear);
			else if(next_tile_values[x] == "laser")
				SetEffect(next_tiles[x], new Color32(255,255,255,100), laser);
			else if(next_tile_values[x] == "airstrike")
				SetEffect(next_tiles[x], new Color32(255,255,255,100), airstrike);
			else if(next_tile_values[x] == "bomb")
				SetEffect(next_tiles[x], new Color32(255,255,255,100), bomb);
			else if(next_tile_values[x] == "randomdrop")
				SetEffect(next_tiles[x], new Color32(255,255,255,100), randomdrop);
			else if(next_tile_values[x] == "mine")
				SetEffect(next_tiles[x], new Color32(0,0,0,15), mine);
			else
				SetEffect(next_tiles[x], new Color32(0,0,0,15), empty);
		}
	}

	/// <summary>
	/// Each tile's third child holds the SpriteRenderer that shows its effect.
	/// </summary>
	void SetEffect(GameObject obj, Color32 color, Sprite sprite)
	{
			obj.transform.GetChild(2).GetComponent<SpriteRenderer>().color = color;
			obj.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = sprite;
	}

	/// <summary>
	/// Its only effect is to set Time.timeScale to 0 when the Tutorial preference is 0; the yield
	/// ends the coroutine.
	/// </summary>
	IEnumerator PauseGame()
	{
		if(PlayerPrefs.GetInt("Tutorial") == 0)
		{
			Time.timeScale = 0;
			yield return null;
		}
	}
}
