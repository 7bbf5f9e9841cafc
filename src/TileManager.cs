/*
 * Drives one board tile: each frame it checks whether the tile lies within the selected user's
 * jump range and shows or hides its highlight children, and touch handlers let the player pick it
 * as the next move and show its effect in a shared info panel. Shared static arrays hold the four
 * player objects and their colours, and every tile reads player position and turn state from
 * PlayerManager and BattleFieldManager. Picking a tile clears the selection on every tile of the
 * 15 by 5 grid before marking this one, then writes the target into PlayerManager.new_x_position
 * and new_z_position. Releasing or leaving the touch puts the panel back and restores the time
 * scale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;



public class TileManager : MonoBehaviour
{
    //Variables
    GameObject player;
    /// <summary>
    /// Set to true only by OnTouchStay on the touched tile, after all tiles are cleared, and set
    /// back to false in Update whenever BattleFieldManager.choose_next_move is false; Update shows
    /// child 4 while it is true.
    /// </summary>
    bool selected;
    /// <summary>
    /// Recomputed in each Update as 2 plus the selected user's PerkManager.extra_length, so the
    /// touch handlers use the value from the latest frame; with extra_length 1 it is 3.
    /// </summary>
    int jump_length;
    /// <summary>
    /// Static and shared by every tile; Start fills indices 1 to 4 only, so
    /// SelectedOfflineUser.selected_user, which indexes this array, must be 1 to 4. Each tile's
    /// Start writes the same values again.
    /// </summary>
    public static Color32[] colors = new Color32[5];
    /// <summary>
    /// Index 0 is left null; slots 1 to 4 are found by object name in Start, and OnTouchStay loops
    /// over exactly those four.
    /// </summary>
    public static GameObject[] players = new GameObject[5];
    GameObject tile_info;
    GameObject fade1, fade2, move_canvas;
    /// <summary>
    /// OnTouchExit plays clicks[1], so this array needs at least two entries.
    /// </summary>
    public AudioSource[] clicks;

    void Start()
    {
        // The info panel whose children 0, 1 and 3 are swapped by TileInfo, OnTouchExit and
        // OnTouchUp.
        tile_info = GameObject.Find("UI canvas");
        players[1] = GameObject.Find("Player Red");
        players[2] = GameObject.Find("Player Blue");
        players[3] = GameObject.Find("Player Green");
        players[4] = GameObject.Find("Player Yellow");
        colors[1] = new Color32(231, 118, 119, 255);
        colors[2] = new Color32(134, 164, 207, 255);
        colors[3] = new Color32(113, 175, 144, 255);
        colors[4] = new Color32(241, 177, 119, 255);
        
    }

    void Update()
    {
        // Tints child 4, shown on the selected tile, and child 6, shown on reachable tiles, with
        // the current user's colour every frame, so both follow turn changes.
        transform.GetChild(4).GetComponent<SpriteRenderer>().color = colors[SelectedOfflineUser.selected_user];
        transform.GetChild(6).GetComponent<SpriteRenderer>().color = colors[SelectedOfflineUser.selected_user];
        jump_length = 2 + players[SelectedOfflineUser.selected_user].GetComponent<PerkManager>().extra_length;
        // A frozen current user skips the whole block, so the markers keep whatever state they had
        // when the freeze began.
        if (players[SelectedOfflineUser.selected_user].GetComponent<PerkManager>().freeze <= 0)
        {
            if (PlayerManager.alive == true)
                {
                // Outside move selection the selection is dropped, child 1 is hidden, and the
                // indicator clip is stopped and then played, which starts it from the beginning on
                // each frame this branch runs.
                if (BattleFieldManager.choose_next_move == false)
                {
                    selected = false;
                    transform.GetChild(1).gameObject.SetActive(false);
                    transform.GetChild(0).gameObject.GetComponent<Animation>().Stop("Tile indicator");
                    transform.GetChild(0).gameObject.GetComponent<Animation>().Play("Tile indicator");
                }
                    // The four nested checks accept a square around the player: rounded x and z
                    // must each be within jump_length of PlayerManager.x_position and z_position.
                    // With the player at (3, 2) and jump_length 2, x from 1 to 5 and z from 0 to 4
                    // pass, diagonals included. Each failing check hides children 0 and 6.
                    if (Mathf.RoundToInt(transform.position.x) <= PlayerManager.x_position + jump_length)
                    {
                        if (Mathf.RoundToInt(transform.position.x) >= PlayerManager.x_position - jump_length)
                        {
                            if (Mathf.RoundToInt(transform.position.z) <= PlayerManager.z_position + jump_length)
                            {
                                if (Mathf.RoundToInt(transform.position.z) >= PlayerManager.z_position - jump_length)
                                {
                                    // Besides being in range, the tile's z must be below 5 and a
                                    // move must be awaited before the indicator and the reach
                                    // marker are shown.
                                    if (Mathf.RoundToInt(transform.position.z) < 5 && BattleFieldManager.choose_next_move == true)
                                    {
                                        transform.GetChild(0).gameObject.SetActive(true); 
                                        transform.GetChild(6).gameObject.SetActive(true);
                                    }
                                    else {
                                        transform.GetChild(0).gameObject.SetActive(false);
                                        transform.GetChild(6).gameObject.SetActive(false);
                                    }
                                }
                                else {
                                    transform.GetChild(0).gameObject.SetActive(false);
                                    transform.GetChild(6).gameObject.SetActive(false);
                                }
                            }
                            else {
                                transform.GetChild(0).gameObject.SetActive(false);
                                transform.GetChild(6).gameObject.SetActive(false);
                            }
                        }
                        else {
                            transform.GetChild(0).gameObject.SetActive(false);
                            transform.GetChild(6).gameObject.SetActive(false);
                        }
                    }
                    else {
                        transform.GetChild(0).gameObject.SetActive(false);
                        transform.GetChild(6).gameObject.SetActive(false);
                    }
                if (selected == true)
                    {
                        transform.GetChild(4).gameObject.SetActive(true);
                    }
                    else {
                        transform.GetChild(4).gameObject.SetActive(false);
                    }
                }
            else
            {
                
                    // When the player is dead only the reach marker is hidden; children 0 and 4
                    // are left as they were.
                    transform.GetChild(6).gameObject.SetActive(false);
                
            }
        }
    }
    /// <summary>
    /// Runs the picking logic while a touch rests on this tile; repeated calls on the same tile
    /// clear and set the same selection again.
    /// </summary>
    void OnTouchStay()
    {
        // During the tutorial, holding a highlighted tile slows time to a quarter, unless the game
        // is paused. OnTouchExit and OnTouchUp restore it to 1.
        if (transform.GetChild(6).gameObject.activeSelf == true && PlayerPrefs.GetInt("Tutorial") == 1 && Time.timeScale != 0)
        {
            Time.timeScale = 0.25f;
        }
        // Picking needs a living, unfrozen current user, a running game (timeScale 0 counts as
        // paused) and BattleFieldManager.choose_next_move set.
        if (PlayerManager.alive == true && players[SelectedOfflineUser.selected_user].GetComponent<PerkManager>().freeze <= 0 && Time.timeScale != 0 && BattleFieldManager.choose_next_move==true) 
        {
            // A tile occupied by a frozen player can't be picked. Positions are compared as exact
            // floats, not rounded like the range checks, so a player matches only when standing
            // exactly on the tile's coordinates.
            for (int player_number = 1; player_number < 5; player_number++)
            {
                if (players[player_number].transform.position.x == transform.position.x)
                {
                    if (players[player_number].transform.position.z == transform.position.z)
                    {
                        if (players[player_number].GetComponent<PerkManager>().freeze > 0)
                        {
                            Debug.Log("Cant go there!");
                            return;
                        }
                    }
                }
            }
                // Same square range test and z below 5 as in Update, using jump_length from the
                // last frame.
                if (Mathf.RoundToInt(transform.position.x) <= PlayerManager.x_position + jump_length)
                {
                    if (Mathf.RoundToInt(transform.position.x) >= PlayerManager.x_position - jump_length)
                    {
                        if (Mathf.RoundToInt(transform.position.z) <= PlayerManager.z_position + jump_length)
                        {
                            if (Mathf.RoundToInt(transform.position.z) >= PlayerManager.z_position - jump_length)
                            {
                                if (Mathf.RoundToInt(transform.position.z) < 5)
                                {
                                    // Clears the flag and hides children 4 and 1 on all 75 tiles,
                                    // with i as x from 0 to 14 and j as z from 0 to 4, so once
                                    // this tile sets its own flag it is the only selected one.
                                    for (int j = 0; j <5; j ++)
                                    {
                                        for (int i = 0; i < 15; i++)
                                        {
                                            BattleFieldManager.tiles[i, j].GetComponent<TileManager>().selected = false;
                                            BattleFieldManager.tiles[i,j].transform.GetChild(4).gameObject.SetActive(false);
                                            BattleFieldManager.tiles[i,j].transform.GetChild(1).gameObject.SetActive(false);
                                        }
                                    }
                                    selected = true;
                                    // The unrounded tile position is stored as the move target.
                                    PlayerManager.new_x_position = transform.position.x;
                                    PlayerManager.new_z_position = transform.position.z;
                                // tile_values is indexed by the rounded x and z; each known effect
                                // name shows its own title, description and tint in the panel, and
                                // a value that matches none leaves the panel unchanged.
                                if (BattleFieldManager.tile_values[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] == "teleport") {
                                    TileInfo("GETAWAY", "TELEPORT TO RANDOM TILE AND ACTIVATE IT", new Color32(223, 157, 92, 255));
                                }
                                else if (BattleFieldManager.tile_values[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] == "health")
                                {
                                    TileInfo("LIFE FORCE", "REGAIN 25-50 HEALTH POINTS", new Color32(121, 176, 138, 255));
                                }
                                else if (BattleFieldManager.tile_values[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] == "invisibility")
                                {
                                    TileInfo("INVISIBILTY", "MAKE YOURSELF INVISIBLE FOR 2 ROUNDS", new Color32(130, 152, 181, 255));
                                }
                                else if (BattleFieldManager.tile_values[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] == "debonus")
                                {
                                    TileInfo("CLEAN SLATE", "TAKE AWAY ALL PERKS FORM ALL ENEMIES", new Color32(130, 152, 181, 255));
                                }
                                else if (BattleFieldManager.tile_values[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] == "shield")
                                {
                                    TileInfo("DIVINE PROTECTION", "PROTECT YOURSELF FROM ANY DAMAGE FOR 3 ROUNDS", new Color32(130, 152, 181, 255));
                                }
                                else if (BattleFieldManager.tile_values[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] == "freeze")
                                {
                                    TileInfo("FROSTBITE", "FREEZE RANDOM ENEMY OR ALL ENEMIES", new Color32(130, 152, 181, 255));
                                }
                                else if (BattleFieldManager.tile_values[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] == "rage")
                                {
                                    TileInfo("DOUBLE POWER", "DOUBLE DAMAGE FOR 2 ROUNDS", new Color32(130, 152, 181, 255));
                                }
                                else if (BattleFieldManager.tile_values[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] == "tripple")
                                {
                                    TileInfo("BERSERK", "INCREASE YOUR MOVEMENT RANGE TO ONE EXTRA TILE FOR 5 ROUNDS", new Color32(130, 152, 181, 255));
                                }
                                else if (BattleFieldManager.tile_values[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] == "bag")
                                {
                                    TileInfo("SLAP", "DO 15HP DAMAGE IN ONE TILE RADIUS", new Color32(150, 150, 150, 255));
                                }
                                else if (BattleFieldManager.tile_values[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] == "nuclear")
                                {
                                    TileInfo("DOOMSDAY", "DO 30HP DAMAGE IN ALL GAME FIELD", new Color32(150, 150, 150, 255));
                                }
                                else if (BattleFieldManager.tile_values[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] == "laser")
                                {
                                    TileInfo("COMBUSTION", "DO 30HP DAMAGE IN HORIZONTAL AND VERTICAL LANES", new Color32(150, 150, 150, 255));
                                }
                                else if (BattleFieldManager.tile_values[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] == "airstrike")
                                {
                                    TileInfo("RAIN OF DOOM", "DO 40HP DAMAGE IN TEN RANDOM TILES", new Color32(150, 150, 150, 255));
                                }
                                else if (BattleFieldManager.tile_values[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] == "bomb")
                                {
                                    TileInfo("HEATWAVE", "DO 30HP, 20HP AND 10HP DAMAGE CORESPONDING THE RANGE", new Color32(150, 150, 150, 255));
                                }
                                else if (BattleFieldManager.tile_values[Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)] == "randomdrop")
                                {
                                    TileInfo("HADOUKEN", "DO 25-50HP DAMAGE TO ONE RANDOM ENEMY", new Color32(150, 150, 150, 255));
                                }
                            }
                        }
                    }
                }
            }
        }          

    }
    /// <summary>
    /// Switches the panel to its effect view: hides children 0 and 3, shows child 1, gives child
    /// 1's image this tile's child 2 sprite tinted with eff_color, and fills its two texts with the
    /// title and description.
    /// </summary>
    void TileInfo(string effect, string description, Color32 eff_color) {
        tile_info.transform.GetChild(0).gameObject.SetActive(false);
        tile_info.transform.GetChild(1).gameObject.SetActive(true);
        tile_info.transform.GetChild(3).gameObject.SetActive(false);
        tile_info.transform.GetChild(1).transform.GetChild(0).GetComponent<Image>().overrideSprite = transform.GetChild(2).GetComponent<SpriteRenderer>().sprite;
        tile_info.transform.GetChild(1).transform.GetChild(0).GetComponent<Image>().color = eff_color;
        tile_info.transform.GetChild(1).transform.GetChild(1).GetComponent<Text>().text = effect;
        tile_info.transform.GetChild(1).transform.GetChild(2).GetComponent<Text>().text = description;
    }
    /// <summary>
    /// On leaving the tile, normal speed returns if the "Tutorial" pref is 1 and the game isn't
    /// paused; then, unless paused, the panel swaps back from the effect view to child 0.
    /// </summary>
    void OnTouchExit() {
        if (PlayerPrefs.GetInt("Tutorial") == 1 && Time.timeScale != 0)
        {
            Time.timeScale = 1f;
        }
        if (Time.timeScale != 0)
        {
            tile_info.transform.GetChild(1).gameObject.SetActive(false);
            tile_info.transform.GetChild(0).gameObject.SetActive(true);
            tile_info.transform.GetChild(3).gameObject.SetActive(false);
            // The click sound plays only when leaving a tile the user could pick, under the same
            // freeze, life, turn and range conditions as Update, and only while the "Sound fx
            // state" pref is 0.
            if (players[SelectedOfflineUser.selected_user].GetComponent<PerkManager>().freeze <= 0)
            {
                if (PlayerManager.alive == true && BattleFieldManager.choose_next_move == true)
                {
                    if (Mathf.RoundToInt(transform.position.x) <= PlayerManager.x_position + jump_length)
                    {
                        if (Mathf.RoundToInt(transform.position.x) >= PlayerManager.x_position - jump_length)
                        {
                            if (Mathf.RoundToInt(transform.position.z) <= PlayerManager.z_position + jump_length)
                            {
                                if (Mathf.RoundToInt(transform.position.z) >= PlayerManager.z_position - jump_length)
                                {
                                    if (Mathf.RoundToInt(transform.position.z) < 5 && BattleFieldManager.choose_next_move == true)
                                    {
                                        if (PlayerPrefs.GetInt("Sound fx state") == 0)
                                        {
                                            clicks[1].Play();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same reset as OnTouchExit without the click; while paused, neither the time scale nor the
    /// panel changes.
    /// </summary>
    void OnTouchUp()
    {
        if (PlayerPrefs.GetInt("Tutorial") == 1 && Time.timeScale != 0)
        {
            Time.timeScale = 1f;
        }
        if (Time.timeScale != 0)
        {
            tile_info.transform.GetChild(1).gameObject.SetActive(false);
            tile_info.transform.GetChild(0).gameObject.SetActive(true);
            tile_info.transform.GetChild(3).gameObject.SetActive(false);
        }
    }


}
