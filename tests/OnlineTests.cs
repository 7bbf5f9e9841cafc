/*
 * Drives the Main and Online scenes against a game server, checking lobby slots, the board against
 * the server's field JSON, a chosen move, results, leaving, giving up, reconnecting and refusal
 * dialogs. Lobby() logs in and opens the lobby, and most tests then poll with Until for a filled
 * slot, the Choosing state or a dialog before reading anything. Slot, Sprite and Effect turn scene
 * text and sprites and the server's JSON into strings that can be compared cell by cell. OtherUser
 * adds a second matchmaking user by writing the protocol's JSON straight onto a TCP socket.
 */
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : Fresh
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own server here; tests set
	/// BotDelay or OnlineLimit before calling Lobby so the setting holds for the matchmaking that
	/// follows.
	/// </summary>
	readonly Servers.GameServer server = GameServer();

	static void Lobby()
	{
		SceneManager.LoadScene("Main");
		// One frame runs so the loaded Main scene is in place before the presses look up its
		// objects.
		Engine.Step();
		Press("ClickLoginAPI", "User(Clone)");
		Press("Open", "Navigation", "lobby");
	}

	/// <summary>
	/// Child 1 holds the display name and child 3 the skill label, as the tests read them; an empty
	/// string means the slot is unfilled.
	/// </summary>
	static string Slot(int slot, int line) => GameObject.Find("Slot " + slot).transform.GetChild(line).GetComponent<TextMesh>().text;

	/// <summary>
	/// Used as the sign that a game is running and the board is ready to be read or touched.
	/// </summary>
	static bool Choosing() => SceneManager.GetActiveScene().name == "Online" && NetworkLogic.choose_next_move;

	static NetworkLogic Logic => GameObject.Find("Board").GetComponent<NetworkLogic>();

	/// <summary>
	/// Child 2 of a tile holds the effect sprite, whose name is compared with the Sprites values.
	/// </summary>
	static string Sprite(GameObject tile) => tile.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite.name;

	/// <summary>
	/// Keys are effect names as the server sends them; values are sprite names as the scene uses
	/// them.
	/// </summary>
	static readonly Dictionary<string, string> Sprites = new Dictionary<string, string>
	{
		["selfHeal"] = "Health", ["selfMine"] = "Mine", ["regularAttack"] = "Attack_bag", ["crossAttack"] = "Attack_Laser", ["explosionAttack"] = "Attack_Bomb",
		["nuclearAttack"] = "Atttack_Nuclear", ["airAttack"] = "Attack_Airstrike", ["dropRandomObject"] = "Attack_Randomdrop", ["selfDoubleDamage"] = "Perk_Rage",
		["selfInvisibility"] = "Perk_Invisibility", ["selfShield"] = "Perk_Shield", ["selfSpeed"] = "Perk_TrippleJump", ["freezeEnemies"] = "Perk_Freeze",
		["removeBuffs"] = "Perk_Debonus", ["selfTeleport"] = "Teleport",
	};

	/// <summary>
	/// A plot without effects maps to "Empty"; otherwise only the first effect is looked up, and a
	/// name missing from Sprites throws KeyNotFoundException and fails the test.
	/// </summary>
	static string Effect(JsonElement plot) => plot.GetProperty("effects").GetArrayLength() == 0 ? "Empty" : Sprites[plot.GetProperty("effects")[0].GetProperty("name").GetString()];

	/// <summary>Another user of the game server, speaking its protocol over a plain socket.</summary>
	static Socket OtherUser(Servers.Account account)
	{
		var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		socket.Connect(ProjectConfig.ip, ProjectConfig.port);
		// Both requests go in one write with no separator: initUser with the account's id and
		// identity hash, then addUserToMatchmaking. The socket is returned open, and the user
		// leaves matchmaking when it is closed.
		socket.Send(Encoding.ASCII.GetBytes("{\"name\": \"initUser\", \"userID\": \"" + account.id + "\", \"identityHash\": \"" + account.identity_hash + "\"}{\"name\": \"addUserToMatchmaking\"}"));
		return socket;
	}

	[Fact]
	public void TheLobbyFillsWithComputerPlayersAndTheBoardShowsTheServersEffects()
	{
		Lobby();
		// Slot 4 filling means three computer players have joined the local user, who holds slot
		// 1.
		Assert.True(Until(() => Slot(4, 1) != string.Empty));
		Assert.Equal((User.instance.display_name, "NEW PLAYER"), (Slot(1, 1), Slot(1, 3)));
		Assert.Equal(User.instance.id.ToString(), AsynchronousClient.my_ID);
		for (int slot = 2; slot <= 4; slot++)
		{
			Assert.StartsWith("Computer ", Slot(slot, 1));
			// Accepts a skill with one digit on each side of the point, such as "SKILL: 3.5", or
			// one of the two fixed labels.
			Assert.Matches("^(SKILL: \\d\\.\\d|WEAKLING|NEW PLAYER)$", Slot(slot, 3));
		}

		Assert.True(Until(Choosing));
		// Plots are indexed [row][column] over 5 rows of 15, while NetworkLogic.tiles is indexed
		// [column, row], hence the swapped indices below.
		var field = JsonDocument.Parse(AsynchronousClient.game_data).RootElement.GetProperty("gameData").GetProperty("field");
		for (int row = 0; row < 5; row++)
			for (int column = 0; column < 15; column++)
				Assert.Equal(Effect(field.GetProperty("plots")[row][column]), Sprite(NetworkLogic.tiles[column, row]));
		for (int column = 0; column < 15; column++) Assert.Equal(Effect(field.GetProperty("nextRow")[column]), Sprite(NetworkLogic.next_tiles[column]));
		Assert.True(Logic.players[NetworkLogic.myNr].transform.GetChild(2).gameObject.activeSelf);
	}

	[Fact]
	public void ATouchedTileInRangeIsTheMoveTheServerPlays()
	{
		BattleFieldManager.players_left = 1; // as an offline match leaves it
		Lobby();
		Assert.True(Until(Choosing));
		Engine.Step();
		Assert.InRange(float.Parse(GameObject.Find("Timer").GetComponent<TextMesh>().text), 0f, 4.99f);
		// Scans the 75 cells row by row (i = 17 gives column 2, row 1) and takes the first whose
		// larger axis distance from the player is exactly 1, so one of the eight neighbours.
		var (column, row) = Enumerable.Range(0, 75).Select(i => (i % 15, i / 15)).First(t => Math.Max(Math.Abs(t.Item1 - NetworkLogic.myColumn), Math.Abs(t.Item2 - NetworkLogic.myRow)) == 1);
		// Forcing a "Health" sprite makes the hover text predictable whatever effect the server
		// put there.
		NetworkLogic.tiles[column, row].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = new UnityEngine.Sprite { name = "Health" };
		// The second press lands five columns away (column + 5 below column 7, else column - 5);
		// the assertion after the loop requires that it does not replace the first touch as the
		// chosen move.
		foreach (var (x, z) in new[] { (column, row), (column < 7 ? column + 5 : column - 5, row) })
		{
			Input.mousePosition = new Vector3(x, z, 0);
			// A press and its release each take one frame to be seen.
			Input.held = true;
			Engine.Step();
			if (x == column) Assert.Equal("LIFE FORCE", Text("Effect name"));
			Input.held = false;
			Engine.Step();
		}
		Assert.Equal((column, row), (NetworkLogic.myNextColumn, NetworkLogic.myNextRow));

		// The round result lists each player's destination under playersMoved, which must match
		// the touched tile.
		Assert.True(Until(() => AsynchronousClient.game_data.Contains("\"gameRoundIsOver\"")));
		var moves = JsonDocument.Parse(AsynchronousClient.game_data).RootElement.GetProperty("currentRoundData")[0].GetProperty("playersMoved").EnumerateArray();
		var mine = moves.Single(m => m.GetProperty("playerNr").GetInt32() == NetworkLogic.myNr).GetProperty("toCoordinates");
		Assert.Equal((column, row), (mine.GetProperty("column").GetInt32(), mine.GetProperty("row").GetInt32()));
	}

	[Fact]
	public void AMatchIsPlayedToItsResultsAndRecordedForTheStatistics()
	{
		Lobby();
		// The account is fetched before the match ends so its places can be checked once results
		// appear.
		var account = Store.Find(User.instance.id.ToString(), User.instance.identity_hash);
		Assert.True(Until(() => GameObject.Find("Results") != null));
		var places = JsonDocument.Parse(AsynchronousClient.game_data).RootElement.GetProperty("places");
		for (int i = 0; i < 4; i++)
		{
			var row = GameObject.Find("Row " + (i + 1)).transform;
			Assert.Equal(places[i].GetProperty("displayName").GetString(), row.GetChild(1).GetComponent<Text>().text);
			Assert.Equal((i + 1).ToString(), row.GetChild(3).GetComponent<Text>().text);
		}
		int place = places.EnumerateArray().First(p => p.GetProperty("userID").GetString() == account.id.ToString()).GetProperty("place").GetInt32();
		// Exactly one place is recorded for the one finished match, and it is the local user's
		// place.
		Assert.Equal(new[] { place }, account.places);
		for (int nr = 1; nr <= 4; nr++)
			Assert.Equal(NetworkPerkManager.players_hp[nr] > 0 ? NetworkPerkManager.players_hp[nr].ToString() : "OUT", GameObject.Find("Stats " + nr).transform.GetChild(5).GetComponent<Text>().text);
	}

	[Fact]
	public void TheLobbyShowsWhoIsLeftAndTheServerDropsWhoLeaves()
	{
		// Slows the computer players so an emptied slot is not refilled while the test waits for
		// it.
		server.BotDelay = 600;
		var other = Store.Create();
		var socket = OtherUser(other);
		Lobby();
		Assert.True(Until(() => Slot(2, 1) != string.Empty));
		// The other user joined first, so it holds slot 1; once it disconnects the local user
		// moves up to slot 1 and slot 2 empties.
		Assert.Equal(other.display_name, Slot(1, 1));
		socket.Close();
		Assert.True(Until(() => Slot(2, 1) == string.Empty));
		Assert.Equal(User.instance.display_name, Slot(1, 1));

		Press("RemoveFromMachmaking", "Leave");
		// The sleeps give the server time to handle the leave and the new join before the reply is
		// read.
		Thread.Sleep(200);
		socket = OtherUser(other);
		var seen = new byte[4096];
		Thread.Sleep(200);
		// A single Receive of at most 4096 bytes; the reply must announce the rejoined user and
		// must not name the local user, who has left matchmaking.
		string answer = Encoding.UTF8.GetString(seen, 0, socket.Receive(seen));
		socket.Close();
		Assert.Contains("newUserAddedToMatchmakingItem", answer);
		Assert.DoesNotContain(User.instance.display_name, answer);
	}

	[Fact]
	public void GivingUpLeavesTheGameAsAbandonedAndGoesBackToMain()
	{
		Lobby();
		Assert.True(Until(Choosing));
		// Giving up mid-game returns to Main in one frame; the server then records place 0 for the
		// abandoned game.
		Press("OpenNavigation", "Buttons");
		Engine.Step();
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		var account = Store.Find(User.instance.id.ToString(), User.instance.identity_hash);
		Assert.True(Until(() => account.places.Count == 1));
		Assert.Equal(0, account.places[0]);
	}

	[Fact]
	public void AfterAPauseOrALostConnectionTheServerBringsTheBoardBack()
	{
		Lobby();
		Assert.True(Until(Choosing));
		// null pauses on the live connection; "shut down" closes the client's own socket; "reset
		// by the peer" points the client at a local listener that accepts and resets the
		// connection.
		foreach (string cut in new[] { null, "shut down", "reset by the peer" })
		{
			bool reconnect = cut != null;
			Engine.Broadcast("OnApplicationPause", true);
			if (reconnect)
			{
				Thread.Sleep(100); // markAsIdle's answer is read first: unread data makes SocketState report a cut socket as live
				if (cut == "shut down") AsynchronousClient.Instance.DisconnectSocket();
				else
				{
					var peer = new TcpListener(System.Net.IPAddress.Loopback, 0);
					peer.Start();
					int port = ProjectConfig.port;
					// The port is swapped only for this connect and restored at once, so the
					// resume reconnects to the real server.
					ProjectConfig.port = ((System.Net.IPEndPoint)peer.LocalEndpoint).Port;
					AsynchronousClient.Instance.ConnectToGameServer();
					ProjectConfig.port = port;
					var accepted = peer.AcceptSocket();
					// A linger time of zero makes Close send a reset rather than a normal
					// shutdown.
					accepted.LingerState = new LingerOption(true, 0);
					accepted.Close();
					peer.Stop();
				}
				Thread.Sleep(100);
			}
			// Clearing one tile and waiting for its sprite to return shows the board was redrawn
			// from the server's data after the resume.
			NetworkLogic.tiles[7, 4].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = null;
			Engine.Broadcast("OnApplicationPause", false);
			Assert.True(Until(() => NetworkLogic.tiles[7, 4].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite != null));
			Assert.Equal(reconnect, AsynchronousClient.was_reconnected_to_game_server);
			var field = JsonDocument.Parse(AsynchronousClient.game_data).RootElement.GetProperty("gameData").GetProperty("field");
			Assert.Equal(Effect(field.GetProperty("plots")[4][7]), Sprite(NetworkLogic.tiles[7, 4]));
		}
	}

	[Fact]
	public void RefusalsShowTheirDialogAndCloseBackToMain()
	{
		// An online limit of 0 makes the server refuse the login with the dialog below.
		server.OnlineLimit = 0;
		Lobby();
		Assert.True(Until(() => GameObject.Find("Dialog") != null));
		Assert.Equal("Max ammount users online reached.", Text("Title"));
		Press("Close", "Alert");
		Assert.Equal("main", GameNav.instance.selectedNavItem.id);

		server.OnlineLimit = 100;
		// Saves an id and hash the server does not know, and Restart makes the client use them.
		UserDataOnDevice.Save(new PersistentUserData { user_id = 999, identity_hash = "unknown" });
		Restart();
		Press("Open", "Navigation", "lobby");
		Assert.True(Until(() => GameObject.Find("Dialog") != null));
		Assert.Equal("Oops, something went wrong!", Text("Title"));
		Press("Close", "Alert");
		Assert.Equal("main", GameNav.instance.selectedNavItem.id);
	}

	[Fact]
	public void AServerThatRefusesMatchmakingOrTheGameSaysSo()
	{
		server.BotDelay = 600;
		Lobby();
		Assert.True(Until(() => Slot(1, 1) != string.Empty));
		// A second matchmaking request is refused while already in it; the getGameData request
		// below, sent without a game, gets the game-over dialog.
		AsynchronousClient.Instance.SendData("{\"type\": \"request\", \"name\": \"addUserToMatchmaking\"}");
		Assert.True(Until(() => GameObject.Find("Dialog") != null));
		Assert.Equal("Something went wrong.", Text("Title"));
		Press("Close", "Alert");

		AsynchronousClient.Instance.SendData("{\"type\": \"request\", \"name\": \"getGameData\"}");
		Assert.True(Until(() => GameObject.Find("Dialog") != null));
		Assert.Equal("The game is over.", Text("Title"));
	}
}
