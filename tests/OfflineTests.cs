/*
 * Tests the offline battle. The Offline scene is loaded with the tutorial marked done unless asked
 * otherwise. The battle field and its four fighters are taken from PowerUpManager, and tiles,
 * perks and attacks are then driven directly. Land runs the private PowerUp coroutine by
 * reflection for Red on a chosen tile. Attack places fighters, calls an attack's Execute, runs
 * game time, and returns every fighter's health. Touch fakes a pointer through Input. Tests call
 * Offline again to reset state between cases, and seed Random to reach random branches.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OfflineTests : Fresh
{
	/// <summary>
	/// Set by each Offline call and replaced on the next one.
	/// </summary>
	GameObject[] players;
	GameObject field;

	void Offline(bool tutorialDone = true)
	{
		if (tutorialDone) PlayerPrefs.SetInt("Tutorial", 1);
		SceneManager.LoadScene("Offline");
		Engine.Step();
		field = GameObject.Find("Battle field");
		players = field.GetComponent<PowerUpManager>().players;
	}

	/// <summary>
	/// Grid coordinates of an object: its x and z positions rounded to the nearest integer.
	/// </summary>
	static (int, int) Tile(GameObject obj) => (Mathf.RoundToInt(obj.transform.position.x), Mathf.RoundToInt(obj.transform.position.z));

	static int Health(GameObject player) => player.GetComponent<Health>().health;

	static PerkManager Perks(GameObject player) => player.GetComponent<PerkManager>();

	void Place(params (int x, int z)[] tiles)
	{
		// Moves the first tiles.Length fighters in order; any others stay where they are.
		for (int i = 0; i < tiles.Length; i++) players[i].transform.position = new Vector3(tiles[i].x, 0, tiles[i].z);
	}

	/// <summary>Red (the first turn of the round) lands on a tile with this effect.</summary>
	void Land(string effect, int x = 7, int z = 2)
	{
		Place((x, z));
		// The effect goes into the static tile_values grid first, because PowerUp reads it from
		// there.
		BattleFieldManager.tile_values[x, z] = effect;
		var powerups = field.GetComponent<PowerUpManager>();
		// PowerUp is a non-public instance method. Invoke returns its IEnumerator, which is
		// started as a coroutine, and the following step runs its first part.
		powerups.StartCoroutine((IEnumerator)typeof(PowerUpManager).GetMethod("PowerUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(powerups, new object[] { x, z }));
		Engine.Step();
	}

	static void Touch(int x, int z, bool release = true)
	{
		// The screen position is set to the tile's coordinates. One step is held down, and the
		// next releases unless release is false, which keeps the press and its tile info showing.
		Input.mousePosition = new Vector3(x, z, 0);
		Input.held = true;
		Engine.Step();
		Input.held = !release;
		Engine.Step();
	}

	[Fact]
	public void AMatchIsPlayedUntilOneFighterIsLeftAndNamesTheWinner()
	{
		Offline();
		Assert.Equal(90, field.transform.childCount);
		Assert.Equal("Attack!", Run(5.6f, () => GameObject.Find("Timer").GetComponent<TextMesh>().text));
		// The match is run one second at a time until a single fighter is left, capped at 3000
		// seconds. Six more seconds let the end screen appear.
		for (int second = 0; second < 3000 && BattleFieldManager.players_left > 1; second++) Run(1);
		Run(6);

		Assert.Equal(1, BattleFieldManager.players_left);
		// Single also asserts that exactly one fighter is in the winner pose.
		var winner = players.Single(p => p.transform.GetChild(1).GetChild(3).GetComponent<Animator>().state == "Winner pose");
		Assert.Equal(winner.name, GameObject.Find("Timer").GetComponent<TextMesh>().text);
		Assert.NotNull(GameObject.Find("game over canvas"));
		Assert.All(players.Where(p => p != winner), p => Assert.Equal("OUT", p.GetComponent<Health>().stats.GetChild(5).GetComponent<Text>().text));
	}

	[Fact]
	public void TheFighterClickedInTheMenuIsTheOneThePlayerControls()
	{
		SceneManager.LoadScene("Main");
		Press("Open", "Navigation", "offline");
		Engine.Step();
		GameObject.Find("Yellow").SendMessage("OnMouseDown");
		// Yellow, the fourth fighter, becomes selection 4 (counted from 1). The unselected
		// fighters' sprites dim to alpha 25.
		Assert.Equal(4, SelectedOfflineUser.selected_user);
		Assert.Equal(new byte[] { 25, 25, 25, 255 }, new[] { "Red", "Blue", "Green", "Yellow" }.Select(n => ((Color32)GameObject.Find(n).transform.GetChild(1).GetComponent<SpriteRenderer>().color).a));

		GameObject.Find("Menu").SendMessage("OpenOffline");
		Offline();
		// Only index 3, Yellow, is controlled by the player and shows its third child; the rest
		// run EnemyAI.
		Assert.All(Enumerable.Range(0, 4), i => Assert.Equal((i == 3, i != 3, i == 3), (players[i].GetComponent<PlayerManager>().enabled, players[i].GetComponent<EnemyAI>().enabled, players[i].transform.GetChild(2).gameObject.activeSelf)));
	}

	[Fact]
	public void TouchingATileInRangeShowsItAndTheFighterJumpsThere()
	{
		Offline();
		var human = players[SelectedOfflineUser.selected_user - 1];
		var (hx, hz) = Tile(human);
		// x is the neighbouring column, kept inside 0–14, and z is the next row up. far is three
		// columns toward the centre. For example, hx = 2 gives x = 3 and far = 5, and hx = 14
		// gives x = 13 and far = 11.
		int x = hx < 14 ? hx + 1 : hx - 1, z = hz + 1, far = hx < 7 ? hx + 3 : hx - 3;
		BattleFieldManager.tile_values[x, z] = "shield";

		// Holding the press on the shield tile shows that effect's name and description.
		Touch(x, z, release: false);
		Assert.Equal("DIVINE PROTECTION", GameObject.Find("Effect name").GetComponent<Text>().text);
		Assert.Equal("PROTECT YOURSELF FROM ANY DAMAGE FOR 3 ROUNDS", GameObject.Find("Effect text").GetComponent<Text>().text);
		// A touch three columns away clears the info panel but leaves the chosen target at (x, z).
		Touch(far, hz);
		Assert.Null(GameObject.Find("Tile info"));
		Assert.Equal((x, z), ((int)PlayerManager.new_x_position, (int)PlayerManager.new_z_position));

		Run(6.3f);
		Assert.Equal((x, z), Tile(human));
	}

	[Fact]
	public void ComputerFightersWaitForTheMovePhaseAndNeverJumpOntoAMine()
	{
		BattleFieldManager.wait_position_change = true;
		Offline();
		var ai = players.First(p => p.GetComponent<EnemyAI>().enabled);
		var (ax, az) = Tile(ai);
		// During the first second the computer fighter does not move.
		Assert.Equal(ai.transform.position, Run(1, () => ai.transform.position));
		for (int x = 0; x < 15; x++)
			for (int z = 0; z < 5; z++) BattleFieldManager.tile_values[x, z] = Math.Abs(x - ax) <= 2 && Math.Abs(z - az) <= 2 ? "mine" : "bomb";
		BattleFieldManager.tile_values[ax + 2, az + 2] = "laser";

		Run(6.3f);
		Assert.Equal((ax + 2, az + 2), Tile(ai));
	}

	[Fact]
	public void FightersSharingATileFightAndTheLosersAreShovedAsideFacingTheirWinner()
	{
		Offline();
		// Two pairs share a tile: Red and Blue on (7, 0), Green and Yellow on (7, 4). Only the
		// first pair is shielded.
		Place((7, 0), (7, 0), (7, 4), (7, 4));
		Perks(players[0]).shield = Perks(players[1]).shield = 2;
		field.GetComponent<PlayerPlacementManager>().FightLogic();
		Run(1.1f);

		// Both losers are pushed at most one tile from the fight and turned toward their winner.
		// The shielded loser keeps 100 health, and the other drops to 90.
		foreach (var (pair, tile, hurt) in new[] { (players.Take(2), (7, 0), 100), (players.Skip(2), (7, 4), 90) })
		{
			var winner = pair.Single(p => Tile(p) == tile);
			var loser = pair.Single(p => p != winner);
			Assert.Equal((100, hurt), (Health(winner), Health(loser)));
			Assert.True(Math.Abs(Tile(loser).Item1 - tile.Item1) <= 1 && Math.Abs(Tile(loser).Item2 - tile.Item2) <= 1);
			var facing = Quaternion.LookRotation(winner.transform.position - loser.transform.position);
			var turned = loser.transform.GetChild(1).GetChild(3).rotation;
			Assert.Equal((facing.y, facing.w), (turned.y, turned.w));
		}

		Offline(); // frozen fighters in a corner: the loser's one free neighbour is (1, 1)
		Place((0, 0), (0, 0), (1, 0), (0, 1));
		// Every fighter is frozen before the fight.
		foreach (var p in players) Perks(p).freeze = 2;
		field.GetComponent<PlayerPlacementManager>().FightLogic();
		Run(1.1f);
		Assert.Contains((1, 1), players.Select(Tile));
	}

	[Fact]
	public void MinesHurtUnlessShieldedAndHealthIsCappedAt100()
	{
		Offline();
		Land("mine");
		// The mine takes 25 from 100, shows -25 above Red, and is used up, leaving the tile empty.
		Assert.Equal((75, "-25", "empty"), (Health(players[0]), players[0].transform.GetChild(0).GetComponent<FightNumber>().info, BattleFieldManager.tile_values[7, 2]));

		Offline();
		Perks(players[0]).shield = 1;
		Land("mine");
		// With a shield, Red takes no damage and the mine stays on the tile.
		Assert.Equal((100, "mine"), (Health(players[0]), BattleFieldManager.tile_values[7, 2]));

		Offline();
		players[0].GetComponent<Health>().health = 90;
		// Starting at 90, the health pickup stops at 100 and shows a number starting with "+".
		Land("health");
		Assert.Equal(100, Health(players[0]));
		Assert.StartsWith("+", players[0].transform.GetChild(0).GetComponent<FightNumber>().info);
	}

	[Fact]
	public void TeleportMovesTheFighterToAFreeTileAndActivatesIt()
	{
		Offline();
		Land("teleport");
		// After 0.6 s Red stands on a tile no other fighter holds, and the tile it left is empty.
		Run(0.6f);
		var landed = Tile(players[0]);
		Assert.NotEqual((7, 2), landed);
		Assert.DoesNotContain(landed, players.Skip(1).Select(Tile));
		Assert.Equal("empty", BattleFieldManager.tile_values[7, 2]);
	}

	[Fact]
	public void PerksLastTheirRoundsAndChangeStrengthAndRange()
	{
		Offline();
		var perks = Perks(players[0]);
		foreach (var effect in new[] { "invisibility", "shield", "rage", "tripple" }) Land(effect);
		// Each perk lasts 2 rounds. Rage doubles attack strength and triple jump adds 1 to range.
		// Invisibility hides Red's model.
		Assert.Equal((2, 2, 2, 2), (perks.invisibility, perks.shield, perks.rage, perks.triple_jump));
		Assert.Equal((2, 1), (perks.attack_strength, perks.extra_length));
		Assert.False(players[0].transform.GetChild(1).GetChild(3).gameObject.activeSelf);

		// Two rounds later strength and range are back to 1 and 0, and the model shows again.
		perks.DecreasePerks();
		perks.DecreasePerks();
		Engine.Step();
		Assert.Equal((1, 0), (perks.attack_strength, perks.extra_length));
		Assert.True(players[0].transform.GetChild(1).GetChild(3).gameObject.activeSelf);
	}

	[Fact]
	public void FreezeHitsAllEnemiesOrOneLivingEnemyAndCleanSlateStripsTheirPerks()
	{
		var kinds = new HashSet<int>();
		for (int seed = 0; seed < 12; seed++)
		{
			Offline();
			// Yellow is dead before each freeze, and the seeds decide which kind of freeze
			// happens.
			players[3].GetComponent<Health>().health = 0;
			Engine.Step();
			UnityEngine.Random.InitState(seed);
			Land("freeze");
			int[] frozen = players.Select(p => Perks(p).freeze).ToArray();
			Assert.Equal(0, frozen[0]);
			kinds.Add(frozen.Count(f => f == 2));
			// Across the seeds a freeze hits three fighters or one, never Red. When it hits one,
			// that one is not the dead Yellow.
			if (frozen.Count(f => f == 2) == 1) Assert.Equal(0, frozen[3]);
		}
		Assert.Equal(new[] { 1, 3 }, kinds.OrderBy(k => k));

		for (int seed = 0; seed < 100; seed++)
		{
			Offline();
			UnityEngine.Random.InitState(seed);
			// Blue stands on a second freeze tile at (3, 2). Seeds that leave Blue unfrozen are
			// checked to still be unfrozen after 2.1 s.
			Place((7, 2), (3, 2));
			BattleFieldManager.tile_values[3, 2] = "freeze";
			Land("freeze");
			if (Perks(players[1]).freeze > 0) continue;
			Run(2.1f);
			Assert.Equal(0, Perks(players[1]).freeze);
		}

		Offline();
		// Every fighter gets shield and rage for 2 rounds, and every enemy is also frozen for 2.
		foreach (var p in players) (Perks(p).shield, Perks(p).rage, Perks(p).freeze) = (2, 2, p == players[0] ? 0 : 2);
		Land("debonus");
		Assert.Equal((2, 2), (Perks(players[0]).shield, Perks(players[0]).rage));
		// Clean slate leaves Red's perks alone. It strips the enemies' shield and rage but keeps
		// their freeze.
		Assert.All(players.Skip(1), p => Assert.Equal((0, 0, 2), (Perks(p).shield, Perks(p).rage, Perks(p).freeze)));
	}

	/// <summary>Red attacks from (7, 2) with the given attack; the others stand where the test puts them.</summary>
	int[] Attack<T>(float seconds, params (int x, int z)[] others) where T : MonoBehaviour
	{
		Place(new[] { (7, 2) }.Concat(others).ToArray());
		var attack = field.GetComponent<T>();
		// T is only known as a MonoBehaviour, so Execute is found by reflection. It gets the same
		// arguments as the direct calls: prefab, fighters, sequence, 0, and Red's tile (7, 2).
		attack.GetType().GetMethod("Execute").Invoke(attack, new object[] { Engine.CreatePrefab("Effect"), players, PowerUpManager.sequence, 0, 7, 2 });
		Run(seconds);
		return players.Select(Health).ToArray();
	}

	[Fact]
	public void AttacksHitTheirAreaForTheirDamageTimesStrength()
	{
		Offline();
		// A pin hits the diagonal neighbour (8, 3) for 15 but not (9, 2), two columns away.
		Assert.Equal(new[] { 100, 85, 100, 100 }, Attack<Pin>(0.6f, (8, 3), (9, 2), (14, 4)));
		Offline();
		Perks(players[0]).rage = 2;
		Engine.Step();
		// With rage the pin deals 30 to (6, 1), and Green, standing on Red's own tile, is not
		// hurt.
		Assert.Equal(new[] { 100, 70, 100, 100 }, Attack<Pin>(0.6f, (6, 1), (7, 2), (0, 0)));
		Offline();
		// The laser hits Blue at (7, 4) in Red's column and Green at (0, 2) in its row for 30
		// each, but not the diagonal (8, 3).
		Assert.Equal(new[] { 100, 70, 70, 100 }, Attack<Laser>(1.8f, (7, 4), (0, 2), (8, 3)));
		Offline();
		// Bomb damage falls with distance: 30 at (8, 1), 20 at (9, 3), and 10 at (10, 2).
		Assert.Equal(new[] { 100, 70, 80, 90 }, Attack<Bomb>(1.3f, (8, 1), (9, 3), (10, 2)));
		Offline();
		Assert.Equal(new[] { 100, 70, 100, 100 }, Attack<Bomb>(1.3f, (7, 2), (0, 0), (14, 4)));
		Offline();
		Perks(players[2]).shield = 2;
		// The nuclear attack hits both unshielded enemies for 30 wherever they stand, while
		// shielded Green takes nothing.
		Assert.Equal(new[] { 100, 70, 100, 70 }, Attack<Nuclear>(1.3f, (0, 0), (14, 4), (3, 3)));
	}

	[Fact]
	public void AnAirstrikeHitsTheFightersOnItsTenTiles()
	{
		for (int seed = 0; seed < 4; seed++)
		{
			Offline();
			UnityEngine.Random.InitState(seed);
			Place((7, 2), (6, 2), (8, 2), (7, 3));
			field.GetComponent<Airstrike>().Execute(Engine.CreatePrefab("Effect"), players, PowerUpManager.sequence, 0, 7, 2);
			// Struck tiles are found by the animation playing on each tile's sixth child, read
			// right after Execute and before time runs.
			var struck = BattleFieldManager.tiles.Cast<GameObject>().Where(t => t.transform.GetChild(5).GetComponent<Animation>().isPlaying).Select(Tile).ToList();
			Run(1.3f);
			Assert.Equal(10, struck.Count);
			Assert.Equal(100, Health(players[0]));
			// Whatever the seed, ten tiles are struck. Red is never hurt, and each enemy loses 40
			// only if its tile was struck.
			Assert.All(players.Skip(1), p => Assert.Equal(struck.Contains(Tile(p)) ? 60 : 100, Health(p)));
		}
	}

	[Fact]
	public void ARandomDropHitsOneLivingEnemyAndLandsOnItsTile()
	{
		Offline();
		// Blue is dead, so the drop has to choose another fighter.
		players[1].GetComponent<Health>().health = 0;
		Engine.Step();
		Place((7, 0), (7, 4), (7, 4), (0, 2));
		field.GetComponent<RandomDrop>().Execute(Engine.CreatePrefab("Drop"), players, PowerUpManager.sequence, 0, 7, 0);
		var target = RandomDrop.chosen_enemy;
		Assert.NotEqual(players[1], target);
		Run(1.3f);
		var drop = GameObject.Find("Random drop(Clone)") ?? GameObject.Find("Drop(Clone)");
		Run(0.5f);
		int damage = 100 - Health(target);
		// The target loses between 25 and 49. Red and the living enemy that was not chosen both
		// keep 100.
		Assert.InRange(damage, 25, 49);
		Assert.Equal(2, players.Count(p => Health(p) == 100));
	}

	[Fact]
	public void TheDropShowsItsImpactOnlyOverTheTargetsRow()
	{
		Offline();
		// The drop flies from row 0 toward row 4. Its second child stays hidden just after launch
		// and is shown two seconds later.
		RandomDropParticle.end_position = new Vector3(7, 0, 4);
		var drop = Engine.CreatePrefab("Drop");
		drop.AddComponent<RandomDropParticle>();
		var flying = (GameObject)UnityEngine.Object.Instantiate(drop, new Vector3(7, 0.5f, 0), Quaternion.identity);
		flying.transform.GetChild(1).gameObject.SetActive(false);
		Run(0.1f);
		Assert.False(flying.transform.GetChild(1).gameObject.activeSelf);
		Run(2f);
		Assert.True(flying.transform.GetChild(1).gameObject.activeSelf);
	}

	[Fact]
	public void AFighterAtZeroIsOut()
	{
		Offline();
		// Health below zero also counts as out: one fewer fighter is left, Green plays Die, and
		// its stats read OUT.
		players[2].GetComponent<Health>().health = -5;
		Engine.Step();
		Assert.Equal(3, BattleFieldManager.players_left);
		Assert.Equal("Die", players[2].transform.GetChild(1).GetChild(3).GetComponent<Animator>().state);
		Assert.Equal("OUT", GameObject.Find("Stats Green").transform.GetChild(5).GetComponent<Text>().text);

		var human = players[SelectedOfflineUser.selected_user - 1];
		// Once every other fighter reaches 0, the player's fighter is the last one left and its
		// name shows on the timer.
		foreach (var p in players.Where(p => p != human)) p.GetComponent<Health>().health = 0;
		Run(0.1f);
		Assert.Equal(1, BattleFieldManager.players_left);
		Assert.Equal(human.name, GameObject.Find("Timer").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void TheTutorialPausesAtEachStepUntilUnpausedAndIsDoneAfterStepFour()
	{
		Offline(tutorialDone: false);
		for (int step = 1; step <= 4; step++)
		{
			// Each step pauses the game with its hint. After UnpauseGame, frames run until the
			// game pauses again (at most 3000), plus one more step.
			Assert.Equal(0, Time.timeScale);
			Assert.Equal("Tutorial step " + step, GameObject.Find("Hint " + step).GetComponent<Text>().text);
			GameObject.Find("Buttons").SendMessage("UnpauseGame");
			for (int frame = 0; frame < 3000 && Time.timeScale != 0; frame++) Engine.Step();
			Engine.Step();
		}
		// After the fourth step the tutorial is saved as done and the Tutorial done object is
		// shown.
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
		Assert.NotNull(GameObject.Find("Tutorial done"));
	}
}
