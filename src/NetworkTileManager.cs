/*
 * Drives one tile of a networked board. Each frame it reads shared static move state from
 * NetworkLogic and shows or hides child objects to mark the tiles the local player can reach.
 * Touch callbacks select a reachable tile as the next move and describe that tile's effect. Reach
 * is a square of half-width myRange around myColumn and myRow, limited to rows below 5, and
 * Update, OnTouchStay and OnTouchExit all test it the same way. The choice is kept in each tile's
 * selected flag and in NetworkLogic.myNextRow and myNextColumn, and the description goes into
 * panels under the object found by name in Start.
 */
using UnityEngine; 
using UnityEngine.UI;

public class NetworkTileManager : MonoBehaviour
{
    /// <summary>
    /// OnTouchStay sets this on the touched tile after clearing it on every tile in the grid, and
    /// Update turns it into the visibility of child 4 while a move is being chosen.
    /// </summary>
    public bool selected;
    public static int nextRow;
    public static int nextColumn;
    GameObject tile_info;
    /// <summary>
    /// Indexed by player number 1 to 4, as NetworkLogic.myNr is used. Index 0 is never assigned and
    /// stays the default transparent black. The array is static, so every tile's Start rewrites the
    /// same four entries.
    /// </summary>
    public static Color32[] colors = new Color32[5];

    public AudioSource[] clicks;

    void Start()
    {
        // If no object is named UI canvas, tile_info stays null, and TileInfo, OnTouchExit and
        // OnTouchUp will throw.
        tile_info = GameObject.Find("UI canvas");
        colors[1] = new Color32(231, 118, 119, 255);
        colors[2] = new Color32(134, 164, 207, 255);
        colors[3] = new Color32(113, 175, 144, 255);
        colors[4] = new Color32(241, 177, 119, 255);
    }

    void Update()
    {
        // There are three display states. When no move is being chosen, children 0, 4 and 6 are
        // hidden. When the player is dead or frozen, only child 6 is hidden. Otherwise the
        // reachable area is drawn.
        if (NetworkLogic.choose_next_move)
        {
            if (NetworkLogic.myAlive && !NetworkLogic.myFrozen)
            {
                // Keeps child 5 in the local player's colour but with alpha 0, so it stays
                // invisible.
                transform.GetChild(5).GetComponent<SpriteRenderer>().color = new Color32(colors[NetworkLogic.myNr].r, colors[NetworkLogic.myNr].g, colors[NetworkLogic.myNr].b, 0);
                // Square reach test on rounded coordinates. With myColumn 3, myRow 2 and myRange
                // 1, tiles with x from 2 to 4 and z from 1 to 3 pass.
                if (Mathf.RoundToInt(transform.position.x) <= NetworkLogic.myColumn + NetworkLogic.myRange && Mathf.RoundToInt(transform.position.x) >= NetworkLogic.myColumn - NetworkLogic.myRange && Mathf.RoundToInt(transform.position.z) <= NetworkLogic.myRow + NetworkLogic.myRange && Mathf.RoundToInt(transform.position.z) >= NetworkLogic.myRow - NetworkLogic.myRange)
                {
                    // Rows at z 5 or above are never offered, which matches the 5 rows walked by
                    // the reset loop in OnTouchStay.
                    if (Mathf.RoundToInt(transform.position.z) < 5)
                    {
                        transform.GetChild(4).GetComponent<SpriteRenderer>().color = colors[NetworkLogic.myNr];
                        transform.GetChild(6).GetComponent<SpriteRenderer>().color = colors[NetworkLogic.myNr];
                        transform.GetChild(0).gameObject.SetActive(true);
                        transform.GetChild(6).gameObject.SetActive(true);
                    }
                    else
                    {
                        transform.GetChild(0).gameObject.SetActive(false);
                        transform.GetChild(6).gameObject.SetActive(false);
                    }
                }
                else
                {
                    transform.GetChild(0).gameObject.SetActive(false);
                    transform.GetChild(6).gameObject.SetActive(false);
                }
                if (NetworkLogic.myExtraRange)
                {
                    // Matches any tile whose column or row equals one of the four boundary values.
                    // With myColumn 3 and myRange 1, every tile in column 2 or 4 matches, not only
                    // the tiles on the square. Only colours change here, after the tint above, so
                    // reachable boundary tiles end up white.
                    if (Mathf.RoundToInt(transform.position.x) == NetworkLogic.myColumn + NetworkLogic.myRange || Mathf.RoundToInt(transform.position.x) == NetworkLogic.myColumn - NetworkLogic.myRange || Mathf.RoundToInt(transform.position.z) == NetworkLogic.myRow + NetworkLogic.myRange || Mathf.RoundToInt(transform.position.z) == NetworkLogic.myRow - NetworkLogic.myRange)
                    {
                        if (Mathf.RoundToInt(transform.position.z) < 5)
                        {
                            transform.GetChild(4).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                            transform.GetChild(6).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                        }
                    }
                }
                // Runs every frame, so child 4 follows the selected flag as soon as OnTouchStay
                // changes it.
                if (selected)
                {
                    transform.GetChild(4).gameObject.SetActive(true);
                }
                else
                {
                    transform.GetChild(4).gameObject.SetActive(false);
                }
            }
            else
            {
                transform.GetChild(6).gameObject.SetActive(false);
            }
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(6).gameObject.SetActive(false);
            transform.GetChild(4).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called by name. It repeats Update's guard and reach test, so a touch can only pick a tile
    /// that Update is highlighting.
    /// </summary>
    void OnTouchStay()
    {
        if (NetworkLogic.choose_next_move && NetworkLogic.myAlive && !NetworkLogic.myFrozen)
        {
            NetworkLogic manager = transform.parent.GetComponent<NetworkLogic>();
            // Checks players 1 to 4 only. Positions are compared as raw floats, so a frozen player
            // (counter above 0) standing exactly on this tile makes it unselectable.
            for (int i = 1; i < 5; i++)
            {
                if (manager.players[i].transform.position.x == transform.position.x)
                {
                    if (manager.players[i].transform.position.z == transform.position.z)
                    {
                        if (NetworkPerkManager.players_frozen[i] > 0)
                        {
                            Debug.Log("Cant go there!");
                            return;
                        }
                    }
                }
            }
            if (Mathf.RoundToInt(transform.position.x) <= NetworkLogic.myColumn + NetworkLogic.myRange && Mathf.RoundToInt(transform.position.x) >= NetworkLogic.myColumn - NetworkLogic.myRange && Mathf.RoundToInt(transform.position.z) <= NetworkLogic.myRow + NetworkLogic.myRange && Mathf.RoundToInt(transform.position.z) >= NetworkLogic.myRow - NetworkLogic.myRange)
            {
                if (Mathf.RoundToInt(transform.position.z) < 5)
                {
                    // Clears selection and hides child 1 on all 75 tiles before this one is
                    // marked, so at most one tile stays selected.
                    for (int i = 0; i < 5; i++)
                    {
                        for (int j = 0; j < 15; j++)
                        {
                            NetworkLogic.tiles[j, i].GetComponent<NetworkTileManager>().selected = false;
                            NetworkLogic.tiles[j, i].transform.GetChild(4).gameObject.SetActive(false);
                            NetworkLogic.tiles[j, i].transform.GetChild(1).gameObject.SetActive(false);
                        }
                    }
                    selected = true;
                    // Stores the choice as integers from the rounded position, with z as row and x
                    // as column, as in the reach test.
                    NetworkLogic.myNextRow = Mathf.RoundToInt(transform.position.z);
                    NetworkLogic.myNextColumn = Mathf.RoundToInt(transform.position.x);
                    // The effect is identified by the name of child 2's sprite. A name that
                    // matches none of the cases below leaves the info panel unchanged.
                    string sprite = transform.GetChild(2).GetComponent<SpriteRenderer>().sprite.name;
                    if (sprite == "Teleport")
                    {
                        TileInfo("GETAWAY", "TELEPORT TO RANDOM TILE AND ACTIVATE IT", new Color32(223, 157, 92, 255));
                    }
                    if (sprite == "Health")
                    {
                        TileInfo("LIFE FORCE", "REGAIN RANDOM AMOUNT OF HEALTH POINTS", new Color32(121, 176, 138, 255));
                    }
                    if (sprite == "Perk_Invisibility")
                    {
                        TileInfo("INVISIBILTY", "MAKE YOURSELF INVISIBLE FOR 2 ROUNDS", new Color32(130, 152, 181, 255));
                    }
                    else if (sprite == "Perk_Debonus")
                    {
                        TileInfo("CLEAN SLATE", "TAKE AWAY ALL PERKS FORM ALL ENEMIES", new Color32(130, 152, 181, 255));
                    }
                    else if (sprite == "Perk_Shield")
                    {
                        TileInfo("DIVINE PROTECTION", "PROTECT YOURSELF FROM ANY DAMAGE FOR 3 ROUNDS", new Color32(130, 152, 181, 255));
                    }
                    else if (sprite == "Perk_Rage")
                    {
                        TileInfo("DOUBLE POWER", "DOUBLE DAMAGE FOR 2 ROUNDS", new Color32(130, 152, 181, 255));
                    }
                    else if (sprite == "Perk_TrippleJump")
                    {
                        TileInfo("BERSERK", "INCREASE YOUR MOVEMENT RANGE TO ONE EXTRA TILE FOR 5 ROUNDS", new Color32(130, 152, 181, 255));
                    }
                    // With myFreezeHint set, the two freeze perks get separate texts. Without it,
                    // Perk_Freeze gets a combined text and Perk_Freeze_One shows nothing.
                    if (NetworkLogic.myFreezeHint)
                    {
                        if (sprite == "Perk_Freeze")
                        {
                            TileInfo("FROSTBITE (ALL)", "FREEZE ALL ENEMIES", new Color32(130, 152, 181, 255));
                        }
                        else if (sprite == "Perk_Freeze_One")
                        {
                            TileInfo("FROSTBITE (RANDOM)", "FREEZE ONE RANDOM ENEMY", new Color32(130, 152, 181, 255));
                        }
                    }
                    else
                    {
                        if (sprite == "Perk_Freeze")
                        {
                            TileInfo("FROSTBITE", "FREEZE ONE RANDOM OR ALL ENEMIES", new Color32(130, 152, 181, 255));
                        }
                    }
                    if (sprite == "Attack_bag")
                    {
                        TileInfo("SLAP", "DO 15HP DAMAGE IN ONE TILE RADIUS", new Color32(150, 150, 150, 255));
                    }
                    else if (sprite == "Atttack_Nuclear")
                    {
                        TileInfo("DOOMSDAY", "DO 30HP DAMAGE IN ALL GAME FIELD", new Color32(150, 150, 150, 255));
                    }
                    else if (sprite == "Attack_Laser")
                    {
                        TileInfo("COMBUSTION", "DO 30HP DAMAGE IN HORIZONTAL AND VERTICAL LANES", new Color32(150, 150, 150, 255));
                    }
                    else if (sprite == "Attack_Airstrike")
                    {
                        TileInfo("RAIN OF DOOM", "DO 40HP DAMAGE IN TEN RANDOM TILES", new Color32(150, 150, 150, 255));
                    }
                    else if (sprite == "Attack_Bomb")
                    {
                        TileInfo("HEATWAVE", "DO 30HP, 20HP AND 10HP DAMAGE CORESPONDING THE RANGE", new Color32(150, 150, 150, 255));
                    }
                    else if (sprite == "Attack_Randomdrop")
                    {
                        TileInfo("HADOUKEN", "DO 25-50HP DAMAGE TO ONE RANDOM ENEMY", new Color32(150, 150, 150, 255));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Swaps canvas child 0 for child 1 and fills child 1's image, title and description. The image
    /// reuses this tile's child 2 sprite, tinted by eff_color.
    /// </summary>
    private void TileInfo(string effect, string description, Color32 eff_color)
    {
        tile_info.transform.GetChild(0).gameObject.SetActive(false);
        tile_info.transform.GetChild(1).gameObject.SetActive(true);
        tile_info.transform.GetChild(1).transform.GetChild(0).GetComponent<Image>().overrideSprite = transform.GetChild(2).GetComponent<SpriteRenderer>().sprite;
        tile_info.transform.GetChild(1).transform.GetChild(0).GetComponent<Image>().color = eff_color;
        tile_info.transform.GetChild(1).transform.GetChild(1).GetComponent<Text>().text = effect;
        tile_info.transform.GetChild(1).transform.GetChild(2).GetComponent<Text>().text = description;        
    }

    void OnTouchExit()
    {
        // The panel is restored whenever the touch leaves, whether or not the tile was reachable.
        tile_info.transform.GetChild(1).gameObject.SetActive(false);
        tile_info.transform.GetChild(0).gameObject.SetActive(true);
        if (NetworkLogic.choose_next_move && NetworkLogic.myAlive && !NetworkLogic.myFrozen)
        {
            if (Mathf.RoundToInt(transform.position.x) <= NetworkLogic.myColumn + NetworkLogic.myRange && Mathf.RoundToInt(transform.position.x) >= NetworkLogic.myColumn - NetworkLogic.myRange && Mathf.RoundToInt(transform.position.z) <= NetworkLogic.myRow + NetworkLogic.myRange && Mathf.RoundToInt(transform.position.z) >= NetworkLogic.myRow - NetworkLogic.myRange)
            {
                if (Mathf.RoundToInt(transform.position.z) < 5)
                {
                    // GetInt returns 0 for a missing key, so the click plays unless the setting
                    // has been stored as non-zero.
                    if (PlayerPrefs.GetInt("Sound fx state") == 0)
                    {
                        clicks[1].Play();
                    }
                }
            }
        }
    }

    void OnTouchUp()
    {
        // Skipped while the time scale is zero, which leaves the panel as it is.
        if (Time.timeScale != 0)
        {
            tile_info.transform.GetChild(1).gameObject.SetActive(false);
            tile_info.transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
