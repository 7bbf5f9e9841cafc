// Stand-in for the game server: TCP on 127.0.0.1. It reads the client's JSON requests one after
// another and writes each message as [START] + JSON + [END]: sign-in against the accounts,
// matchmaking rooms that computer players fill, and the match itself, round by round.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace Servers;

public class GameServer
{
	/// <summary>Settings: users online at most, seconds between computer players joining, seconds a round waits for missing moves, and between rounds with no living human.</summary>
	public int OnlineLimit = 100;
	public double BotDelay = 0.5;
	public double MoveTimeout = 20;
	public double SpectatedRound = 1;
	public const int Rows = 5, Columns = 15;

	readonly Store store;
	readonly TcpListener listener;
	readonly object gate = new object();
	readonly List<Session> sessions = new List<Session>();
	readonly List<Game> games = new List<Game>();
	readonly System.Random random = new System.Random();
	List<Fighter> room = new List<Fighter>();
	DateTime roomChanged;
	int gameCount, botCount;

	class Session
	{
		public Socket socket;
		public Account account;
		public bool idle;
		public Fighter fighter;
	}

	class Fighter
	{
		public Account account;
		public Session session;
		public string id, name;
		public double coefficient;
		public int gamesPlayed, nr, column, row, health = 100, toColumn, toRow, diedInRound;
		public bool alive = true, moved, abandoned, lastStandUsed;
		public Dictionary<string, int> buffs = new Dictionary<string, int>();
		public int frozen;
		public Game game;

		public bool Has(string booster) => account != null && account.boosters.Contains(booster);
		public int Range => 2 + (buffs.ContainsKey("buffSpeed") ? 1 : 0) + (Has("extra_range") ? 1 : 0);
		public int Multiplier => buffs.ContainsKey("buffDoubleDamage") ? 2 : 1;
	}

	class Game
	{
		public string id;
		public Fighter[] fighters;
		public Effect[,] plots = new Effect[Rows, Columns];
		public Effect[] next = new Effect[Columns];
		public int round;
		public DateTime roundStarted;
		public string lastMessage;
		public bool over;
	}

	record Effect(string name, string target);

	static readonly (string name, string target, int weight)[] Pool =
	{
		("selfHeal", "self", 3), ("selfMine", "self", 3), ("selfTeleport", "self", 2), ("selfShield", "self", 2),
		("selfInvisibility", "self", 1), ("selfSpeed", "self", 1), ("selfDoubleDamage", "self", 2),
		("freezeEnemies", "allEnemiesPlots", 1), ("freezeEnemies", "randomPlots", 1), ("removeBuffs", "enemies", 1),
		("regularAttack", "enemiesPlots", 4), ("crossAttack", "enemiesPlots", 3), ("explosionAttack", "enemiesPlots", 3),
		("nuclearAttack", "enemiesPlots", 2), ("airAttack", "enemiesPlots", 2), ("dropRandomObject", "enemiesPlots", 3), (null, null, 4),
	};

	public GameServer(Store store, int port)
	{
		this.store = store;
		listener = new TcpListener(IPAddress.Loopback, port);
	}

	public void Start()
	{
		listener.Start();
		new Thread(() =>
		{
			while (true)
			{
				Socket socket;
				try { socket = listener.AcceptSocket(); }
				catch (Exception) { return; }
				var session = new Session { socket = socket };
				lock (gate) sessions.Add(session);
				new Thread(() => Read(session)) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
		new Thread(() =>
		{
			while (true)
			{
				Thread.Sleep(50);
				lock (gate) Tick();
			}
		}) { IsBackground = true }.Start();
	}

	/// <summary>Stops listening and closes every connection.</summary>
	public void Stop()
	{
		listener.Stop();
		lock (gate)
			foreach (var session in sessions.ToList()) session.socket.Shutdown(SocketShutdown.Both);
	}

	/// <summary>Splits the stream into JSON objects by their braces, outside strings.</summary>
	void Read(Session session)
	{
		var text = new StringBuilder();
		var buffer = new byte[4096];
		int depth = 0;
		bool quoted = false, escaped = false;
		try
		{
			int count;
			while ((count = session.socket.Receive(buffer)) > 0)
				foreach (char c in Encoding.ASCII.GetString(buffer, 0, count))
				{
					if (depth > 0) text.Append(c);
					if (quoted)
					{
						if (escaped) escaped = false;
						else if (c == '\\') escaped = true;
						else if (c == '"') quoted = false;
					}
					else if (c == '"') quoted = true;
					else if (c == '{' && depth++ == 0) text.Clear().Append(c);
					else if (c == '}' && --depth == 0)
						lock (gate)
						{
							try { Handle(session, JsonDocument.Parse(text.ToString()).RootElement); }
							catch (Exception e) when (!(e is SocketException)) { Console.WriteLine("game server: " + e.Message); }
						}
				}
		}
		catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { }
		lock (gate) Drop(session);
	}

	static string Field(JsonElement request, string name)
	{
		if (!request.TryGetProperty(name, out var value)) return string.Empty;
		return value.ValueKind == JsonValueKind.String ? value.GetString() : value.ToString();
	}

	void Send(Session session, object message)
	{
		if (session?.socket == null) return;
		try { session.socket.Send(Encoding.UTF8.GetBytes("[START]" + (message as string ?? JsonSerializer.Serialize(message)) + "[END]")); }
		catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { }
	}

	static Dictionary<string, object> Response(string request, bool success)
	{
		return new Dictionary<string, object> { ["type"] = "response", ["requestName"] = request, ["success"] = success };
	}

	void Handle(Session session, JsonElement request)
	{
		string name = Field(request, "name");
		Console.WriteLine("game server <- " + name + (session.account != null ? " (user " + session.account.id + ")" : ""));
		switch (name)
		{
			case "initUser":
				InitUser(session, Field(request, "userID"), Field(request, "identityHash"));
				break;
			case "markAsIdle":
			case "markAsNonIdle":
				session.idle = name == "markAsIdle";
				Send(session, Response(name, session.account != null));
				break;
			case "addUserToMatchmaking":
				if (session.account == null || session.fighter != null)
				{
					Send(session, Response(name, false));
					break;
				}
				Send(session, Response(name, true));
				Join(Player(session.account, session));
				break;
			case "removeUserFromMatchmaking":
				Leave(session);
				break;
			case "setUserMovement":
				var fighter = session.fighter;
				if (fighter?.game == null || !fighter.alive || fighter.moved) break;
				int.TryParse(Field(request, "row"), out int row);
				int.TryParse(Field(request, "column"), out int column);
				Move(fighter, column, row);
				break;
			case "getGameData":
				var game = session.fighter?.game;
				if (game == null || game.over || game.lastMessage == null) Send(session, Response(name, false));
				else
				{
					var answer = Response(name, true);
					answer["id"] = game.id;
					answer["gameData"] = GameData(game);
					Send(session, answer);
				}
				break;
			case "removeUserFromGame":
				if (session.fighter?.game != null) Abandon(session.fighter);
				break;
			default:
				Send(session, Response(name, false));
				break;
		}
	}

	void InitUser(Session session, string userID, string identityHash)
	{
		var answer = Response("initUser", false);
		var account = store.Find(userID, identityHash);
		int online = sessions.Count(s => s.account != null && s != session);
		if (account == null || online >= OnlineLimit)
		{
			answer["errorCode"] = account == null ? "wrong_user_data" : "max_users_online_count_reached";
			Send(session, answer);
			session.socket.Shutdown(SocketShutdown.Both);
			return;
		}
		session.account = account;
		var running = games.SelectMany(g => g.fighters).FirstOrDefault(f => f.account == account && !f.game.over && !f.abandoned);
		if (running != null)
		{
			running.session = session;
			session.fighter = running;
		}
		answer["success"] = true;
		answer["wasReconnect"] = running != null;
		answer["userData"] = new Dictionary<string, object>
		{
			["id"] = account.id.ToString(), ["connectionID"] = session.GetHashCode().ToString(), ["displayName"] = account.display_name,
			["modelName"] = account.model_name, ["createdAt"] = account.created_at, ["adsIsDisabled"] = account.ads_is_disabled == "Y",
		};
		Send(session, answer);
	}

	Fighter Player(Account account, Session session)
	{
		var fighter = new Fighter { account = account, session = session, id = account.id.ToString(), name = account.display_name };
		var statistics = Store.Statistics(account.places);
		(fighter.coefficient, fighter.gamesPlayed) = ((double)statistics["performance_coefficient"], account.places.Count);
		session.fighter = fighter;
		return fighter;
	}

	void Join(Fighter fighter)
	{
		room.Add(fighter);
		roomChanged = DateTime.UtcNow;
		Announce("newUserAddedToMatchmakingItem");
		if (room.Count == 4) Begin();
	}

	void Leave(Session session)
	{
		if (session.fighter == null || !room.Contains(session.fighter)) return;
		room.Remove(session.fighter);
		session.fighter = null;
		if (room.All(f => f.account == null)) room.Clear();
		else Announce("userRemovedFromMatchmakingItem");
	}

	void Announce(string name)
	{
		var users = room.Select(f => new Dictionary<string, object>
		{
			["userData"] = new Dictionary<string, object>
			{
				["id"] = f.id, ["displayName"] = f.name, ["performanceCoefficient"] = f.coefficient,
				["statistics"] = new Dictionary<string, object> { ["notEnoughtData"] = f.gamesPlayed < 3, ["games_played"] = f.gamesPlayed },
			},
		}).ToList();
		foreach (var member in room)
			Send(member.session, new Dictionary<string, object> { ["type"] = "event", ["name"] = name, ["matchmakingRoomData"] = new Dictionary<string, object> { ["users"] = users } });
	}

	void Drop(Session session)
	{
		Leave(session);
		if (session.fighter != null) session.fighter.session = null;
		sessions.Remove(session);
		session.socket.Close();
	}

	Effect Draw()
	{
		int roll = random.Next(Pool.Sum(p => p.weight));
		foreach (var (name, target, weight) in Pool)
			if ((roll -= weight) < 0) return name == null ? null : new Effect(name, target);
		return null;
	}

	void Begin()
	{
		var game = new Game { id = "game-" + ++gameCount, fighters = room.ToArray(), roundStarted = DateTime.UtcNow };
		room = new List<Fighter>();
		for (int i = 0; i < 4; i++)
			(game.fighters[i].nr, game.fighters[i].game, game.fighters[i].column, game.fighters[i].row) = (i + 1, game, 2 + 3 * i + (i > 1 ? 1 : 0), 1);
		for (int row = 2; row < Rows; row++)
			for (int column = 0; column < Columns; column++) game.plots[row, column] = Draw();
		for (int column = 0; column < Columns; column++) game.next[column] = Draw();
		games.Add(game);
		Publish(game, "newGameIsCreated", null);
	}

	void Tick()
	{
		if (room.Count > 0 && room.Count < 4 && (DateTime.UtcNow - roomChanged).TotalSeconds >= BotDelay)
		{
			int bot = ++botCount;
			Join(new Fighter { id = "bot-" + bot, name = "Computer " + bot, coefficient = Math.Round(0.5 + random.NextDouble() * 1.5, 2), gamesPlayed = random.Next(0, 200) });
		}
		foreach (var game in games.Where(g => !g.over).ToList())
		{
			var humans = game.fighters.Where(f => f.account != null && f.alive && !f.abandoned).ToList();
			double waited = (DateTime.UtcNow - game.roundStarted).TotalSeconds;
			if ((humans.Count > 0 && humans.All(f => f.moved)) || waited >= (humans.Count > 0 ? MoveTimeout : SpectatedRound))
				PlayRound(game);
		}
	}

	static int Distance(int column, int row, int toColumn, int toRow) => Math.Max(Math.Abs(column - toColumn), Math.Abs(row - toRow));

	static bool OnBoard(int column, int row) => column >= 0 && column < Columns && row >= 0 && row < Rows;

	/// <summary>A move out of range, off the board or by a frozen fighter keeps it in place.</summary>
	static void Move(Fighter fighter, int column, int row)
	{
		bool allowed = fighter.frozen == 0 && OnBoard(column, row) && Distance(fighter.column, fighter.row, column, row) <= fighter.Range;
		(fighter.toColumn, fighter.toRow) = allowed ? (column, row) : (fighter.column, fighter.row);
		fighter.moved = true;
	}

	static Dictionary<string, object> At(int column, int row) => new Dictionary<string, object> { ["row"] = row, ["column"] = column };

	List<Fighter> Living(Game game) => game.fighters.Where(f => f.alive).ToList();

	(int, int) FreePlot(Game game, Func<int, int, bool> allowed)
	{
		var free = Enumerable.Range(0, Rows * Columns).Select(i => (i % Columns, i / Columns))
			.Where(p => allowed(p.Item1, p.Item2) && !Living(game).Any(f => f.column == p.Item1 && f.row == p.Item2)).ToList();
		return free.Count == 0 ? (-1, -1) : free[random.Next(free.Count)];
	}

	void PlayRound(Game game)
	{
		game.round++;
		var events = new List<object>();
		foreach (var fighter in Living(game).Where(f => !f.moved))
		{
			if (fighter.account == null)
			{
				bool Reachable(int c, int r) => Distance(fighter.column, fighter.row, c, r) <= fighter.Range && game.plots[r, c]?.name != "selfMine";
				var (column, row) = FreePlot(game, (c, r) => Reachable(c, r) && game.plots[r, c] != null);
				if (column < 0) (column, row) = FreePlot(game, Reachable);
				Move(fighter, column < 0 ? fighter.column : column, row < 0 ? fighter.row : row);
			}
			else Move(fighter, fighter.column, fighter.row);
		}
		var moved = Living(game).Where(f => (f.toColumn, f.toRow) != (f.column, f.row)).ToList();
		foreach (var fighter in moved) (fighter.column, fighter.row) = (fighter.toColumn, fighter.toRow);
		events.Add(new Dictionary<string, object> { ["name"] = "movePlayers", ["playersMoved"] = moved.Select(f => new Dictionary<string, object> { ["playerNr"] = f.nr, ["toCoordinates"] = At(f.column, f.row) }).ToList() });

		foreach (var shared in Living(game).GroupBy(f => (f.column, f.row)).Where(g => g.Count() > 1).ToList())
		{
			var stays = shared.ElementAt(random.Next(shared.Count()));
			var movedPlayers = new List<object>();
			foreach (var loser in shared.Where(f => f != stays))
			{
				var (column, row) = FreePlot(game, (c, r) => Distance(loser.column, loser.row, c, r) == 1);
				if (column >= 0) (loser.column, loser.row) = (column, row);
				var hit = Hurt(loser, 10, 1);
				hit["playerNr"] = loser.nr;
				hit["toCoordinates"] = At(loser.column, loser.row);
				hit["applyDamage"] = true;
				movedPlayers.Add(hit);
			}
			events.Add(new Dictionary<string, object> { ["name"] = "splitPlayers", ["affectedPlots"] = new[] { new Dictionary<string, object> { ["movedPlayers"] = movedPlayers } } });
		}

		var triggered = new List<object>();
		foreach (var fighter in Living(game).OrderBy(f => random.Next()).ToList())
			if (fighter.alive && Living(game).Count > 1) triggered.Add(Trigger(game, fighter)); // a decided match triggers nothing more: a freeze or drop needs an enemy
		events.Add(new Dictionary<string, object> { ["name"] = "triggerPlotsEffects", ["triggeredPlots"] = triggered });

		for (int row = 0; row < Rows; row++)
			for (int column = 0; column < Columns; column++) game.plots[row, column] = row < Rows - 1 ? game.plots[row + 1, column] : game.next[column];
		for (int column = 0; column < Columns; column++) game.next[column] = Draw();
		foreach (var fighter in game.fighters)
		{
			foreach (var buff in fighter.buffs.Keys.ToList())
				if (--fighter.buffs[buff] <= 0) fighter.buffs.Remove(buff);
			fighter.frozen = Math.Max(0, fighter.frozen - 1);
			fighter.moved = false;
		}
		game.roundStarted = DateTime.UtcNow;
		game.over = Living(game).Count <= 1;
		Publish(game, game.over ? "gameIsOver" : "gameRoundIsOver", events);
	}

	/// <summary>Damage times the attacker's multiplier; a shield stops it; at 0 a fighter dies unless its last stand is on and unused.</summary>
	Dictionary<string, object> Hurt(Fighter target, int amount, int multiplier)
	{
		int damage = amount * multiplier;
		int applied = target.buffs.ContainsKey("buffShield") ? 0 : Math.Min(damage, target.health);
		target.health -= applied;
		bool dies = target.health <= 0, lastStand = false;
		if (dies && target.Has("last_stand") && !target.lastStandUsed)
			(target.health, target.lastStandUsed, lastStand) = (10, true, true);
		else if (dies)
			(target.alive, target.diedInRound) = (false, target.game.round);
		return new Dictionary<string, object>
		{
			["success"] = true, ["targetPlayerNr"] = target.nr, ["damageAmount"] = damage, ["appliedDamageAmount"] = applied,
			["playerDies"] = dies, ["lastStandUsed"] = lastStand,
		};
	}

	object Trigger(Game game, Fighter fighter)
	{
		var effect = game.plots[fighter.row, fighter.column];
		var plot = new Dictionary<string, object> { ["plotCoordinates"] = At(fighter.column, fighter.row), ["triggerPlayerNr"] = fighter.nr };
		if (effect == null)
		{
			plot["success"] = false;
			plot["error"] = "Plot dont have any effects!";
			return plot;
		}
		game.plots[fighter.row, fighter.column] = null;
		var enemies = Living(game).Where(f => f != fighter).ToList();
		var plots = new List<(int column, int row)>();
		var affected = new List<Dictionary<string, object>>();
		Dictionary<string, object> Self() => new Dictionary<string, object> { ["success"] = true, ["targetPlayerNr"] = fighter.nr };
		void Attack(int amount, Func<int, int, bool> area)
		{
			for (int row = 0; row < Rows; row++)
				for (int column = 0; column < Columns; column++)
					if (area(column, row)) plots.Add((column, row));
			foreach (var enemy in enemies.Where(e => e.alive && area(e.column, e.row)))
				affected.Add(Hurt(enemy, amount, fighter.Multiplier));
		}
		switch (effect.name)
		{
			case "selfHeal":
				int heal = random.Next(25, 50), healed = Math.Min(heal, 100 - fighter.health);
				fighter.health += healed;
				var self = Self();
				(self["healthPoints"], self["appliedHealthPoints"]) = (heal, healed);
				affected.Add(self);
				break;
			case "selfMine":
				affected.Add(Hurt(fighter, 25, 1));
				break;
			case "selfTeleport":
				var (toColumn, toRow) = FreePlot(game, (c, r) => true);
				var teleported = Self();
				teleported["success"] = toColumn >= 0;
				if (toColumn >= 0) (fighter.column, fighter.row) = (toColumn, toRow);
				teleported["toCoordinates"] = At(fighter.column, fighter.row);
				affected.Add(teleported);
				break;
			case "selfShield":
			case "selfInvisibility":
			case "selfSpeed":
			case "selfDoubleDamage":
				string buff = "buff" + effect.name.Substring(4);
				fighter.buffs[buff] = buff switch { "buffShield" => 3, "buffSpeed" => 5, _ => 2 };
				affected.Add(Self());
				break;
			case "freezeEnemies":
				foreach (var enemy in effect.target == "allEnemiesPlots" ? enemies : enemies.OrderBy(e => random.Next()).Take(1))
				{
					enemy.frozen = 2;
					affected.Add(new Dictionary<string, object> { ["success"] = true, ["targetPlayerNr"] = enemy.nr });
				}
				break;
			case "removeBuffs":
				foreach (var enemy in enemies)
				{
					enemy.buffs.Clear();
					affected.Add(new Dictionary<string, object> { ["success"] = true, ["targetPlayerNr"] = enemy.nr });
				}
				break;
			case "regularAttack":
				Attack(15, (c, r) => Distance(fighter.column, fighter.row, c, r) == 1);
				break;
			case "crossAttack":
				Attack(30, (c, r) => (c == fighter.column) != (r == fighter.row));
				break;
			case "explosionAttack":
				foreach (int ring in new[] { 1, 2, 3 })
					Attack(40 - 10 * ring, (c, r) => Distance(fighter.column, fighter.row, c, r) == ring);
				break;
			case "nuclearAttack":
				Attack(30, (c, r) => true);
				break;
			case "airAttack":
				var struck = Enumerable.Range(0, Rows * Columns).OrderBy(i => random.Next()).Take(10).Select(i => (i % Columns, i / Columns)).ToList();
				Attack(40, (c, r) => struck.Contains((c, r)));
				break;
			case "dropRandomObject":
				var victim = enemies.Count == 0 ? null : enemies[random.Next(enemies.Count)];
				if (victim != null) Attack(random.Next(25, 50), (c, r) => (c, r) == (victim.column, victim.row));
				break;
		}
		plot["success"] = true;
		plot["triggeredEffects"] = new[] { new Dictionary<string, object> { ["name"] = effect.name, ["affectedPlotsCoordinates"] = plots.Select(p => At(p.column, p.row)).ToList(), ["affectedPlayers"] = affected } };
		return plot;
	}

	Dictionary<string, object> GameData(Game game)
	{
		object Effects(Effect effect) => effect == null ? new object[0] : new[] { new Dictionary<string, object> { ["name"] = effect.name, ["target"] = effect.target } };
		object Fighter(Fighter f) => new Dictionary<string, object>
		{
			["nr"] = f.nr, ["isAlive"] = f.alive, ["currentHealthPoints"] = f.health, ["isInvisible"] = f.buffs.ContainsKey("buffInvisibility"),
			["isFrozen"] = f.frozen > 0, ["maxMovementRange"] = f.Range, ["damageMultiplier"] = f.Multiplier,
			["buffs"] = f.buffs.Select(b => new Dictionary<string, object> { ["name"] = b.Key, ["duration"] = b.Value }).ToList(),
			["debuffs"] = f.frozen > 0 ? new[] { new Dictionary<string, object> { ["name"] = "debuffFreeze", ["duration"] = f.frozen } } : new Dictionary<string, object>[0],
			["boosters"] = new[] { "freeze_hint", "extra_range", "last_stand" }.Select(b => new Dictionary<string, object> { ["name"] = b, ["isActive"] = f.Has(b) && !(b == "last_stand" && f.lastStandUsed) }).ToList(),
		};
		return new Dictionary<string, object>
		{
			["currentRound"] = game.round,
			["usersAndPlayersMapping"] = game.fighters.Select(f => new Dictionary<string, object> { ["playerNr"] = f.nr, ["userID"] = f.id }).ToList(),
			["field"] = new Dictionary<string, object>
			{
				["rowsCount"] = Rows, ["columnsCount"] = Columns, ["environment"] = "valley",
				["plots"] = Enumerable.Range(0, Rows).Select(r => Enumerable.Range(0, Columns).Select(c => new Dictionary<string, object>
				{
					["effects"] = Effects(game.plots[r, c]),
					["players"] = game.fighters.Where(f => (f.column, f.row) == (c, r)).OrderBy(f => f.alive ? 0 : 1).Select(Fighter).ToList(),
				}).ToList()).ToList(),
				["nextRow"] = game.next.Select(e => new Dictionary<string, object> { ["effects"] = Effects(e) }).ToList(),
			},
		};
	}

	/// <summary>Sends every human in the game the message; at the end the places, each human's recorded for the statistics.</summary>
	void Publish(Game game, string name, List<object> events)
	{
		var message = new Dictionary<string, object> { ["type"] = "event", ["name"] = name, ["id"] = game.id, ["gameData"] = GameData(game) };
		if (events != null) message["currentRoundData"] = events;
		if (game.over)
		{
			var ranked = game.fighters.OrderByDescending(f => f.alive).ThenByDescending(f => f.diedInRound).ThenByDescending(f => f.health).ToList();
			message["places"] = ranked.Select((f, i) => new Dictionary<string, object>
			{
				["playerNr"] = f.nr, ["userID"] = f.id, ["place"] = i + 1, ["isLastPlace"] = i == 3, ["displayName"] = f.name,
				["performanceCoefficient"] = f.coefficient, ["notEnoughtData"] = f.gamesPlayed < 3,
			}).ToList();
			foreach (var f in ranked.Where(f => f.account != null && !f.abandoned)) store.Record(f.account, ranked.IndexOf(f) + 1);
			foreach (var f in ranked.Where(f => f.session?.fighter == f)) f.session.fighter = null;
		}
		game.lastMessage = JsonSerializer.Serialize(message);
		foreach (var fighter in game.fighters.Where(f => f.account != null && !f.abandoned)) Send(fighter.session, game.lastMessage);
	}

	/// <summary>The player leaves the game and counts as abandoned.</summary>
	void Abandon(Fighter fighter)
	{
		(fighter.abandoned, fighter.alive, fighter.health, fighter.diedInRound) = (true, false, 0, fighter.game.round);
		store.Record(fighter.account, 0);
		if (fighter.session != null) fighter.session.fighter = null;
	}
}
