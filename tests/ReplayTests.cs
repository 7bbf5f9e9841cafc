/*
 * Feeds the Online scene server messages built here rather than received from a server. Online
 * loads the scene and hands it a newGameIsCreated message; Replay then hands it a gameRoundIsOver
 * message with the given events and steps frames, recording each fighter's floating text, animator
 * state, rounded position and health on every frame. Message builds a 5×15 field with no effects,
 * the four fighters placed at Start and player 1 mapped to user "me". Assertions use Contains, so
 * they check that something was shown at some frame, not when.
 */
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The Online scene replaying rounds as the game server describes them.</summary>
public class ReplayTests : Fresh
{
	/// <summary>
	/// Start cells as (column, row) for players 1 to 4; index 0 is player 1.
	/// </summary>
	static readonly (int column, int row)[] Start = { (1, 1), (2, 1), (10, 3), (12, 3) };

	static string Message(string name, string events, int[] health, bool lastStand = false)
	{
		// A plot lists a player only where Start puts it; every booster is inactive except
		// last_stand when lastStand is set.
		var plots = Enumerable.Range(0, 5).Select(row => Enumerable.Range(0, 15).Select(column => new Dictionary<string, object>
		{
			["effects"] = new object[0],
			["players"] = Enumerable.Range(0, 4).Where(i => Start[i] == (column, row)).Select(i => new Dictionary<string, object>
			{
				["nr"] = i + 1, ["isAlive"] = health[i] > 0, ["currentHealthPoints"] = health[i], ["maxMovementRange"] = 2, ["buffs"] = new object[0], ["debuffs"] = new object[0],
				["boosters"] = new[] { "freeze_hint", "extra_range", "last_stand" }.Select(b => new Dictionary<string, object> { ["name"] = b, ["isActive"] = b == "last_stand" && lastStand }),
			}),
		})).ToList();
		// events is parsed and embedded as currentRoundData, so it must be valid JSON.
		return JsonSerializer.Serialize(new Dictionary<string, object>
		{
			["type"] = "event", ["name"] = name, ["id"] = "replay",
			["gameData"] = new Dictionary<string, object>
			{
				["usersAndPlayersMapping"] = Enumerable.Range(1, 4).Select(nr => new Dictionary<string, object> { ["playerNr"] = nr, ["userID"] = nr == 1 ? "me" : "bot" + nr }),
				["field"] = new Dictionary<string, object> { ["plots"] = plots, ["nextRow"] = Enumerable.Range(0, 15).Select(c => new Dictionary<string, object> { ["effects"] = new object[0] }) },
			},
			["currentRoundData"] = JsonDocument.Parse(events).RootElement,
		});
	}

	/// <summary>
	/// Indexed by player number 1 to 4, as read from the board.
	/// </summary>
	GameObject[] players;

	void Online(bool lastStand = false)
	{
		SceneManager.LoadScene("Online");
		Engine.Step();
		players = GameObject.Find("Board").GetComponent<NetworkLogic>().players;
		// "me" matches player 1's userID in usersAndPlayersMapping, so the local user is player 1.
		AsynchronousClient.my_ID = "me";
		AsynchronousClient.game_data = Message("newGameIsCreated", "[]", new[] { 100, 100, 100, 100 }, lastStand);
		// The flag makes the next frame apply game_data.
		AsynchronousClient.update_data = true;
		Engine.Step();
	}

	/// <summary>Replays the round for that long, and gives what each fighter showed (floating texts, animations, places) on the way.</summary>
	List<string>[] Replay(string events, int[] health, float seconds = 9)
	{
		AsynchronousClient.game_data = Message("gameRoundIsOver", events, health);
		AsynchronousClient.update_events = true;
		// Five lists so each can be indexed by player number; index 0 stays empty.
		var seen = Enumerable.Range(0, 5).Select(_ => new List<string>()).ToArray();
		// Runs seconds divided by Engine.FrameTime frames, counting a fractional remainder as one
		// more frame.
		for (int frame = 0; frame < seconds / Engine.FrameTime; frame++)
		{
			Engine.Step();
			for (int nr = 1; nr <= 4; nr++)
			{
				var player = players[nr].transform;
				seen[nr].Add(player.GetChild(0).GetComponent<FightNumber>().info);
				seen[nr].Add(player.GetChild(1).GetChild(3).GetComponent<Animator>().state);
				seen[nr].Add(Mathf.RoundToInt(player.position.x) + "," + Mathf.RoundToInt(player.position.z));
				seen[nr].Add("hp " + NetworkPerkManager.players_hp[nr]);
			}
		}
		return seen;
	}

	[Fact]
	public void MovesAndFightsAreReplayedWithDamageDeathsAndALastStand()
	{
		Online(lastStand: true);
		// Player 3 moves to (5,2); player 2 is pushed to (3,0) for 10 damage, leaving 90; player 4
		// dies; player 1 takes 100, dies and revives through its last stand at 10.
		var seen = Replay(@"[{""name"": ""movePlayers"", ""playersMoved"": [{""playerNr"": 3, ""toCoordinates"": {""row"": 2, ""column"": 5}}]},
			{""name"": ""splitPlayers"", ""affectedPlots"": [{""movedPlayers"": [{""playerNr"": 2, ""toCoordinates"": {""row"": 0, ""column"": 3}, ""damageAmount"": 10, ""appliedDamageAmount"": 10, ""applyDamage"": true}]}]},
			{""name"": ""splitPlayers"", ""affectedPlots"": [{""movedPlayers"": [{""playerNr"": 4, ""toCoordinates"": {""row"": 4, ""column"": 12}, ""damageAmount"": 10, ""appliedDamageAmount"": 10, ""applyDamage"": true, ""playerDies"": true}]}]},
			{""name"": ""splitPlayers"", ""affectedPlots"": [{""movedPlayers"": [{""playerNr"": 1, ""toCoordinates"": {""row"": 2, ""column"": 1}, ""damageAmount"": 10, ""appliedDamageAmount"": 100, ""applyDamage"": true, ""playerDies"": true, ""lastStandUsed"": true}]}]}]",
			new[] { 10, 90, 100, 0 }, 12);
		Assert.Contains("5,2", seen[3]);
		Assert.Contains("3,0", seen[2]);
		Assert.Contains("hp 90", seen[2]);
		Assert.Contains("-10", seen[2]);
		Assert.Contains("Die", seen[4]);
		Assert.False(players[4].activeSelf);
		Assert.Contains("Die and revive", seen[1]);
		// The revive shows "+10", which matches player 1's final health of 10 in the Stats row.
		Assert.Contains("+10", seen[1]);
		Assert.Equal("10", GameObject.Find("Stats 1").transform.GetChild(5).GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("OUT", GameObject.Find("Stats 4").transform.GetChild(5).GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void TheResultsListThePlacesWithTheWinnerMarkedOnTheFirstRow()
	{
		Online();
		var message = System.Text.Json.Nodes.JsonNode.Parse(Message("gameIsOver", "[]", new[] { 0, 0, 100, 0 }))!;
		// Places go to players 3, 1, 4 and 2 in that order; the rows must list them so, with only
		// the first row's marker active.
		message["places"] = System.Text.Json.Nodes.JsonNode.Parse("[" + string.Join(",", new[] { 3, 1, 4, 2 }.Select((nr, i) => "{\"playerNr\": " + nr + ", \"place\": " + (i + 1) + ", \"displayName\": \"P" + nr + "\"}")) + "]");
		AsynchronousClient.game_data = message.ToJsonString();
		(NetworkLogic.game_ended, AsynchronousClient.update_events) = (true, true);
		// Waits at most 150 frames for the Results screen.
		for (int frame = 0; frame < 150 && GameObject.Find("Results") == null; frame++) Engine.Step();
		var rows = Enumerable.Range(1, 4).Select(i => GameObject.Find("Row " + i).transform).ToArray();
		Assert.Equal(new[] { "P3", "P1", "P4", "P2" }, rows.Select(row => row.GetChild(1).GetComponent<UnityEngine.UI.Text>().text));
		Assert.Equal(new[] { true, false, false, false }, rows.Select(row => row.GetChild(0).gameObject.activeSelf));
	}

	[Fact]
	public void EachEffectIsReplayedOnItsFighters()
	{
		Online();
		// Each case gives the effect name, what player 1 shows as text or animator state, and
		// player 2's floating text, or null when none is checked.
		foreach (var (effect, shown, hit) in new[]
		{
			("selfHeal", "Jump", "+30"), ("selfMine", "Hurt", "-30"), ("selfShield", "DIVINE PROTECTION", null), ("selfInvisibility", "INVISIBILITY", null),
			("selfSpeed", "BERSERK", null), ("selfDoubleDamage", "DOUBLE POWER", null), ("removeBuffs", "CLEAN SLATE", null), ("freezeEnemies", "FROSTBITE", null),
			("regularAttack", "SLAP", "-30"), ("crossAttack", "COMBUSTION", "-30"), ("explosionAttack", "HEATWAVE", "-30"), ("nuclearAttack", "DOOMSDAY", "-30"),
			("airAttack", "RAIN OF DOOM", "-30"), ("dropRandomObject", "HADOUKEN", "-30"), ("selfTeleport", "Teleport", null),
		})
		{
			// Player 1 triggers at (1,1), hitting player 2 for 30 and sending it to (14,4); player
			// 3's trigger fails, yet player 3 is still expected to show "Jump".
			var seen = Replay(@"[{""name"": ""triggerPlotsEffects"", ""triggeredPlots"": [{""success"": true, ""triggerPlayerNr"": 1, ""plotCoordinates"": {""row"": 1, ""column"": 1},
				""triggeredEffects"": [{""name"": """ + effect + @""", ""affectedPlotsCoordinates"": [{""row"": 1, ""column"": 2}],
				""affectedPlayers"": [{""success"": true, ""targetPlayerNr"": 2, ""damageAmount"": 30, ""appliedDamageAmount"": 30, ""healthPoints"": 30, ""toCoordinates"": {""row"": 4, ""column"": 14}}]}]},
				{""success"": false, ""error"": ""Plot dont have any effects!"", ""triggerPlayerNr"": 3, ""plotCoordinates"": {""row"": 3, ""column"": 10}}]}]", new[] { 100, 100, 100, 100 });
			if (effect != "selfTeleport") Assert.Contains(shown, seen[1]);
			if (hit != null) Assert.Contains(hit, seen[2]);
			Assert.Contains("Jump", seen[3]);
			// freezeEnemies must leave player 2 with a frozen count of 2.
			if (effect == "freezeEnemies") Assert.Equal(2, NetworkPerkManager.players_frozen[2]);
			if (effect == "selfTeleport") Assert.Contains("14,4", seen[1]);
			// For names ending in "Attack", the affected tile at column 2, row 1 must be playing
			// the animation on its child 5.
			if (effect.EndsWith("Attack")) Assert.True(NetworkLogic.tiles[2, 1].transform.GetChild(5).GetComponent<Animation>().isPlaying);
		}
	}
}
