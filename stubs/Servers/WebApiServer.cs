// Stand-in for the game's web API: answers the game's HTTP POSTs (form fields) with JSON, from the
// in-memory store. Facebook tokens are not checked: any non-empty token is taken (sign-in stand-in).
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Servers;

public class WebApiServer
{
	/// <summary>The salt the game mixes into a purchase hash.</summary>
	public static string HashSalt = "YOUR_HASH_SALT";
	public const int RecentGames = 10;

	readonly Store store;
	readonly HttpListener listener = new HttpListener();

	public WebApiServer(Store store, int port)
	{
		this.store = store;
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	public void Start()
	{
		listener.Start();
		Task.Run(async () =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Serve(context));
			}
		});
	}

	public void Stop()
	{
		listener.Close();
	}

	void Serve(HttpListenerContext context)
	{
		string body = new StreamReader(context.Request.InputStream).ReadToEnd();
		var fields = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
			.ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p.Length > 1 ? p[1] : string.Empty));
		var answer = Answer(context.Request.Url.AbsolutePath.Trim('/'), fields);
		Console.WriteLine("web api " + context.Request.Url.AbsolutePath + " -> " + answer["success"]);
		byte[] json = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(json);
		context.Response.Close();
	}

	static Dictionary<string, object> Refuse(string message)
	{
		return new Dictionary<string, object> { ["success"] = false, ["errorMessages"] = new[] { message } };
	}

	public Dictionary<string, object> Answer(string action, Dictionary<string, string> fields)
	{
		string Field(string name) => fields.TryGetValue(name, out string value) ? value : string.Empty;
		bool created = false;
		Account account = null;
		if (Field("user_id") != string.Empty)
		{
			account = store.Find(Field("user_id"), Field("identity_hash"));
			if (account == null) return Refuse("Wrong user id or identity hash.");
		}
		switch (action)
		{
			case "account/create":
				account = store.Create();
				created = true;
				break;
			case "account/get":
				if (account == null && Field("fb_user_id") != string.Empty)
				{
					if (Field("fb_access_token") == string.Empty) return Refuse("Facebook access token is missing.");
					account = store.FindByFacebook(Field("fb_user_id"));
					if (account == null && Field("auto_create_account") == "Y")
					{
						account = store.Create();
						created = true;
					}
				}
				if (account == null) return Refuse("Account not found.");
				if (Field("auto_link_fb") == "Y" && account.fb_user_id == string.Empty && Field("fb_access_token") != string.Empty)
					Link(account, Field("fb_user_id"));
				break;
			case "account/update":
				if (account == null) return Refuse("Not logged in.");
				if (fields.ContainsKey("display_name")) account.display_name = Field("display_name");
				account.updated_at = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				break;
			case "account/link_fb":
				if (account == null) return Refuse("Not logged in.");
				if (Field("fb_user_id") == string.Empty || Field("fb_access_token") == string.Empty) return Refuse("Facebook log-in is missing.");
				if (store.FindByFacebook(Field("fb_user_id")) is Account other && other != account) return Refuse("This Facebook account is linked to another player.");
				Link(account, Field("fb_user_id"));
				break;
			case "account/unlink_fb":
				if (account == null) return Refuse("Not logged in.");
				account.fb_user_id = account.fb_user_name = string.Empty;
				break;
			case "purchase/confirm":
				if (account == null) return Refuse("Not logged in.");
				string expected = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(account.id + HashSalt)));
				if (Field("hash") != expected || !int.TryParse(Field("amount"), out int amount)) return Refuse("Purchase could not be confirmed.");
				account.balance += amount;
				break;
			default:
				return Refuse("Unknown request: " + action);
		}
		return Describe(account, created, Field("with_boosters") == "Y", Field("with_statistics") == "Y");
	}

	static void Link(Account account, string fb_user_id)
	{
		account.fb_user_id = fb_user_id;
		account.fb_user_name = "Facebook user " + fb_user_id;
	}

	static Dictionary<string, object> Describe(Account account, bool created, bool boosters, bool statistics)
	{
		var answer = new Dictionary<string, object>
		{
			["success"] = true,
			["new_account_was_created"] = created,
			["user"] = new Dictionary<string, object>
			{
				["id"] = account.id, ["identity_hash"] = account.identity_hash, ["display_name"] = account.display_name,
				["model_name"] = account.model_name, ["fb_user_id"] = account.fb_user_id, ["fb_user_name"] = account.fb_user_name,
				["balance"] = account.balance, ["ads_is_disabled"] = account.ads_is_disabled,
				["created_at"] = account.created_at, ["updated_at"] = account.updated_at,
			},
		};
		if (boosters)
			answer["user_boosters"] = new[] { "freeze_hint", "extra_range", "last_stand" }.Select(n => new Dictionary<string, object> { ["name"] = n, ["count"] = account.boosters.Contains(n) ? 1 : 0 }).ToArray();
		if (statistics)
		{
			var places = account.places.ToList();
			answer["statistics_all"] = Store.Statistics(places);
			answer["statistics_last_n"] = Store.Statistics(places.Skip(Math.Max(0, places.Count - RecentGames)));
			answer["total_games"] = places.Count;
			answer["previous_games"] = Math.Min(places.Count, RecentGames);
		}
		return answer;
	}
}
