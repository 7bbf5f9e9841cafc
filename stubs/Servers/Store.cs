// Stand-in for the game's back end storage: the accounts and the recorded game results, in memory,
// shared by the web API stand-in and the game server stand-in.
using System.Security.Cryptography;

namespace Servers;

public class Account
{
	public int id;
	public string identity_hash;
	public string display_name;
	public string model_name;
	public string fb_user_id = string.Empty;
	public string fb_user_name = string.Empty;
	public int balance;
	public string ads_is_disabled = "N";
	public int created_at;
	public int updated_at;
	/// <summary>The boosters the player has on (freeze_hint, extra_range, last_stand).</summary>
	public readonly HashSet<string> boosters = new HashSet<string>();
	/// <summary>Places of the games played, oldest first; 0 is a game abandoned.</summary>
	public readonly List<int> places = new List<int>();
}

public class Store
{
	readonly List<Account> accounts = new List<Account>();
	static readonly string[] Models = { "Red", "Blue", "Green", "Yellow" };

	public Account Create()
	{
		lock (accounts)
		{
			int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var account = new Account
			{
				id = accounts.Count + 1,
				identity_hash = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16)),
				model_name = Models[accounts.Count % Models.Length],
				created_at = now,
				updated_at = now,
			};
			account.display_name = "Player " + account.id;
			accounts.Add(account);
			return account;
		}
	}

	/// <summary>The account with that id and identity hash, or null.</summary>
	public Account Find(string id, string identity_hash)
	{
		lock (accounts) return accounts.FirstOrDefault(a => a.id.ToString() == id && a.identity_hash == identity_hash);
	}

	public Account FindByFacebook(string fb_user_id)
	{
		lock (accounts) return accounts.FirstOrDefault(a => a.fb_user_id == fb_user_id);
	}

	public void Record(Account account, int place)
	{
		lock (accounts) account.places.Add(place);
	}

	/// <summary>The counts of each place and a coefficient: 1st counts 1.6, 2nd 1.2, 3rd 0.8, 4th 0.4, abandoned 0, averaged.</summary>
	public static Dictionary<string, object> Statistics(IEnumerable<int> places)
	{
		var games = places.ToList();
		return new Dictionary<string, object>
		{
			["performance_coefficient"] = games.Count == 0 ? 0 : games.Average(p => p == 0 ? 0 : (5 - p) * 0.4),
			["games_winned"] = games.Count(p => p == 1),
			["g_f_as_2nd"] = games.Count(p => p == 2),
			["g_f_as_3rd"] = games.Count(p => p == 3),
			["g_f_as_last"] = games.Count(p => p == 4),
			["games_abandoned"] = games.Count(p => p == 0),
		};
	}
}
