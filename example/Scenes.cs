// The scenes, built in code as the engine would load them: each builder creates the objects, adds
// the scripts and sets their public fields. Art and sound are blank placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each builder runs when its scene loads. Children are taken by index because the game's scripts
/// reach them with GetChild, as Airstrike does with child 0 and child 1's child 3 of a fighter, so
/// an index must not move.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Player colours in order; in scenes whose arrays start at index 1, slot i uses Colours[i -
	/// 1].
	/// </summary>
	static readonly string[] Colours = { "Red", "Blue", "Green", "Yellow" };

	public static void Register()
	{
		SceneManager.Register("Main", MainScene);
		SceneManager.Register("Offline", OfflineScene);
		SceneManager.Register("Online", OnlineScene);
	}

	/// <summary>
	/// The parent is set before SetActive, so an object passed active false starts hidden under its
	/// parent.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		var obj = new GameObject(name);
		if (parent != null) obj.transform.parent = parent.transform;
		obj.SetActive(active);
		return obj;
	}

	/// <summary>
	/// Renames the child already found at the index and returns it; nothing in this method creates
	/// a child.
	/// </summary>
	static GameObject Child(GameObject parent, int index, string name)
	{
		var child = parent.transform.GetChild(index).gameObject;
		child.name = name;
		return child;
	}

	static Canvas Canvas(string name, bool active = true)
	{
		return Obj(name, null, active).AddComponent<Canvas>();
	}

	/// <summary>
	/// Reads the AudioSource of the holder's first count children in index order, so with count 14
	/// the last one is sound_fx[13], the one Airstrike plays.
	/// </summary>
	static AudioSource[] Sounds(string name, int count, GameObject parent = null)
	{
		var sounds = Obj(name, parent);
		return Enumerable.Range(0, count).Select(i => sounds.transform.GetChild(i).GetComponent<AudioSource>()).ToArray();
	}

	/// <summary>
	/// These assets carry only a name, which is what Show prints for sprites.
	/// </summary>
	static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}

	static Material Material(string name)
	{
		return new Material { name = name };
	}

	static Shader Shader(string name)
	{
		return new Shader { name = name };
	}

	/// <summary>The camera, under a parent of ten children as the client expects; child 9 shows while waiting for the server.</summary>
	static GameObject CameraRig()
	{
		var rig = Obj("Camera rig");
		var camera = Child(rig, 0, "Main Camera");
		camera.AddComponent<Camera>();
		Child(rig, 9, "Waiting for the server").SetActive(false);
		return camera;
	}

	static void Dialog()
	{
		// The five dialog parts are named first. Alert is added to the dialog's parent last,
		// because its Awake finds the dialog at child 0 and hides it.
		var dialog = Child(Obj("Alert"), 0, "Dialog");
		// These indices match Alert.Show: 0 title, 1 message, then 2 to 4 for kinds 1 to 3.
		foreach (var (index, name) in new[] { (0, "Title"), (1, "Message"), (2, "Info icon"), (3, "Warning icon"), (4, "Error icon") }) Child(dialog, index, name);
		dialog.transform.parent.gameObject.AddComponent<Alert>();
	}

	/// <summary>The panel under the board: child 0 by default, child 1 the touched tile's effect.</summary>
	static GameObject TileInfo()
	{
		var ui = Obj("UI canvas");
		Child(ui, 0, "Default panel");
		var info = Child(ui, 1, "Tile info");
		Child(info, 0, "Effect icon").AddComponent<Image>();
		Child(info, 1, "Effect name").AddComponent<Text>();
		Child(info, 2, "Effect text").AddComponent<Text>();
		// The effect panel starts hidden, so only the default panel shows until a tile is touched.
		info.SetActive(false);
		return ui;
	}

	/// <summary>A fighter: 0 its floating number, 1 its body (2 ice, 3 model, 5 perks lost), 2 the marker of the player's own.</summary>
	static GameObject Fighter(string name, Material material, Vector3 position)
	{
		var player = Obj(name);
		player.transform.position = position;
		Child(player, 0, "Fight number").AddComponent<FightNumber>();
		var body = Child(player, 1, "Body");
		// The model sits at child 3 of the body, where Airstrike plays its Animator through
		// GetChild(1).GetChild(3).
		Child(Child(body, 3, "Model"), 0, "Mesh").AddComponent<SkinnedMeshRenderer>().material = material;
		Child(body, 2, "Ice").SetActive(false);
		Child(body, 5, "Perks lost").SetActive(false);
		Child(Child(player, 2, "Selection"), 1, "Ring").GetComponent<SpriteRenderer>();
		// The selection marker is hidden through its index after the ring under it is set up.
		player.transform.GetChild(2).gameObject.SetActive(false);
		return player;
	}

	/// <summary>A fighter's HUD panel: 0 to 3 the shield, rage, invisibility and berserk icons, 5 the health.</summary>
	static GameObject Stats(string name, Canvas hud)
	{
		var stats = Obj(name, hud.gameObject);
		// Icon order follows the summary: 0 shield, 1 rage, 2 invisibility, 3 berserk; health goes
		// to child 5.
		foreach (var (index, icon) in new[] { (0, "Shield"), (1, "Rage"), (2, "Invisibility"), (3, "Berserk") })
			Child(stats, index, icon).AddComponent<Image>();
		Child(stats, 5, "Health").AddComponent<Text>();
		return stats;
	}

	/// <summary>The settings buttons: each colours itself (its child 0 label, child 1 icon) after the setting it switches.</summary>
	static void SettingsButtons(GameObject parent)
	{
		foreach (var name in new[] { "Music", "Sound fx", "Everyplay" })
		{
			var button = Obj(name, parent);
			// The label shows the upper-cased name, for example "SOUND FX".
			Child(button, 0, "Label").AddComponent<Text>().text = name.ToUpper();
			Child(button, 1, "Icon").AddComponent<Image>();
			// Each button points my_object at itself.
			button.AddComponent<uiFunctions>().my_object = button;
		}
	}

	/// <summary>The object whose scripts the menu's buttons call, with the button sounds.</summary>
	static uiFunctions Buttons(string name)
	{
		var buttons = Obj(name);
		// The two button sounds are children of the same object that holds uiFunctions.
		buttons.AddComponent<uiSounds>().sounds = Sounds("Button sounds", 2, buttons);
		return buttons.AddComponent<uiFunctions>();
	}

	/// <summary>
	/// Each pair becomes a NavItem in argument order; a null screen is kept, and GameNav.Show skips
	/// it when toggling screens.
	/// </summary>
	static void Navigation(params (string id, GameObject screen)[] items)
	{
		var navigation = Obj("Navigation").AddComponent<GameNav>();
		foreach (var (id, screen) in items) navigation.items.Add(new GameNav.NavItem { id = id, screen = screen });
	}

	/// <summary>
	/// The text defaults to empty and is filled later by the script that owns the label.
	/// </summary>
	static Text Label(string name, GameObject parent, string text = "")
	{
		var label = Obj(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>The menu: the network objects and the user, the navigation between its screens, the dialog.</summary>
	static void MainScene()
	{
		CameraRig();
		Obj("Fade transition canvas").AddComponent<Animator>();

		var network_object = Engine.CreatePrefab("NetworkObject");
		// Menu music is child 0 and match music is child 1, in that order in the music array.
		network_object.AddComponent<AsynchronousClient>().music = new[] { Child(network_object, 0, "Menu music").GetComponent<AudioSource>(), Child(network_object, 1, "Match music").GetComponent<AudioSource>() };
		var user = Engine.CreatePrefab("User");
		var auth = user.AddComponent<UserAuth>();
		// User, UserAuth, its callbacks, the Facebook wrapper and the network functions all sit on
		// one User object, and UserAuth holds references to the others.
		user.AddComponent<User>().auth = auth;
		auth.callbacks = user.AddComponent<UserAuthCallbacks>();
		auth.fb_wrap = user.AddComponent<FacebookWrap>();
		auth.networkFunctions = user.AddComponent<NetworkFunctions>();
		var manager = Obj("Network manager").AddComponent<MyNetworkManager>();
		(manager.NetworkingObject, manager.user) = (network_object, user);

		Dialog();
		var menu = Buttons("Menu");
		menu.auth = auth;
		var settings = Obj("Settings");
		SettingsButtons(settings);
		// The restore button is a child of the settings screen, so it shows and hides with that
		// screen.
		menu.restore_button = Obj("Restore", settings);

		var main_menu = Obj("Main menu");
		var login = Obj("Login");
		// facebook is the log-in buttons object at child 1; its parent is the Facebook canvas,
		// whose child 2, the logged-in view, starts hidden.
		var facebook = Child(Obj("Facebook canvas", login), 1, "Log in buttons");
		Child(facebook.transform.parent.gameObject, 2, "Logged in").SetActive(false);

		var profile = Obj("Profile");
		var name_input = Obj("Username", profile);
		var form = profile.AddComponent<uiUserProfile>();
		(form.inputField, form.usernameInput) = (name_input.AddComponent<InputField>(), name_input.AddComponent<Text>());
		form.okButton = Obj("OK button", profile).AddComponent<Button>();

		var statistics = Obj("Statistics");
		statistics.AddComponent<UserStatistics>();
		var ui_statistics = statistics.AddComponent<UIStatistics>();
		var container = Obj("Container", statistics);
		(ui_statistics.ContainerObject, ui_statistics.thin, ui_statistics.bold) = (container, new Font { name = "thin" }, new Font { name = "bold" });
		(ui_statistics.all, ui_statistics.recent) = (Label("All time", statistics, "ALL TIME"), Label("Recent", statistics, "RECENT"));
		(ui_statistics.totalGameCount, ui_statistics.recentGameCount) = (Label("Games played", container), Label("Recent games", container));
		(ui_statistics.CoefficientText, ui_statistics.StatString, ui_statistics.TimesPlayedText) = (Label("Coefficient", container), Label("Places", container), Label("Times played", container));
		// PositionTexts starts as an empty list.
		ui_statistics.PositionTexts = new System.Collections.Generic.List<Text>();

		var choice = Obj("Fighter choice");
		// Five slots with index 0 left null, so fighters[i] is colour Colours[i - 1]; every
		// SelectedOfflineUser gets this same shared array.
		var fighters = new GameObject[5];
		for (int i = 1; i <= 4; i++)
		{
			fighters[i] = Obj(Colours[i - 1], choice);
			// Each marker gets the same white tint at alpha 25 of 255.
			Child(fighters[i], 1, "Marker").GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 25);
		}
		for (int i = 1; i <= 4; i++) fighters[i].AddComponent<SelectedOfflineUser>().players = fighters;

		var lobby = Obj("Lobby");
		var mapping = lobby.AddComponent<NetworkPlayerMapping>();
		// Lobby slots are also counted from 1, with slot 0 null.
		mapping.player_objects = new GameObject[5];
		for (int i = 1; i <= 4; i++)
		{
			var slot = mapping.player_objects[i] = Obj("Slot " + i, lobby);
			Child(Child(slot, 0, "Model"), 0, "Mesh").AddComponent<SkinnedMeshRenderer>();
			foreach (var (index, name) in new[] { (1, "Name"), (2, "Games"), (3, "Skill") }) Child(slot, index, name).AddComponent<TextMesh>();
		}
		// Index 0 of the materials and of name_colors is the empty entry, and indices 1 to 4
		// follow Colours, matching the slots.
		mapping.player_materials = new[] { Material("empty"), Material("red"), Material("blue"), Material("green"), Material("yellow") };
		mapping.name_colors = new[] { new Color32(255, 255, 255, 255), new Color32(231, 118, 119, 255), new Color32(134, 164, 207, 255), new Color32(113, 175, 144, 255), new Color32(241, 177, 119, 255) };
		// Find works here because the fade canvas was created active earlier in this builder.
		mapping.fade_transition = GameObject.Find("Fade transition canvas");
		Obj("Leave", lobby).AddComponent<RemoveUserFromMachmaking>();

		// The shop and coin shop screens are created inline, in the active state, while the
		// navigation is set up.
		Navigation(("main", main_menu), ("login", login), ("profile", profile), ("statistics", statistics), ("offline", choice), ("lobby", lobby), ("settings", settings), ("shop", Obj("Shop")), ("coin_shop", Obj("Coin shop")));
	}

	/// <summary>The offline match: the board, four fighters, the HUD, the timer and the tutorial.</summary>
	static void OfflineScene()
	{
		// CameraRig returns the camera itself, so TouchInput sits on the camera as its summary
		// expects.
		CameraRig().AddComponent<TouchInput>();

		var hud = Canvas("hud");
		// Settings, game settings and game over start inactive; only the HUD shows at first.
		var settings = Canvas("settings canvas", false);
		var game_settings = Canvas("game settings canvas", false);
		var game_over = Canvas("game over canvas", false);
		// Winner and loser panels are taken at indices 3 and 1 of the game over canvas.
		Child(game_over.gameObject, 3, "Winner panel");
		Child(game_over.gameObject, 1, "Loser panel");
		SettingsButtons(settings.gameObject);
		var buttons = Buttons("Buttons");
		(buttons.hud, buttons.settings, buttons.game_settings) = (hud, settings, game_settings);
		(buttons.rect1, buttons.rect2) = ((RectTransform)Obj("Game menu", game_settings.gameObject).transform, (RectTransform)Obj("Shop panel", game_settings.gameObject, false).transform);
		Dialog();
		// The "game" item has no screen, so GameNav never toggles it, while shop and coin shop
		// start hidden.
		Navigation(("game", null), ("shop", Obj("Shop", null, false)), ("coin_shop", Obj("Coin shop", null, false)));

		var ui = TileInfo();
		// The prompt is child 3 of the UI canvas, alongside the default panel at 0 and the tile
		// info at 1 from TileInfo; it starts hidden.
		var prompt = Child(ui, 3, "Move prompt");
		Child(prompt, 0, "Prompt").AddComponent<Text>().text = "CHOOSE YOUR NEXT TILE";
		prompt.SetActive(false);

		var tutorial = Obj("Tutorial canvas");
		var steps = Child(tutorial, 2, "Steps");
		for (int i = 0; i < 5; i++)
		{
			// The hint and the arrow for step i share index i, under Hints and Arrows
			// respectively.
			Child(Child(steps, 0, "Hints"), i, "Hint " + (i + 1)).AddComponent<Text>().text = "Tutorial step " + (i + 1);
			Child(Child(steps, 1, "Arrows"), i, "Arrow " + (i + 1));
		}
		Child(tutorial, 3, "Tutorial done").SetActive(false);
		// step_info is the tutorial canvas itself, so its children are reached by the indices set
		// above.
		tutorial.AddComponent<TutorialLogic>().step_info = tutorial;

		Obj("Timer").AddComponent<TheTimer>();

		var players = new GameObject[4];
		var red = Material("red");
		var materials = new[] { red, Material("blue"), Material("green"), Material("yellow") };
		for (int i = 0; i < 4; i++)
		{
			// Players here are counted from 0 and stand at x 1, 5, 9 and 13 with z 1, all inside
			// Airstrike's 15 by 5 board.
			var player = players[i] = Fighter("Player " + Colours[i], materials[i], new Vector3(1 + 4 * i, 0, 1));
			var stats = Stats("Stats " + Colours[i], hud);
			// The fighter's health references its HUD panel, and the same panel serves as its perk
			// indicators.
			player.AddComponent<Health>().stats = (RectTransform)stats.transform;
			var perks = player.AddComponent<PerkManager>();
			perks.perk_indicators = stats;
			perks.frozen = Material("frozen");
			(perks.red, perks.blue, perks.green, perks.yellow) = (red, materials[1], materials[2], materials[3]);
			perks.outlined = Shader("outlined");
			perks.regular = Shader("regular");
			var ai = player.AddComponent<EnemyAI>();
			(ai.hud, ai.settings, ai.game_over) = (hud, settings, game_over);
			var manager = player.AddComponent<PlayerManager>();
			(manager.hud, manager.settings, manager.game_over) = (hud, settings, game_over);
			// EnemyAI stays enabled while PlayerManager starts disabled on every fighter.
			manager.enabled = false;
		}
		// SelectedPlayer expects a 1-based array, so slot 0 is null and players[0] becomes slot 1.
		Obj("Selected player").AddComponent<SelectedPlayer>().players = new[] { null, players[0], players[1], players[2], players[3] };

		var tile = Engine.CreatePrefab("Tile");
		// The collider is what lets TouchInput's Physics.Raycast hit a tile.
		tile.AddComponent<BoxCollider>();
		tile.AddComponent<TileManager>().clicks = Sounds("Tile sounds", 2);

		var field = Obj("Battle field");
		// Airstrike and the other power-up scripts call GetComponent<PowerUpManager>() on
		// themselves, so all of them must sit on this one object.
		var placement = field.AddComponent<PlayerPlacementManager>();
		placement.players = players;
		placement.fight_effect = Engine.CreatePrefab("Fight effect");
		var powerups = field.AddComponent<PowerUpManager>();
		powerups.players = players;
		// Fourteen effect sounds; Airstrike plays index 13 on the strike and index 0 on each hit.
		powerups.sound_fx = Sounds("Effect sounds", 14);
		powerups.effect_container = Obj("Effects");
		powerups.empty = Sprite("empty");
		powerups.mine = Engine.CreatePrefab("Mine effect");
		powerups.health = Engine.CreatePrefab("Health effect");
		powerups.nuclear = Engine.CreatePrefab("Nuclear effect");
		powerups.laser = Engine.CreatePrefab("Laser effect");
		powerups.bomb = Engine.CreatePrefab("Bomb effect");
		powerups.pin = Engine.CreatePrefab("Pin effect");
		powerups.airstrike = Engine.CreatePrefab("Airstrike effect");
		powerups.perk = Engine.CreatePrefab("Perk effect");
		powerups.random_drop = Engine.CreatePrefab("Random drop");
		powerups.random_drop.AddComponent<RandomDropParticle>();
		// The random drop's impact at child 1 starts hidden, and its projectile is at child 0.
		Child(powerups.random_drop, 1, "Impact").SetActive(false);
		Child(powerups.random_drop, 0, "Projectile");
		field.AddComponent<Pin>();
		field.AddComponent<Nuclear>();
		field.AddComponent<Laser>();
		field.AddComponent<Bomb>();
		field.AddComponent<RandomDrop>();
		field.AddComponent<Airstrike>();

		var battle = field.AddComponent<BattleFieldManager>();
		battle.tile = tile;
		battle.tutorial = tutorial;
		battle.ui_canvas = ui;
		battle.players = players;
		// The offline board gets no environment objects.
		battle.environments = new GameObject[0];
		// One colour per player in player order, the same RGB values as name_colors 1 to 4 in the
		// main scene.
		battle.colors = new Color[] { new Color32(231, 118, 119, 255), new Color32(134, 164, 207, 255), new Color32(113, 175, 144, 255), new Color32(241, 177, 119, 255) };
		(battle.health, battle.teleport, battle.mine, battle.invisibility, battle.debonus, battle.shield, battle.freeze, battle.rage) =
			(Sprite("health"), Sprite("teleport"), Sprite("mine"), Sprite("invisibility"), Sprite("debonus"), Sprite("shield"), Sprite("freeze"), Sprite("rage"));
		(battle.tripple, battle.nuclear, battle.bag, battle.laser, battle.airstrike, battle.bomb, battle.randomdrop, battle.empty) =
			(Sprite("tripple"), Sprite("nuclear"), Sprite("bag"), Sprite("laser"), Sprite("airstrike"), Sprite("bomb"), Sprite("randomdrop"), powerups.empty);
		(battle.health_value, battle.teleport_value, battle.mine_value, battle.invisibility_value, battle.debonus_value, battle.shield_value, battle.freeze_value, battle.rage_value) = (6, 3, 4, 2, 2, 2, 2, 2);
		(battle.tripple_value, battle.nuclear_value, battle.bag_value, battle.laser_value, battle.airstrike_value, battle.bomb_value, battle.randomdrop_value, battle.empty_value) = (2, 1, 3, 2, 1, 2, 2, 10);
	}

	/// <summary>The online match: the board the server's data fills, four fighters, the HUD, the results.</summary>
	static void OnlineScene()
	{
		CameraRig().AddComponent<TouchInput>();
		Dialog();
		Navigation(("game", null), ("shop", Obj("Shop", null, false)), ("coin_shop", Obj("Coin shop", null, false)));
		var hud = Canvas("hud");
		var settings = Canvas("settings canvas", false);
		var game_over = Canvas("game over canvas", false);
		// The game over canvas gets an Animator, which the offline scene's canvas does not.
		game_over.gameObject.AddComponent<Animator>();
		Child(game_over.gameObject, 1, "You died");
		var results = Child(game_over.gameObject, 2, "Results");
		// There are four result rows, each with a hidden winner mark at 0 and Texts for name,
		// skill and place at 1 to 3.
		for (int i = 0; i < 4; i++)
		{
			var row = Child(results, i, "Row " + (i + 1));
			Child(row, 0, "Winner").SetActive(false);
			foreach (var (index, name) in new[] { (1, "Name"), (2, "Skill"), (3, "Place") }) Child(row, index, name).AddComponent<Text>();
		}
		Child(game_over.gameObject, 4, "Intro");
		// "You died" is hidden through its index after the rows are built, and the results start
		// hidden too.
		game_over.transform.GetChild(1).gameObject.SetActive(false);
		results.SetActive(false);
		SettingsButtons(settings.gameObject);
		var buttons = Buttons("Buttons");
		(buttons.hud, buttons.settings) = (hud, settings);
		Obj("Timer").AddComponent<TheTimer>();

		var board = Obj("Board");
		var logic = board.AddComponent<NetworkLogic>();
		var perks = board.AddComponent<NetworkPerkManager>();
		// Online players and stats are counted from 1, with index 0 unused.
		logic.players = new GameObject[5];
		perks.materials = new[] { Material("empty"), Material("red"), Material("blue"), Material("green"), Material("yellow") };
		for (int i = 1; i <= 4; i++)
		{
			// Fighters stand at x 3, 6, 9 and 12 with z 0, and each shares its Material instance
			// with perks.materials.
			logic.players[i] = Fighter("Player " + i, perks.materials[i], new Vector3(i * 3, 0, 0));
			// player_stats is not created here, so it must already hold at least five slots.
			perks.player_stats[i] = Stats("Stats " + i, hud);
		}
		(perks.frozen, perks.outlined, perks.regular) = (Material("frozen"), Shader("outlined"), Shader("regular"));
		(logic.health, logic.teleport, logic.mine, logic.invisibility, logic.debonus, logic.shield, logic.freeze, logic.freeze_one, logic.rage) =
			(Sprite("Health"), Sprite("Teleport"), Sprite("Mine"), Sprite("Perk_Invisibility"), Sprite("Perk_Debonus"), Sprite("Perk_Shield"), Sprite("Perk_Freeze"), Sprite("Perk_Freeze_One"), Sprite("Perk_Rage"));
		(logic.tripple, logic.nuclear, logic.bag, logic.laser, logic.airstrike, logic.bomb, logic.randomdrop, logic.empty) =
			(Sprite("Perk_TrippleJump"), Sprite("Atttack_Nuclear"), Sprite("Attack_bag"), Sprite("Attack_Laser"), Sprite("Attack_Airstrike"), Sprite("Attack_Bomb"), Sprite("Attack_Randomdrop"), Sprite("Empty"));
		logic.tile = Engine.CreatePrefab("Tile");
		logic.tile.AddComponent<BoxCollider>();
		// The online tile carries NetworkTileManager instead of TileManager, with its own two
		// click sounds.
		logic.tile.AddComponent<NetworkTileManager>().clicks = Sounds("Tile sounds", 2);
		(logic.efx_mine, logic.efx_health, logic.efx_nuclear, logic.efx_laser, logic.efx_bomb, logic.efx_pin) =
			(Engine.CreatePrefab("Mine effect"), Engine.CreatePrefab("Health effect"), Engine.CreatePrefab("Nuclear effect"), Engine.CreatePrefab("Laser effect"), Engine.CreatePrefab("Bomb effect"), Engine.CreatePrefab("Pin effect"));
		(logic.efx_airstrike, logic.efx_airstrike_rocket, logic.efx_random_drop, logic.efx_perk) =
			(Engine.CreatePrefab("Airstrike effect"), Engine.CreatePrefab("Rocket"), Engine.CreatePrefab("Random drop"), Engine.CreatePrefab("Perk effect"));
		logic.efx_random_drop.AddComponent<RandomDropParticle>();
		Child(logic.efx_random_drop, 1, "Impact").SetActive(false);
		(logic.env_valley, logic.env_village) = (Obj("Valley"), Obj("Village", null, false));
		(logic.game_over_canvas, logic.ui_canvas, logic.settings_canvas, logic.effect_container) = (game_over.gameObject, TileInfo(), settings.gameObject, Obj("Effects"));
		logic.sound_fx = Sounds("Effect sounds", 14);
		// The colours are in player order, the same values as the offline board's colors.
		logic.text_colors = new Color[] { new Color32(231, 118, 119, 255), new Color32(134, 164, 207, 255), new Color32(113, 175, 144, 255), new Color32(241, 177, 119, 255) };
	}
}
